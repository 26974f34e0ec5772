/*
 * Runs the home map screen. Start plays music and sends the energy and login-bonus requests. It
 * loads Facebook avatars if the player is logged in, then builds the normal or special map chosen
 * by the static currentAreaType. Once a map is built, callbacks and 0.5-second coroutines run a
 * chain: unlock or clear effects, the special-stage unlock check, an optional interstitial ad,
 * tutorials, login bonus, event and information dialogs, and finally AllProcessComplete.
 * isPlaying_ and homeCollider are shared across that chain. Moving between areas is a two-leg
 * tween that slides out, rebuilds the stages and slides back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeMenuManager : MonoBehaviour {
	/// <summary>
	/// Static, so the value outlasts this component; StageInitialize reads it on Start to pick
	/// which map to build.
	/// </summary>
	public static GameData.AreaType currentAreaType;
	/// <summary>
	/// Cleared whenever the normal map is built and after the special reward dialog;
	/// DoClearEffectSpecialStage plays the clear effect only while it is true.
	/// </summary>
	public static bool specialClear;
	/// <summary>
	/// Used as an index into UserData stages and the reward table; DoClearEffectSpecialStage treats
	/// 0 as no selected stage.
	/// </summary>
	public static int selectStageLevel;

	public AudioClip Intro;
	public AudioClip Loop;
	public AudioClip SEKettei;
	public AudioClip SEAreaClear;
	public GameObject UIRoot;
	public GameObject Area;
	public GameObject homeAccessory;
	public GameObject homeCollider;
	public UIScrollView AreaScrollView;
	public UILabel headerAreaIndex;
	public Camera cameraBackGround;
	public GameObject effectAreaClearPrefab;
	public GameObject areaClearPanel;
	public GameObject NextButton;
	public GameObject PrevButton;
	/// <summary>
	/// tweenCount_ counts the legs of one area move: 1 is the slide-out leg, 2 the slide-in leg;
	/// movePos_ holds the slide-out x offset (-800 for next, 800 for previous).
	/// </summary>
	private TweenPosition tweenPosition_;
	private float movePos_;
	private int tweenCount_;
	/// <summary>
	/// Called once when the slide-in leg ends, then reset to null.
	/// </summary>
	public System.Action OnAreaMoveFinish;
	public UISprite areaTypeChangeButtonSprite;
	public UIButton areaTypeChangeButton;
	[SerializeField] private EventBannerManager eventBannerManager;

	private StageController stageControl_;
	private int stageIndex_;

	/// <summary>
	/// Starts true and is set false only when an area move finishes its second leg.
	/// </summary>
	private bool isMoveTween_ = true;
	public bool IsMoveTween { get { return isMoveTween_; } }

	public GameObject normalAreaBG;
	public GameObject specialAreaBG;
	public GameObject effectSpecialStageClear;
	public PutCheckEnergyController putCheckEnergyController;
	public PutLoginBonusController putLoginBonusController;
	/// <summary>
	/// Holds the last Yes/No answer of the back-to-title dialog; GoBackLoginConfirmEnd reads it.
	/// </summary>
	private bool backFlg_;
	/// <summary>
	/// True from Awake until AllProcessComplete, and while the back-to-title dialog is open;
	/// GoBackLogin does nothing while it is set.
	/// </summary>
	private bool isPlaying_;
	public AvatarAtlasManager avatarAtlasManager;

	private bool openLoginBonusWindowFlag_;
	
	public TutorialData[] turorialDataFirstPlay;
	public TutorialData[] tutorialDataSpecial;
	public TutorialData[] tutorialDataBlock;

	public UILabel debugUserIDLabel;

	private bool OnAppPass_;
	/// <summary>
	/// Last seen value of stageControl_.IsEventBannserTop, so Update notifies the banner manager
	/// only when it changes.
	/// </summary>
	private bool bannerChange_;
	
	void Awake()
	{
		// Fetched in Awake so it is ready before Start runs StageInitialize.
		stageControl_ = Area.GetComponentInChildren<StageController>();
		isPlaying_ = true;

		debugUserIDLabel.text = "環境：\n"+UserData.Instance.userId.ToString();
	}
	
	void Start()
	{
		OnAppPass_ = false;
		// Network requests start before the map is built; avatar loading finishes later through
		// OnFinishedAvatarAtlasManager.
		TinyAudio.PlayBGMWithIntro(Intro, Loop, true, true);
		NetworkInitialize();
		StageInitialize();
	}

	void Update()
	{
		// Escape is ignored while a home dialog is open, while a transition plays, or while an ad
		// is showing when OnAppPass_ is true.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			if (SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isOpen) 
			{
				return ;
			}
			if (SingletonMonoBehaviour<TransitionCollider>.Instance.isPlaying_) 
			{
				return ;
			}
			if(OnAppPass_ && SingletonMonoBehaviour<MitanexAdManager>.Instance.isShow)
			{
				return;
			}
			GoBackLogin();
		}

		// Edge-triggered: the banner manager is called only on the frame the top/bottom state
		// flips.
		if ((stageControl_ != null)
			&& (bannerChange_ != stageControl_.IsEventBannserTop)) 
		{
			bannerChange_ = stageControl_.IsEventBannserTop;
			if (bannerChange_) 
			{
				eventBannerManager.OnBannerTop();
			} 
			else 
			{
				eventBannerManager.OnBannerBottom();
			}
		}
	}
	
	private void GoBackLogin()
	{
		// isPlaying_ is set before the dialog opens and cleared only in onCloseComplete, so
		// repeated Escape presses cannot stack dialogs.
		if (isPlaying_) {
			return ;
		}

		isPlaying_ = true;
		MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
		detail.title = string.Empty;
		detail.message = "[000000]タイトルに戻るかにゃ？";
		detail.type = MenuCommonDialog.ButtonType.YesNo;
		detail.onClickButtonHandler = GoBackLoginConfirm;
		detail.onCloseComplete = GoBackLoginConfirmEnd;
		detail.position = -300f;
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog (detail);
	}
	
	/// <summary>
	/// Only Yes and No change backFlg_; any other button leaves the previous answer in place.
	/// </summary>
	private void GoBackLoginConfirm(MenuCommonDialog.ClickButton clickButton)
	{
		if (clickButton == MenuCommonDialog.ClickButton.Yes) {
			backFlg_ = true;
		}

		if (clickButton == MenuCommonDialog.ClickButton.No) {
			backFlg_ = false;
		}
	}
	
	/// <summary>
	/// Runs after the dialog closes; it re-enables Escape first, then on Yes plays the transition
	/// whose end loads the Login scene.
	/// </summary>
	private void GoBackLoginConfirmEnd()
	{
		isPlaying_ = false;

		if (!backFlg_) {
			return ;
		}

		SingletonMonoBehaviour<TransitionCollider>.Instance.Play (GoBackLoginEnd);
	}
	
	private void GoBackLoginEnd()
	{
		// The AdMob banner is hidden and destroyed only when OnAppPass_ is false.
		if(!OnAppPass_)
		{
			AdMobManager.Instance.AdHide();
			AdMobManager.Instance.AdDestroy();
		}

		FiveAdHelper.StopLoading();
		Application.LoadLevel("Login");
	}
	
	/// <summary>
	/// Both coroutines are started by string name so OnDestroy can stop them by name. The avatar
	/// part runs only for a Facebook login. It requests the player's picture plus one per friend,
	/// then calls Load once.
	/// </summary>
	private void NetworkInitialize()
	{
		FiveAdHelper.StartLoading();
		
		// A pending login-bonus dialog also sets the ad flag that StageProcessComplete checks.
		if (UserData.Instance.openLoginBonusDialogFlag) {
			GameData.Instance.startFiveAd = true;
		}

		StartCoroutine("PutCheckEnergy");
		if (UserData.Instance.getLoginBonusFlag) {
			StartCoroutine ("PutLoginBonus");
		}

		if (!FB.IsLoggedIn) {
			return ;
		}
		
		avatarAtlasManager.onFinished = OnFinishedAvatarAtlasManager;
		avatarAtlasManager.Request (FB.UserId, UserData.Instance.facebookMyPicture);

		foreach (FriendData.FriendDataDetail detail in UserData.Instance.friendData.friendList) {
			avatarAtlasManager.Request (detail.facebookFriendId, detail.facebookFriendThumbnailURL);
		}

		avatarAtlasManager.Load ();
	}
	
	private void OnFinishedAvatarAtlasManager(UIAtlas atlas)
	{
		stageControl_.SetUserIcon(atlas);
	}

	/// <summary>
	/// Each map builder ends by starting TransitionStop, which begins the post-build chain; an area
	/// type other than normal or special builds nothing.
	/// </summary>
	private void StageInitialize()
	{
		stageControl_.Initialize ();

		homeCollider.SetActive(true);

		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			CreateNormalStage();
			break;
		case GameData.AreaType.special:
			CreateSpecialStage();
			break;
		default:
			break;
		}
	}

    //==================================================================================================
    #region 通常ワールド
    //==================================
    private void CreateNormalStage(bool update = false)
	{
		// If currentArea is past the area table, nothing is built and TransitionStop is never
		// scheduled.
		if (MasterData.area.stages.Length < UserData.Instance.currentArea) {
			return ;
		}

		specialClear = false;

		normalAreaBG.SetActive(true);
		specialAreaBG.SetActive(false);
		
		currentAreaType = GameData.AreaType.normal;
		
		// The normal map always opens on the highest unlocked area. Areas are 1-based, so stages
		// is indexed with unlockedArea - 1 (area 3 reads stages[2].count).
		UserData.Instance.currentArea = UserData.Instance.unlockedArea;
		ChangeAreaAccessory(UserData.Instance.unlockedArea);
		ChangeAreaButton(UserData.Instance.unlockedArea);
		// update is true when switching from the special map, which refreshes the existing stages
		// instead of creating them.
		if (update)
		{
			stageControl_.UpdateStages(UserData.Instance.unlockedArea, MasterData.area.stages[UserData.Instance.unlockedArea - 1].count, currentAreaType, CreateNormalStageComplete);
		}
		else
		{
			stageControl_.CreateStages(UserData.Instance.unlockedArea, MasterData.area.stages[UserData.Instance.unlockedArea - 1].count, currentAreaType, CreateNormalStageComplete);
		}
	}
	
	/// <summary>
	/// Scrolls to the last confirmed level. For example, if its area starts at level 21 and the
	/// confirmed level is 25, the stage id is 25 - 21 + 1 = 5.
	/// </summary>
	private void CreateNormalStageComplete()
	{
		int areaId = CheckStageInArea (UserData.Instance.confirmedUnlockStageLevel);
		int stageId = UserData.Instance.confirmedUnlockStageLevel - MasterData.area.stages [areaId].startLevel + 1;
		Vector3 stagePos = stageControl_.GetStagePosition (stageId);
		stageControl_.StageReposition (stagePos.y);
		StartCoroutine ("TransitionStop");
	}

	/// <summary>
	/// Entry point after the map is built. If the last normal stage has stars, it only goes on to
	/// the special unlock check, with a 0.5 s delay the first time. Otherwise a newly unlocked
	/// level plays its unlock effect first. Accessory and friend icons are hidden during the
	/// effect.
	/// </summary>
	public void DoUnlockNormal()
	{
		homeCollider.SetActive(true);

		if (UserData.Instance.stage [MasterData.area.Count].stars > 0) { //ラスボス
			if (!UserData.Instance.lastNomarlStageEffectFlag) {
				UserData.Instance.lastNomarlStageEffectFlag = true;
				//ラスト演出
				StartCoroutine ("StartLastStageClearEffect");
			} else {
				UnlockSpecialStage ();
			}
		} else {
			if (UserData.Instance.unlockedLevel != UserData.Instance.confirmedUnlockStageLevel) {
				homeAccessory.SetActive (false);
				stageControl_.SetActiveFriendIcon (false);
				// The level is marked confirmed before the effect runs, so the effect is not
				// replayed on the next visit.
				UserData.Instance.confirmedUnlockStageLevel = UserData.Instance.unlockedLevel;
				StartCoroutine ("StartUnlockNormalEffect");
			}
			else
			{
				UnlockSpecialStage();
			}
		}
	}

	private IEnumerator StartLastStageClearEffect()
	{
		yield return new WaitForSeconds (0.5f);
		UnlockSpecialStage ();
	}
	
	/// <summary>
	/// A newly unlocked level that is the first level of its area means a new area, so the area
	/// clear effect runs. Otherwise one stage is unlocked at its 1-based slot; for example, an area
	/// starting at 11 with level 14 unlocked gives slot 4.
	/// </summary>
	private IEnumerator StartUnlockNormalEffect()
	{
		yield return new WaitForSeconds (0.5f);
		int unlockindex = CheckStageInArea (UserData.Instance.unlockedLevel);
		if (UserData.Instance.unlockedLevel == MasterData.area.stages [unlockindex].startLevel) { //マップの解放
			//主人公を次のマップに移動させる
			stageControl_.MoveUserIcon (null);

			StartAreaClearEffect ();
		} else { //レベルの解放
			stageIndex_ = UserData.Instance.unlockedLevel - MasterData.area.stages [unlockindex].startLevel + 1;
			stageControl_.UnlockNormalStage (stageIndex_, UnlockFinish);
		}
	}
	
	private void UnlockFinish()
	{
		stageControl_.SetActiveFriendIcon (true);
		homeAccessory.SetActive (true);
		UnlockSpecialStage ();
	}

	private void StartAreaClearEffect()
	{
		// The effect is parented under UIRoot and moved to its layer so the UI camera renders it;
		// z -200 places it in front.
		GameObject prefab = NGUITools.AddChild (UIRoot, effectAreaClearPrefab);
		NGUITools.SetChildLayer (prefab.transform, UIRoot.layer);
		Effect_AreaClearControl control = prefab.GetComponent<Effect_AreaClearControl> ();
		control.transform.localPosition = new Vector3 (0, 0, -200f);
		areaClearPanel.SetActive (true);
		control.onFinished = AreaClearComplete;
		control.Play ();
		TinyAudio.PlaySE (SEAreaClear);
	}
	
	private void AreaClearComplete()
	{
		// unlockedArea is raised before ClickNext, which separately advances currentArea and
		// slides the map to the new area.
		UserData.Instance.unlockedArea++;

		areaClearPanel.SetActive (false);
		ClickNext (AreaClearFinish);
	}
	
	private void AreaClearFinish()
	{
		homeAccessory.SetActive (true);
		UnlockSpecialStage ();
	}

	/// <summary>
	/// Special stages follow specialStageBorder in the stage list. The loop walks them in order,
	/// skips unlocked ones, and unlocks each whose card requirement the card count meets. It stops
	/// at the first one not met. For example, with border 100, 101 already unlocked, 102 needing 10
	/// cards with 12 owned, and 103 needing 20: 102 unlocks, the result is 2, and the loop stops at
	/// 103.
	/// </summary>
	private void UnlockSpecialStage()
	{
		int unlockSpecialStageLevel = 0;
		int index = GameData.Instance.specialStageBorder + 1;
		for(int stageCnt = 0; stageCnt < MasterData.specialarea.Count; stageCnt++)
		{
			if(UserData.Instance.stage[index+stageCnt].unlock)
			{
				continue;
			}

			if(UserData.Instance.cardList.Count >= (MasterData.cardstage.FindByLevel(index+stageCnt).amount))
			{
				unlockSpecialStageLevel = index + stageCnt - GameData.Instance.specialStageBorder;
				UserData.Instance.stage[index+stageCnt].unlock = true;
			}
			else
			{
				break;
			}
		}

		// Zero means nothing unlocked this pass, so the chain continues without a dialog.
		if(unlockSpecialStageLevel != 0)
		{
			StartCoroutine("OpenUnlockSpecialStageDialog", unlockSpecialStageLevel);
		}
		else
		{
			UnlockSpecialStageComplete();
		}
	}

	private IEnumerator OpenUnlockSpecialStageDialog(int id)
	{
		yield return new WaitForSeconds (0.5f);

		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowUnlockSpecialStageDialog(UserData.Instance.cardList.Count, id, UnlockSpecialStageComplete);
		// Stored as an absolute stage index (special number plus border), unlike the 1-based
		// number shown in the dialog.
		UserData.Instance.unlockedSpecialLevel = id + GameData.Instance.specialStageBorder;
	}

	private void UnlockSpecialStageComplete()
	{
		StageProcessComplete();
	}
	#endregion
	//==================================================================================================
    #region 特殊ワールド
    //==================================
	private void CreateSpecialStage()
	{
		// Unlike the normal map, this always refreshes existing stages and opens on the highest
		// unlocked special area.
		if (MasterData.specialarea.Count < UserData.Instance.currentSpecialArea) {
			return ;
		}

		normalAreaBG.SetActive(false);
		specialAreaBG.SetActive(true);

		currentAreaType = GameData.AreaType.special;

		UserData.Instance.currentSpecialArea = UserData.Instance.unlockedSpecialArea;
		ChangeAreaAccessory(UserData.Instance.currentSpecialArea);
		ChangeAreaButton(UserData.Instance.unlockedSpecialArea);
		
		stageControl_.UpdateStages(UserData.Instance.currentSpecialArea, MasterData.specialarea.stages[UserData.Instance.currentSpecialArea - 1].count, GameData.AreaType.special, CreateSpecialStageComplete);
	}
	
	private void CreateSpecialStageComplete()
	{
		//特殊ワールドの最もレベルの低いエリアIDを取得
		int areaId = 0;
		for(int stageCnt = 0; stageCnt < MasterData.specialarea.stages.Length; stageCnt++)
		{
			if(UserData.Instance.unlockedSpecialLevel <= MasterData.specialarea.stages[stageCnt].endLevel)
			{
				areaId = stageCnt;
				break;
			}
		}
		int stageId = UserData.Instance.unlockedSpecialLevel - MasterData.specialarea.stages[areaId].startLevel + 1;
		Vector3 stagePos = stageControl_.GetStagePosition (stageId);
		stageControl_.StageReposition (stagePos.y);

		// Friend icons stay hidden on the special map.
		stageControl_.SetActiveFriendIcon (false);
		StartCoroutine ("TransitionStop");
	}
	
	public void DoClearEffectSpecialStage()
	{
		//クリアボーナス演出
		if (selectStageLevel == 0 || UserData.Instance.stage [selectStageLevel].id <= GameData.Instance.specialStageBorder) {
			StageProcessComplete();
		} else {
			homeCollider.SetActive (true);
			if (specialClear) {
				StartSpecialStageClearEffect ();
			} else {
				StageProcessComplete ();
			}
		}
	}

	/// <summary>
	/// Join point after any map build: waits 0.5 s, stops the transition, then resumes the chain
	/// for the active map type.
	/// </summary>
	private IEnumerator TransitionStop()
	{
		yield return new WaitForSeconds (0.5f);
		SingletonMonoBehaviour<TransitionCollider>.Instance.Stop ();

		switch (currentAreaType) {
		case GameData.AreaType.normal:
			DoUnlockNormal();
			break;
		case GameData.AreaType.special:
			DoClearEffectSpecialStage();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Same placement as the area clear effect, but with the special clear prefab; its end leads to
	/// the reward dialog.
	/// </summary>
	private void StartSpecialStageClearEffect()
	{
		GameObject prefab = NGUITools.AddChild (UIRoot, effectSpecialStageClear);
		NGUITools.SetChildLayer (prefab.transform, UIRoot.layer);
		Effect_AreaClearControl control = prefab.GetComponent<Effect_AreaClearControl> ();
		control.transform.localPosition = new Vector3 (0, 0, -200f);
		areaClearPanel.SetActive (true);
		control.onFinished = StartSpecialStageClearEffectComplete;
		control.Play ();
		TinyAudio.PlaySE (SEAreaClear);
	}
	
	private void StartSpecialStageClearEffectComplete()
	{
		areaClearPanel.SetActive (false);
		StartCoroutine ("OpenClearRewardWindowWait");
	}
	
	private IEnumerator OpenClearRewardWindowWait()
	{
		yield return new WaitForSeconds(0.5f);
		
		OpenClearRewardWindow();
		
		yield return null;
	}
	
	private void OpenClearRewardWindow()
	{
		// The reward amount is looked up by selectStageLevel; homeCollider is switched off once
		// the dialog is shown.
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowSpecialStageRewardDialog(MasterData.reward.FindByLevel(selectStageLevel).amount, OpenClearRewardWindowComplete);
		homeCollider.SetActive(false);
	}
	
	private void OpenClearRewardWindowComplete()
	{
		// Clearing specialClear keeps the reward from repeating on the next
		// DoClearEffectSpecialStage.
		specialClear = false;
		StageProcessComplete ();
	}
	#endregion
	//==================================================================================================
    #region バリケード解放演出
    //==================================
	public void DoUnlockBarricade()
	{
		homeCollider.SetActive(true);
		
		homeAccessory.SetActive(false);
		stageControl_.SetActiveFriendIcon (false);
		
		StartCoroutine("StartUnlockBarricadeEffect");
	}
	
	private IEnumerator StartUnlockBarricadeEffect()
	{
		yield return new WaitForSeconds (0.5f);
		int areaindex = UserData.Instance.currentArea - 1;
		// Slot of the selected level in the current area; for example, area start 21 and selected
		// level 24 give slot 4.
		int posindex = selectStageLevel - MasterData.area.stages[areaindex].startLevel + 1;
		stageControl_.UnlockBarricade (posindex , UnlockBarricadeEffectComplete);
	}
	
	private void UnlockBarricadeEffectComplete()
	{
		StartCoroutine ("UnlockBarricadeFinishWait");
	}

	private IEnumerator UnlockBarricadeFinishWait()
	{
		yield return new WaitForSeconds (0.5f);
		UnlockBarricadeFinish ();
	}
	
	private void UnlockBarricadeFinish()
	{
		stageControl_.SetActiveFriendIcon (true);
		homeAccessory.SetActive(true);
		
		AllProcessComplete();
	}
	#endregion
	//==================================================================================================
    #region ワールド移動タッチ
    //==================================
	public void OnClickNext()
	{
		// Negative x slides the map left. The Next collider stays disabled until ChangeAreaButton
		// re-enables it on the second leg, blocking double taps.
		movePos_ = -800f;
		tweenCount_ = 0;
		isMoveTween_ = true;
		NextButton.collider.enabled = false;
		homeCollider.SetActive (true);
		TinyAudio.PlaySE (SEKettei);

		int nextIndex;
		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			UserData.Instance.currentArea ++;
			nextIndex = UserData.Instance.currentArea;
			break;
		case GameData.AreaType.special:
			UserData.Instance.currentSpecialArea ++;
			nextIndex = UserData.Instance.currentSpecialArea;
			break;
		default:
			nextIndex = 1;
			break;
		}
		ChangeArea (movePos_, nextIndex);
	}

	public void ClickNext(System.Action onComplete)
	{
		// Used from code after an area clear. It always advances the normal area index, plays no
		// sound, and registers a callback for the end of the move.
		OnAreaMoveFinish = null;
		OnAreaMoveFinish = onComplete;
		movePos_ = -800f;
		tweenCount_ = 0;
		isMoveTween_ = true;
		NextButton.collider.enabled = false;
		homeCollider.SetActive (true);
		UserData.Instance.currentArea ++;
		ChangeArea (movePos_, UserData.Instance.currentArea);
	}
	
	public void OnClickPrev()
	{
		// Mirror of OnClickNext: positive x slides right and the index for the active type is
		// decremented.
		movePos_ = 800f;
		tweenCount_ = 0;
		isMoveTween_ = true;
		PrevButton.collider.enabled = false;
		homeCollider.SetActive(true);
		TinyAudio.PlaySE(SEKettei);

		int nextIndex;
		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			UserData.Instance.currentArea --;
			nextIndex = UserData.Instance.currentArea;
			break;
		case GameData.AreaType.special:
			UserData.Instance.currentSpecialArea --;
			nextIndex = UserData.Instance.currentSpecialArea;
			break;
		default:
			nextIndex = 1;
			break;
		}
		ChangeArea (movePos_, nextIndex);
	}

	/// <summary>
	/// Runs twice per move, both legs 0.5 s. Leg 1 slides to pos while fading to alpha 0 over 0.4
	/// s. Leg 2 slides to pos (0 from ChangeUpdateArea) while fading in over 0.6 s, and refreshes
	/// the buttons and header for the new area. EventDelegate.Set replaces the previous finish
	/// handler.
	/// </summary>
	private void ChangeArea(float pos, int area)
	{
		Vector3 posVector = Vector3.zero;
		tweenCount_ ++;
		if (tweenCount_ == 1)
		{
			posVector = new Vector3 (pos, Area.transform.localPosition.y, Area.transform.localPosition.z);
			TweenAlpha.Begin (Area, 0.4f, 0);
		}
		else
		{
			posVector = new Vector3 (pos, Area.transform.localPosition.y, Area.transform.localPosition.z);
			TweenAlpha.Begin (Area, 0.6f, 1);
			ChangeAreaButton(area);
			ChangeAreaAccessory(area);
		}
		tweenPosition_ = TweenPosition.Begin (Area, 0.5f, posVector);
		EventDelegate.Set (tweenPosition_.onFinished, ChangeAreaFinith);
	}

	public void ChangeAreaFinith()
	{
		if (tweenCount_ == 1)
		{
			// Mirrors Area's world x about zero so the second leg enters from the opposite side.
			Area.transform.position = new Vector3 (Area.transform.position.x * -1, Area.transform.position.y, Area.transform.position.z);
			Vector3 initPos = stageControl_.GetStagePosition(1);
			stageControl_.StageReposition(initPos.y);

			switch (currentAreaType)
			{
			case GameData.AreaType.normal:
				// ChangeUpdateArea runs once the stages are refreshed and starts leg 2.
				stageControl_.UpdateStages(UserData.Instance.currentArea, MasterData.area.stages[UserData.Instance.currentArea - 1].count, currentAreaType, ChangeUpdateArea);
				break;
			case GameData.AreaType.special:
				stageControl_.UpdateStages(UserData.Instance.currentSpecialArea, MasterData.specialarea.stages[UserData.Instance.currentSpecialArea - 1].count, currentAreaType, ChangeUpdateArea);
				break;
			}
		}
		else
		{
            isMoveTween_ = false;
            // The callback is copied and cleared before it runs, so a callback that registers a
            // new one is not wiped.
            System.Action onFinish = OnAreaMoveFinish;
            OnAreaMoveFinish = null;
            if (onFinish != null)
				onFinish();
            homeCollider.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs when UpdateStages finishes; the resulting ChangeArea call raises tweenCount_ to 2.
	/// </summary>
	private void ChangeUpdateArea()
	{
		int area;
		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			area = UserData.Instance.currentArea;
			break;
		case GameData.AreaType.special:
			area = UserData.Instance.currentSpecialArea;
			break;
		default:
			area = 1;
			break;
		}
		ChangeArea(0, area);
	}

	/// <summary>
	/// The map type switches behind a transition; the rebuilt map ends in TransitionStop, which
	/// stops it.
	/// </summary>
	public void OnClickChangeAreaType()
	{
		homeCollider.SetActive(true);
		SingletonMonoBehaviour<TransitionCollider>.Instance.Play (ClickChangeAreaTypeComplete);
	}

	private void ClickChangeAreaTypeComplete()
	{
		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			CreateSpecialStage();
			break;
		case GameData.AreaType.special:
			CreateNormalStage(true);
			break;
		}
	}

	/// <summary>
	/// The header shows the area number, and the toggle button shows the other map type. The camera
	/// background color is chosen per area index, with a fallback color for indexes not listed.
	/// </summary>
	private void ChangeAreaAccessory(int index)
	{
		headerAreaIndex.text = string.Empty;
		Color colorBG;
		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			headerAreaIndex.text = string.Format("えりあ{0}", index);
			areaTypeChangeButtonSprite.spriteName = "home_menu_specialStage";
			areaTypeChangeButton.normalSprite = "home_menu_specialStage";
			if (GameData.Instance.eventData.IsEvent(TypeEvent.NoActionPointForSpecialStage.ToIndex())) {
				areaTypeChangeButtonSprite.spriteName = "home_menu_specialStage_01";
				areaTypeChangeButton.normalSprite = "home_menu_specialStage_01";
			}

			switch (index) {
			case 1:
				colorBG = new Color (0.576f, 0.839f, 1f, 1f);
				break;
			case 2:
				colorBG = new Color (1f, 0.69f, 0.286f, 1f);
				break;
			case 3:
				colorBG = new Color (0.674f, 0.835f, 0.596f, 1f);
				break;
			case 4:
				colorBG = new Color (1f, 0.811f, 0.811f, 1f);
				break;
			case 5:
				colorBG = new Color (0.701f, 0.694f, 1f, 1f);
				break;
			default:
				colorBG = new Color (0.576f, 0.839f, 1f, 1f);
				break;
			}
			break;
		case GameData.AreaType.special:
			headerAreaIndex.text = string.Format("すぺしゃる{0}", index);
			areaTypeChangeButtonSprite.spriteName = "home_menu_normalStage";
			areaTypeChangeButton.normalSprite = "home_menu_normalStage";
			switch (index) {
			case 1:
				colorBG = new Color (0.701f, 0.694f, 1f, 1f);
				break;
			case 2:
				colorBG = new Color (0.701f, 0.694f, 1f, 1f);
				break;
			default:
				colorBG = new Color (0.576f, 0.839f, 1f, 1f);
				break;
			}
			break;
		default:
			colorBG = new Color(0.576f, 0.839f, 1f, 1f);
			break;
		}
		cameraBackGround.backgroundColor = colorBG;
		// Resizes the sprite to match the sprite name just assigned.
		areaTypeChangeButtonSprite.MakePixelPerfect ();
	}
	
	/// <summary>
	/// Re-enables the colliders disabled by the click handlers, then shows arrows by position. For
	/// example, with 5 areas: 1 shows Next only, 5 shows Prev only, and 3 shows both. With one
	/// area, both are hidden.
	/// </summary>
	private void ChangeAreaButton(int unlocked)
	{
		NextButton.collider.enabled = true;
		PrevButton.collider.enabled = true;

		int maxArea;
		switch (currentAreaType)
		{
		case GameData.AreaType.normal:
			maxArea = MasterData.area.stages.Length;
			break;
		case GameData.AreaType.special:
			maxArea = MasterData.specialarea.stages.Length;
			break;
		default:
			maxArea = 0;
			break;
		}
		if (maxArea > 1) {
			if (unlocked == maxArea) {
				NextButton.SetActive (false);
				PrevButton.SetActive (true);
			} else if (unlocked == 1) {
				NextButton.SetActive (true);
				PrevButton.SetActive (false);
			} else {
				NextButton.SetActive (true);
				PrevButton.SetActive (true);
			}
		} else {
			NextButton.SetActive (false);
			PrevButton.SetActive (false);
		}
	}
	#endregion
	//==================================

	private IEnumerator PutCheckEnergy()
	{
		// The same handler is passed for all four results, and it does nothing, so the result is
		// not acted on here.
		putCheckEnergyController.RequestPutCheckEnergy(PutCheckEnergyComplete, PutCheckEnergyComplete, PutCheckEnergyComplete, PutCheckEnergyComplete);
		yield return null;
	}

	private void PutCheckEnergyComplete()
	{
	}
	
	private IEnumerator PutLoginBonus()
	{
		putLoginBonusController.RequestPutLoginBonus(PutLoginBonusComplete, PutLoginBonusComplete, PutLoginBonusComplete, PutLoginBonusComplete);
		yield return null;
	}

	private void PutLoginBonusComplete()
	{
		// On a granted bonus, the request flag is cleared. The dialog flag is set if
		// loginBonusReceive is 1; a flag already set is kept. An open dialog also flags the
		// interstitial ad.
		if (putLoginBonusController.getBonus) {
			UserData.Instance.getLoginBonusFlag = false;
			if(!UserData.Instance.openLoginBonusDialogFlag)
			{
				UserData.Instance.openLoginBonusDialogFlag = UserData.Instance.loginBonusReceive == 1 ? true : false;
			}

			if (UserData.Instance.openLoginBonusDialogFlag) {
				GameData.Instance.startFiveAd = true;
			}
		}
	}
	
	/// <summary>
	/// The ad plays only when flagged and loaded; the chain resumes in DoTutorial through
	/// OnInterstitialClosed.
	/// </summary>
	private void StageProcessComplete()
	{
		if (GameData.Instance.startFiveAd
			&& FiveAdHelper.IsReadyForInterstitial ()) {
			PlayFiveAd ();
		} else {
			DoTutorial();
		}
	}
	
	private void PlayFiveAd()
	{
		FiveAdHelper.EnableSound (UserData.Instance.userOption.enableBGM);
		FiveAdHelper.ShowInterstitial ();
		// Clearing the flag here limits the ad to once per flag.
		GameData.Instance.startFiveAd = false;
	}
	
	/// <summary>
	/// At most one tutorial per pass, chosen by confirmedUnlockStageLevel: level 1 shows the
	/// first-play set, level 2 the special set, and the level before the first block stage the
	/// block set. Each flag is cleared so its tutorial shows once.
	/// </summary>
	private void DoTutorial()
	{
		if (UserData.Instance.confirmedUnlockStageLevel == 1 && UserData.Instance.tutorialHomeMenuFirstPlay) {
			homeCollider.SetActive(true);
			StartCoroutine("OpenTutorialWindow", turorialDataFirstPlay);
			UserData.Instance.tutorialHomeMenuFirstPlay = false;
		} else if (UserData.Instance.confirmedUnlockStageLevel == 2 && UserData.Instance.tutorialHomeMenuSpecial) {
			homeCollider.SetActive(true);
			StartCoroutine("OpenTutorialWindow", tutorialDataSpecial);
			UserData.Instance.tutorialHomeMenuSpecial = false;
		} else if (UserData.Instance.confirmedUnlockStageLevel == MasterData.area.firstBlockStageId - 1 && UserData.Instance.tutorialHomeMenuBlock) {
			homeCollider.SetActive(true);
			StartCoroutine("OpenTutorialWindow", tutorialDataBlock);
			UserData.Instance.tutorialHomeMenuBlock = false;
		} else {
			GetLoginBonus ();
		}
	}

	private IEnumerator OpenTutorialWindow(TutorialData[] data)
	{
		yield return new WaitForSeconds (0.5f);

		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowTutorialDialog(data, OpenTutorialWindowComplete);
	}

	private void OpenTutorialWindowComplete()
	{
		GetLoginBonus ();
	}
	
	private void GetLoginBonus()
	{
		if (UserData.Instance.openLoginBonusDialogFlag) {
			homeCollider.SetActive (true);
			StartCoroutine ("OpenLoginBonusWindow");
		} else {
			AllProcessComplete ();
		}
	}
	
	private IEnumerator OpenLoginBonusWindow()
	{
		yield return new WaitForSeconds (0.5f);
		
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowLoginBonusDialog (OpenLoginBonusWindowComplete);
	}
	
	/// <summary>
	/// The event dialog appears only with at least one event and a link; the information dialog
	/// always follows.
	/// </summary>
	private void OpenLoginBonusWindowComplete()
	{
		if (GameData.Instance.eventData.eventList.Count > 0 && !string.IsNullOrEmpty (GameData.Instance.linkEventPage)) {
			OpenEvent ();
		} else {
			OpenInformation ();
		}
	}
	
	private void OpenEvent()
	{
		StartCoroutine ("OpenEventWindow");
	}
	
	private IEnumerator OpenEventWindow()
	{
		yield return new WaitForSeconds (0.5f);
		
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowEventDialog (OpenEventComplete);
	}
	
	private void OpenEventComplete()
	{
		OpenInformation ();
	}
	
	private void OpenInformation()
	{
		StartCoroutine ("OpenInformationWindow");
	}
	
	private IEnumerator OpenInformationWindow()
	{
		yield return new WaitForSeconds (0.5f);
		
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowInformationDialog (OpenInformationComplete);
	}
	
	private void OpenInformationComplete()
	{
		AllProcessComplete ();
	}

	/// <summary>
	/// End of every chain: reports achievements, re-enables the Escape dialog, and switches
	/// homeCollider off.
	/// </summary>
	private void AllProcessComplete()
	{
		GooglePlayAchievement();
		isPlaying_ = false;
		homeCollider.SetActive (false);
	}
	
	private void GooglePlayAchievement()
	{	//実績反映
		// Each new-card or new-perfect flag reports one completion and two increments of 1; the
		// record is then erased.
		BowlingAchievement achievement = BowlingAchievement.Find();
		if (achievement != null)
		{
			if (achievement.newCard)
			{
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("YOUR_ACHIEVEMENT_ID_1", null);
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("YOUR_ACHIEVEMENT_ID_2", 1, null);
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("YOUR_ACHIEVEMENT_ID_3", 1, null);
			}
			if (achievement.newPerfect)
			{
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("YOUR_ACHIEVEMENT_ID_4", null);
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("YOUR_ACHIEVEMENT_ID_5", 1, null);
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("YOUR_ACHIEVEMENT_ID_6", 1, null);
			}
			achievement.Erase ();
		}
	}

	/// <summary>
	/// Returns the 0-based index of the first area whose endLevel is at least level; for example,
	/// endLevels 10, 20, 30 and level 15 give 1. A level past every area returns 0.
	/// </summary>
	private int CheckStageInArea(int level)
	{
		int stageIndex = 0;
		for (int index = 0; index < MasterData.area.stages.Length; index++) {
			if (level <= MasterData.area.stages[index].endLevel) {
				stageIndex = index;
				break;
			}
		}

		return stageIndex;
	}

	private void OnInterstitialClosed(string slotId)
	{
		DoTutorial ();
	}

	private void OnInterstitialTapped(string slotId)
	{
		DoTutorial ();
	}

	void OnEnable()
	{
		// Subscribed only while enabled and removed in OnDisable, so a disabled manager receives
		// no ad-closed callbacks.
		FiveAdHelper.listener.interstitialClosed += OnInterstitialClosed;
	}

	void OnDisable()
	{
		FiveAdHelper.listener.interstitialClosed -= OnInterstitialClosed;
	}

	void OnDestroy()
	{
		// Stopping by name works only because these coroutines were started with string names.
		StopCoroutine ("PutCheckEnergy");
		StopCoroutine ("PutLoginBonus");
	}
}

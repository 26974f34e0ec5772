/*
 * One stage button on the area map. StageController calls Initialize with a 0-based stage number,
 * which derives the level, unlock state and barricade state from master and user data. From that
 * state it lays out position, road, title, stars, area icon and friend icons. UpdateStage reruns
 * the display steps after an unlock, and a click opens the unlock dialog or, for an unlocked
 * stage, starts the transition to the stage setting scene.
 */
using System;
using UnityEngine;

public class StageDetailController : MonoBehaviour
{
	public AudioClip SEKettei;
	public StageTitleController	stageTitle;
	public AreaIconController	areaIconController;
	public AchievementStar[]	stageStar;
	public GameObject			Road;
	public UISprite				RoadSprite;
	public UIDragScrollView		scrollView;

	int						currentStageIndex_;
	int                     unlockedLevel_;
	int 					stageIndex_;
	bool					isBlock_;
	bool					isUnlock_;
	bool					isPlaying_;
	TypeArea       			typeArea_;
    public bool isBlock{
		get{
			return isBlock_;
		}
	}

	public TypeArea TypeArea {
		get{
			return typeArea_;
		}
	}

	public GameObject UserIconPosition;
	public FriendIconController friendIconController;
	[SerializeField]
	bool userIconFlg_;
	/// <summary>
	/// Set by StageController when it attaches the player icon; SetUserIcon reads it to remove a
	/// leftover icon.
	/// </summary>
	public bool UserIconFlg{
		get{
			return userIconFlg_;
		}
		set{
			userIconFlg_ = value;
		}
	}
	public TweenScale tweenScale;

	public bool friendIconDesplayFlag{
		get;
		private set;
	}
	bool OnAppPass_;

	void Awake(){
	}

	void Start(){
		isPlaying_ = false;
		OnAppPass_ = false;
    }

	void Update(){
	}

	public void Initialize(int areaindex, int stagenumber, GameData.AreaType areatype){
        // stageIndex_ is 1-based and drives layout, while currentStageIndex_ is the global level.
        // A stage counts as unlocked when its level is at or below the unlocked level: with 13
        // unlocked, level 13 is open and 14 is not.
        stageIndex_ = stagenumber + 1;

		scrollView.scrollView = GameObject.Find("Area").GetComponent<UIScrollView>();
		int level = 0;
		switch( areatype ) {
		case GameData.AreaType.normal:
			//通常ステージ
			currentStageIndex_ = MasterData.area.stages[areaindex - 1].startLevel + stagenumber;
			unlockedLevel_ = UserData.Instance.confirmedUnlockStageLevel;
			level = currentStageIndex_;
			break;
		case GameData.AreaType.special:
			//スペシャルステージ
			currentStageIndex_ = MasterData.specialarea.stages[areaindex - 1].startLevel + stagenumber;
			unlockedLevel_ = UserData.Instance.unlockedSpecialLevel;
			// Special stages show their level minus the special border as the title number;
			// currentStageIndex_ keeps the global level.
			level = currentStageIndex_ - GameData.Instance.specialStageBorder;
			break;
		default:
			//通常ステージ
			currentStageIndex_ = MasterData.area.stages[areaindex - 1].startLevel + stagenumber;
			unlockedLevel_ = UserData.Instance.confirmedUnlockStageLevel;
			level = currentStageIndex_;
			break;
		}
		//ステージ解放情報
		isUnlock_ = ( unlockedLevel_ < currentStageIndex_ ) ? false : true;

		// バリケード情報
		isBlock_ = MasterData.area.IsLocked( currentStageIndex_ );
		// The barricade comes from normal area data for either type. A stored user record with
		// unlockStatus set lifts the block; with no record the master-data block stands.
		if ( isBlock_ ) {
			var barricadeId = MasterData.area.GetLock( currentStageIndex_ ).id;
			var barricade = UserData.Instance.barricade[ barricadeId ];
			if ( barricade != null ) {
				isBlock_ = ( barricade.unlockStatus ) ? false : true;				
			}
		}

		//ステージネーム
		this.gameObject.name = "Stage" + currentStageIndex_;
		//ステージの位置
		SetPosition( stageIndex_ );
		//レールのセット
		SetRord( stageIndex_ );
		//ステージの名前
		stageTitle.Initialize( isUnlock_, level );

        SetStar(currentStageIndex_);
		typeArea_ = MasterData.stages.FindByLevel( currentStageIndex_ ).levelData.typeArea;
		areaIconController.InitializeSprite( typeArea_, currentStageIndex_, isUnlock_, isBlock_ );
		//ユーザーアイコン破棄
		SetUserIcon();
		SetFriendIcon();

        // Only unlocked stages take clicks, except a locked stage behind a barricade, which also
        // pulses its scale tween.
        gameObject.collider.enabled = isUnlock_ ? true : false;

		if ( ! isUnlock_ && isBlock_ ) {
			tweenScale.PlayForward();
			gameObject.collider.enabled = true;
		}
    }

	/// <summary>
	/// Zigzag layout for 1-based n: y = -215 + (n-1)*180. x is -200 for 2, 6, 10, 14, 18, is +200
	/// for 4, 8, 12, 16, 20, and is 0 otherwise. Stage 3 sits at (0, 145) and stage 4 at (200,
	/// 325).
	/// </summary>
	void SetPosition( int stagenumber ) {
		//スタートポジション（仮置き）
		float startposition_y = -215.0f;
		//ステージ感の空き
		float stagemargin = 180.0f;
		//X軸のオフセット
		float offset = 200.0f;
		//X座標
		float pos_x = 0.0f;
		//Y座標
		float pos_y = 0.0f;
		// Z座標
		float pos_z = 0.0f;
		//位置計算
		pos_y = startposition_y + ( stagenumber - 1 ) * stagemargin;
		switch ( stagenumber ) {
			case 2:
			case 6:
			case 10:
			case 14:
			case 18:
			pos_x = - offset;
			break;
			case 4:
			case 8:
			case 12:
			case 16:
			case 20:
			pos_x = offset;
			break;
			default:
			break;
		}
		//設定
		transform.localPosition = new Vector3 ( pos_x, pos_y, pos_z );
	}

	void SetRord( int stagenumber ) {
		// Stage 1 has no road. Stages 2, 5, 6, 9, 10, 13, 14, 17 and 18 use the piece offset right
		// (x 55), and the others use the one offset left (x -55). Each piece has a locked sprite
		// variant. Stage 2 at x -200 thus links right toward stage 1 at 0.
		switch ( stagenumber ) {
		case 1:
			Road.SetActive( false );
			break;
		case 2:
		case 5:
		case 6:
		case 9:
		case 10:
		case 13:
		case 14:
		case 17:
		case 18:
			Road.transform.localPosition = new Vector3( 55, -125, 0 );
			RoadSprite.spriteName = isUnlock_ ? "home_road01" : "home_road_unlock01";
			break;
		default:
			Road.transform.localPosition = new Vector3( -55, -120, 0 );
			RoadSprite.spriteName = isUnlock_ ? "home_road02" : "home_road_unlock02";
			break;
		}
		// Resizes the sprite to its native pixel size after the sprite name changes.
		RoadSprite.MakePixelPerfect();
	}

	void SetStar( int stagenumber) {
		// All three stars are reset first, so a refresh starts from empty.
		for ( int i = 0; i < 3; i++ ) {
			stageStar[i].completed = false;
			stageStar[i].Initialize();
		}

        // With no record for this level all stars stay empty; otherwise the first 'stars' entries
        // are marked, e.g. 2 fills stars 0 and 1.
        var stageresult = UserData.Instance.stage[ stagenumber ];
        if ( stageresult == null ) {
            return;
        }
		for ( int i = 0; i < stageresult.stars; i++ ) {
			stageStar[i].completed = true;
            stageStar[i].Initialize();
		}
    }

	void SetUserIcon(){
		// Removes a player icon left from an earlier build, found by its full hierarchy path under
		// this stage.
		if( ! userIconFlg_ ) {
			return;
		}
		GameObject user_object = GameObject.Find( this.name + "/UserIcons/UserIconPosition" + "/UserIcon");
		if( user_object != null ) {
			Destroy( user_object );
			user_object = null;
			userIconFlg_ = false;
		}
	}

	void SetFriendIcon(){
		// The result of setting up friend icons for this level; StageController collects only
		// icons with this flag set.
		friendIconDesplayFlag = friendIconController.FrienIconSettings( 
			UserData.Instance.friendData.GetStageList( ( ulong )currentStageIndex_ ) 
			);
	}
	
	public void UpdateStage(){
        // Rereads only the normal confirmed unlock level and passes false as the block state to
        // the area icon.
        unlockedLevel_ = UserData.Instance.confirmedUnlockStageLevel;
        isUnlock_ = ( unlockedLevel_ < currentStageIndex_ ) ? false : true;
		SetRord( stageIndex_ );
        stageTitle.Initialize( isUnlock_, currentStageIndex_ );
		SetStar( currentStageIndex_ );
		typeArea_ = MasterData.stages.FindByLevel( currentStageIndex_ ).levelData.typeArea;
		areaIconController.InitializeSprite( typeArea_, currentStageIndex_, isUnlock_, false );
        gameObject.collider.enabled = isUnlock_ ? true : false;
    }

	/// <summary>
	/// Unlocks the normal board active.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void UnlockNormalBoardActive( bool flag ) {
		areaIconController.UnlockNormalBoardActive( flag );
	}

	/// <summary>
	/// 解除演出
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void PlayUnlockEffect( Action onComplete = null )
	{
		// The pulse tween stops before the unlock effect plays.
		tweenScale.enabled = false;
		areaIconController.PlayUnlockEffect( onComplete );
	}

    public GameObject GetUserIconPosition() {
        return UserIconPosition;
    }

	public void OnStageClick() {
		// isPlaying_ blocks repeat clicks; the dialog path clears it through ShowComplete, while
		// the transition path leaves it set.
		if( isPlaying_ ) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE( SEKettei );
		// Stored in a static field before either branch runs.
		HomeMenuManager.selectStageLevel = currentStageIndex_;
		if( ! isUnlock_ ) {
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowStageUnlockDialog( ShowComplete );
			return;
		}
		SingletonMonoBehaviour<TransitionCollider>.Instance.Play( TransitionFinish );
	}
	
	void TransitionFinish(){
		// Ads are hidden and destroyed unless OnAppPass_ is set; Start sets it false.
		if ( ! OnAppPass_ ) {
			AdMobManager.Instance.AdHide();
			AdMobManager.Instance.AdDestroy();
		}
		FiveAdHelper.StopLoading();
		// LoadLevelHelper is cleared before StageSetting is pushed.
		LoadLevelHelper.Clear();
		LoadLevelHelper.PushLevel( "StageSetting" );
	}
	
	void ShowComplete() {
		isPlaying_ = false;
	}
}

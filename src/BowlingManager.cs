/*
 * Runs one bowling stage as a state machine over BowlingSequence values. SetSequence stores the
 * new value and raises onChangeSequence; its handler OnChangeSequence, subscribed in Start, starts
 * the coroutine or UI step for that sequence. Update advances the Beginning, Selected and Finish
 * states on the next frame. A stage is played playTimes times, and numberOfPlayTimes picks the
 * character and card flag for the current play and decides when DoResult takes the final path.
 * Leaving goes through BackToHome or BackToSelect, which send the result in DoCommunicate and then
 * pop scene levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BowlingManager : SingletonMonoBehaviour<BowlingManager>
{
	[System.Serializable]
	public class Hierarchy
	{
		/// <summary>
		/// These absolute scene paths are what the lazy level, levelCamera and effect getters pass
		/// to Utility.FindComponent.
		/// </summary>
		public string level = "/3DRoot/LevelController";
		public string camera = "/3DRoot/CameraRoot/Main Camera";
		public string effect = "/3DRoot/VisualEffects";
	}
	
	public delegate void OnChangeSequenceHandler(BowlingSequence newSequence);
	public delegate void OnPauseHandler(bool flag);
	public event OnChangeSequenceHandler onChangeSequence;
	public event OnPauseHandler onPause;
	
	/// <summary>
	/// Number of plays per stage; it sizes characters and is what numberOfPlayTimes is compared
	/// with. With 2, plays use indices 0 and 1.
	/// </summary>
	public const int playTimes = 2;
	/// <summary>
	/// Static, so it outlives this component; DoCommunicate sends it with every stage result
	/// attempt.
	/// </summary>
	public static string playId;
	
	[SerializeField]
	private Hierarchy hierarchy;
	[HideInInspector]
	public BallController ball;
	public BallServer ballServer;
	
	private LevelDetailObject detail_;
	
	public BowlingMission mission;
	
	public BowlingSequence sequence { get; private set; }
	public bool enablePause { get; private set; }	
	[HideInInspector]
	public AssetBundle assetBundle;
	
	private LevelController level_;
	private LevelCamera levelCamera_;
	private BowlingEffects effect_;
	
	/// <summary>
	/// One character per play, indexed by numberOfPlayTimes; entries stay Undefined until
	/// SelectCharacter fills them.
	/// </summary>
	private TypeCharacter[] characters;
	/// <summary>
	/// Scene levels to pop when leaving: 2 from BackToHome, 1 from BackToSelect. It is read later
	/// by OnTransitionClosed or DoCommunicate, so it is set before DoCommunicate starts.
	/// </summary>
	private int popCount;
	
	/// <summary>
	/// These pass-throughs all dereference detail_, so they need SetDetail to have run first.
	/// </summary>
	public int stageId 			{ get { return this.detail_.stageId; } }
	public bool special			{ get { return this.detail_.special; } }
	public bool alreadyPerfect	{ get { return this.detail_.perfect; } }
	
	public LevelData levelData 	{ get { return this.detail_.levelData; } }
	public TypeArea typeArea	{ get { return this.levelData.typeArea; } }
	/// <summary>
	/// Card flag for the current play, read from the same array that OverrideCard edits.
	/// </summary>
	public bool fortune			{ get { return this.cardAppear[this.numberOfPlayTimes]; } }
	public bool[] cardAppear	{ get { return this.detail_.cardAppear; } }
	public int cardId			{ get { return this.detail_.cardId; } }
	public ExtraMission.State extraMissionState { get { return this.detail_.extraMissionState; } }
	
	public int numberOfPlayTimes { get; private set; }
	public int continuousStrikeNumberOfTimes { get; private set; }
	public bool isPaused { get; private set; }
	
	/// <summary>
	/// Set in Update only when the final play clears an unlocked extra mission; DoExtra and
	/// DoCommunicate read it.
	/// </summary>
	private bool missionAccomplished = false;
	
	/// <summary>
	/// Looked up on first access and cached; the lookup repeats whenever the cached reference
	/// compares equal to null, which for Unity objects includes a destroyed component.
	/// </summary>
	public LevelController level {
		get {
			if (this.level_ == null) {
				this.level_ = Utility.FindComponent<LevelController>(hierarchy.level);
			}
			return this.level_; 
		}
	}
	
	public LevelCamera levelCamera { 
		get {
			if (this.levelCamera_ == null) {
				this.levelCamera_ = Utility.FindComponent<LevelCamera>(hierarchy.camera);
			}
			return this.levelCamera_;
		}
	}
	
	public BowlingEffects effect {
		get {
			if (this.effect_ == null) {
				this.effect_ = Utility.FindComponent<BowlingEffects>(hierarchy.effect);
			}
			return this.effect_;
		}
	}
	
	/// <summary>
	/// Goes through the levelCamera getter, so reading it may trigger the scene lookup.
	/// </summary>
	public Camera camera3d {
		get {
			if(this.levelCamera == null)
			return null;
			else
				return this.levelCamera.camera;
		}
	}
	
	/// <summary>
	/// Indexes characters with numberOfPlayTimes, so it is valid while that value is between 0 and
	/// playTimes minus 1.
	/// </summary>
	public TypeCharacter currentCharacter {
		get { return this.characters[numberOfPlayTimes]; }
	}
	
	[SerializeField]
	private BowlingConfig config_;
	public BowlingConfig config { get { return this.config_; } }
	public BowlingFocus focus { get; private set; }
	
	/// <summary>
	/// True while DoCommunicate or DoPresent is talking to the server.
	/// </summary>
	public bool communication { get; private set; }
	
	//--
	void Start()
	{
		this.focus = new BowlingFocus();
		this.numberOfPlayTimes = 0;
		// Subscribing before the first SetSequence makes the Load handler start DoLoadAssets right
		// away.
		this.onChangeSequence += OnChangeSequence;
		this.SetSequence(BowlingSequence.Load);
		this.characters = new TypeCharacter[BowlingManager.playTimes];
		for (int i = 0; i < BowlingManager.playTimes; i++) {
			this.characters[i] = TypeCharacter.Undefined;
		}
		
		this.mission = new BowlingMission();
	}
	
	/// <summary>
	/// Advances the states that need no waiting, one step per frame: Beginning to Entry, Selected
	/// to Launch, Finish to Extra or Result. Because SetSequence changes sequence, each case runs
	/// once per entry.
	/// </summary>
	void Update()
	{
		switch(this.sequence) {
		case BowlingSequence.Beginning:
			this.SetSequence(BowlingSequence.Entry);
			break;
		case BowlingSequence.Selected:
			this.SetSequence(BowlingSequence.Launch);
			break;
		case BowlingSequence.Finish:
			// Counts strikes across consecutive plays; any play without a strike resets it to 0.
			if (SingletonMonoBehaviour<BowlingScorer>.Instance.isStrike) {
				this.continuousStrikeNumberOfTimes++;
			} else {
				this.continuousStrikeNumberOfTimes = 0;
			}
			
			bool flag = false;
			// Pre-increment: finishing play 0 gives 1, not the last; finishing play 1 gives 2,
			// equal to playTimes, so the extra mission and perfect checks run only after the last
			// play.
			if (++this.numberOfPlayTimes == BowlingManager.playTimes) {
				if (this.extraMissionState == ExtraMission.State.Unlocked && SingletonMonoBehaviour<BowlingScorer>.Instance.MissionComplete()) {
					flag = true;
					this.missionAccomplished = true;
				}
				// A perfect run also routes through Extra, but only while detail_ says the stage
				// was not already perfect.
				if (SingletonMonoBehaviour<BowlingScorer>.Instance.isPerfect && !this.alreadyPerfect) {
					flag = true;
				}
			}
			if (flag) {
				this.SetSequence(BowlingSequence.Extra);
			} else {
				this.SetSequence(BowlingSequence.Result);
			}
			break;
		}
	}
	
	/// <summary>
	/// Going to the background pauses through Pause, which does nothing unless enablePause is set;
	/// on return only the audio's PauseRolling is called, and the game stays paused until
	/// Pause(false) is called.
	/// </summary>
	void OnApplicationPause(bool flag)
	{
		if(flag)
		{
			this.Pause(true);
		}
		else
		{
			SingletonMonoBehaviour<BowlingAudio>.Instance.PauseRolling(true);
		}
	}	
	
	void OnDestroy()
	{
		// Restores normal time so a pause in this scene does not carry a zero timeScale into the
		// next one.
		Time.timeScale = 1f;
	}
	
	//--
	public void NextSequence(BowlingSequence newSequence)
	{
		// Unlike SetSequence, this skips re-entering the current sequence, so its handler does not
		// start the same coroutine twice.
		if (this.sequence == newSequence)
		{
			// NOP
		}
		else
		{
			SetSequence(newSequence);
		}
	}
	
	/// <summary>
	/// Ignored unless enablePause is true, which Entry and Launch set and Finish clears. A
	/// timeScale of 0 halts scaled time, so WaitForSeconds in these coroutines stops too; onPause
	/// fires only on an actual change.
	/// </summary>
	public void Pause(bool flag)
	{
		if (!enablePause) {
			return;
		}
		if (isPaused != flag) {
			this.isPaused = flag;
			Time.timeScale = isPaused ? 0.0f : 1f;
			if (this.onPause != null) this.onPause(this.isPaused);
		}
	}
	
	//-- Sequence Event Handling
	private void SetSequence(BowlingSequence newSequence)
	{
		// No duplicate check here: setting the same value again re-raises onChangeSequence.
		this.sequence = newSequence;
		if (this.onChangeSequence != null) this.onChangeSequence(this.sequence);
	}
	
	/// <summary>
	/// Longer steps run as coroutines that set the next sequence themselves, while Beginning and
	/// Selected only prepare and leave the advance to Update. End has no action.
	/// </summary>
	private void OnChangeSequence(BowlingSequence newSequence)
	{
		switch(newSequence)
		{
		case BowlingSequence.Load:
			StartCoroutine("DoLoadAssets");
			break;
			
		// Resets the lane for a new play: hides overlays, turns effects off, releases the served
		// ball, rebuilds the level and re-enables the conveyor and moving objects through their
		// static flags.
		case BowlingSequence.Beginning:
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
			effect.Deactivate();
			ballServer.Release();
			level.BuildLevel();
			LevelFieldConveyor.isActive = true;
			LevelMoveObject.isActive = true;
			SingletonMonoBehaviour<CharacterSelector>.Instance.Hide();
			SingletonMonoBehaviour<BowlingUI>.Instance.Hide();
			break;
			
		case BowlingSequence.Entry:
			StartCoroutine("DoEntry");
			break;
			
		// The ball server gets the current character before PrepareBall reads the same character
		// to set up ball.
		case BowlingSequence.Selected:
			SingletonMonoBehaviour<CharacterSelector>.Instance.Hide();
			ballServer.Serv(this.currentCharacter);
			PrepareBall();
			effect.Activate();
			FiveAdHelper.StartLoading();
			break;
			
		case BowlingSequence.Launch:
			enablePause = true;
			SingletonMonoBehaviour<BowlingUI>.Instance.Show();
			break;
			
		case BowlingSequence.Finish:
			enablePause = false;
			break;
		case BowlingSequence.End:
			break;
			
		// The FiveAdHelper loading started at Selected is stopped here; the Extra path reaches
		// Result later and stops it then.
		case BowlingSequence.Result:
			ball.Stop();
			FiveAdHelper.StopLoading();
			StartCoroutine("DoResult");
			break;
			
		case BowlingSequence.Extra:
			ball.Stop();
			StartCoroutine("DoExtra");
			break;
			
		case BowlingSequence.Retire:
			StartCoroutine("DoRetire");
			break;
		}
	}
	
	/// <summary>
	/// Waits 3 seconds of scaled time, so a pause lengthens it, then until the cut-in stops, and
	/// hands Finish to Update.
	/// </summary>
	IEnumerator DoRetire()
	{
		yield return new WaitForSeconds(3);
		while(SingletonMonoBehaviour<BowlingCharacterCutIn>.Instance.isPlaying) yield return null;
		SetSequence(BowlingSequence.Finish);
		yield break;
	}
	
	//--
	public void BackToHome(bool updateState)
	{
		FiveAdHelper.StopLoading();
		if(updateState) this.UpdateState();
		popCount = 2;
		StartCoroutine("DoCommunicate", updateState);
	}
	
	public void BackToSelect(bool updateState)
	{
		if(updateState) this.UpdateState();
		popCount = 1;
		StartCoroutine("DoCommunicate", updateState);
	}
	
	/// <summary>
	/// Called when the transition started by DoCommunicate's update path closes; a popCount of 0
	/// skips popping.
	/// </summary>
	public void OnTransitionClosed()
	{
		if(popCount > 0) LoadLevelHelper.PopLevel(popCount);
	}
	
	//-- Accessor
	public void SetDetail(LevelDetailObject detail)
	{
		// Initializes the scorer from the detail's score table and picks music and effects by
		// area, then restarts through Load so the level is initialized again.
		this.detail_ = detail;
		
		SingletonMonoBehaviour<BowlingScorer>.Instance.Initialize(detail.scoreTable);
		SingletonMonoBehaviour<BowlingAudio>.Instance.PlayBGM(this.typeArea);
		this.effect.SelectArea(this.typeArea);
		
		this.SetSequence(BowlingSequence.Load);
	}
	
	/// <summary>
	/// true marks a card for the current play only; false clears every play's flag. The array
	/// belongs to detail_, so changes show through cardAppear and fortune.
	/// </summary>
	public void OverrideCard(bool flag)
	{
		if(flag) {
			this.cardAppear[this.numberOfPlayTimes] = true;
		} else {
			for(int i = 0; i < cardAppear.Length; i++) {
				this.cardAppear[i] = false;
			}
		}
	}
	
	/// <summary>
	/// Stores the character for the current play and moves to Selected; Update then advances to
	/// Launch on the next frame.
	/// </summary>
	public void SelectCharacter(TypeCharacter type)
	{
		int count = UserData.Instance.ownership[type];
		if(count >= 0) {
			this.characters[numberOfPlayTimes] = type;
			this.SetSequence(BowlingSequence.Selected);
		}
	}
	
	//--
	private void PrepareBall()
	{
		// Looks up master data for this play's character and sets up the ball with it before
		// shadows are refreshed.
		MasterCharacter.Detail character = MasterData.character.FindById(this.currentCharacter);
		this.ball.Setup(character);
		SingletonMonoBehaviour<BowlingShadowCaster>.Instance.SetShadow();
	}
	
	//--
	IEnumerator DoEntry()
	{
		// Resets camera and shadow, starts a fade and waits 0.3 s of scaled time before showing
		// anything.
		this.levelCamera.Reset();
		SingletonMonoBehaviour<BowlingShadowCaster>.Instance.ResetShadow();
		BowlingScreenFade.Perform(false);
		yield return new WaitForSeconds(0.3f);
		
		// Only first game
		if (GameObject.Find("/TutorialDialog") != null) {
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(300);
			SingletonMonoBehaviour<TutorialDialog>.Instance.transform.parent = SingletonMonoBehaviour<BowlingUI>.Instance.transform;
			SingletonMonoBehaviour<TutorialDialog>.Instance.transform.Identify();
			SingletonMonoBehaviour<TutorialDialog>.Instance.Perform();
			while (SingletonMonoBehaviour<TutorialDialog>.Instance.isPlaying) yield return null;
			Destroy(SingletonMonoBehaviour<TutorialDialog>.Instance.gameObject);
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
			yield return null;
		}
		// Pause and the character selector are enabled only after the tutorial, if any, has
		// finished.
		enablePause = true;
		SingletonMonoBehaviour<CharacterSelector>.Instance.Show(this.numberOfPlayTimes);
	}
	
	/// <summary>
	/// Has effect only during Entry; in other sequences enablePause follows the sequence handlers.
	/// </summary>
	public void SetPauseFlag(bool flag)
	{
		if (this.sequence == BowlingSequence.Entry) {
			this.enablePause = flag;
		}
	}
	
	/// <summary>
	/// Sends the stage result with up to three attempts, applies the server's values to UserData,
	/// then leaves the scene; update is the flag given to BackToHome or BackToSelect.
	/// </summary>
	IEnumerator DoCommunicate(bool update)
	{
		this.communication = true;
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
		
		// Captured once, so every attempt sends the same score, stars, mission flag and pins.
		ulong score = (ulong)SingletonMonoBehaviour<BowlingScorer>.Instance.displayScore;
		ushort star = (ushort)SingletonMonoBehaviour<BowlingScorer>.Instance.GetStar();
		ushort missioncomplete = this.missionAccomplished ? (ushort)1 : (ushort)0;
		ushort pins = (ushort)SingletonMonoBehaviour<BowlingScorer>.Instance.numberOfPins;
		bool success = false;
		int retryCount = 3;
		
		// Post-decrement: 3, 2 and 1 pass the test, giving three attempts. An invalid response or
		// status 9999 falls through to the next attempt; any other unhandled non-zero status
		// breaks out as a failure.
		while(retryCount-- > 0) {
			// update true is sent as 0 and false as 1; the card count is sent one higher than
			// timesOfCard.
			GameServer.Connection connection = NetworkHelper.PutStageResult.Connect(UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId, BowlingManager.playId, (ulong)stageId, (ushort)(update ? 0 : 1), (ushort)(SingletonMonoBehaviour<BowlingScorer>.Instance.timesOfCard + 1), score, star, missioncomplete, pins);
			
			// wait
			while(!connection.isDone) yield return null;
			
			// check connectection
			if(connection.isValidResponse)
			{
				// get response
				NetworkHelper.PutStageResult response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutStageResult>(connection);
				if(response.Status == 0) 
				{
					if(update) {
						// A special stage gives its reward once: the first updated result with at
						// least one star sets getReward and flags the home menu.
						if(this.special && star > 0 && !UserData.Instance.stage[this.stageId].getReward) {
							UserData.Instance.stage[this.stageId].getReward = true;
							HomeMenuManager.specialClear = true;
						}
						// The card goes to UserCard and is saved only when cardList lacks it;
						// cardList.Add is called in both cases.
						if(SingletonMonoBehaviour<BowlingScorer>.Instance.IsCardGet) {
							if(!UserData.Instance.cardList.IsExist(this.cardId)) {
								UserCard.Instance.Add(this.cardId);
								SaveData.SaveNewCard();
							}
							UserData.Instance.cardList.Add(this.cardId);
						}
						// The high score is taken from the server response, not from the local
						// score sent above.
						UserData.Instance.stage[this.stageId].hiscore = (int)response.Score;
						
						if (this.missionAccomplished) {
							UserData.Instance.stage[this.stageId].extraCleard = true;
						}
						
						// Stored pins only rise; a lower count keeps the previous best.
						if(pins > UserData.Instance.stage[this.stageId].pins) {
							UserData.Instance.stage[this.stageId].pins = pins;
						}
						
						if(response.NewCard > 0 || response.FrstPerfect > 0) {
							BowlingAchievement.Place(response.NewCard > 0, response.FrstPerfect > 0);
						}
					}
					// Currency and message counts are refreshed whether or not update is set.
					UserData.Instance.money = (int)response.CatCoin;
					UserData.Instance.gem = (int)response.GoldTuna;
					UserData.Instance.message.SetCount((int)response.PostCount);
					UserData.Instance.message.SetUnreadCount((int)response.NewPostCount);
					
					if(response.FrstClear == 1) {
						Hashtable parameters = new Hashtable();
						parameters.Add("StageId", stageId);
						if(this.special) FlurryManager.logEvent("ClearSpecial", parameters);
						else FlurryManager.logEvent("ClearStage", parameters);
					}
					
					success = true;
					break;
				}
				else
				if(response.Status == 9800)
				{
					// LoginResult is a class so DoRelogin can report success through the shared
					// instance once the nested coroutine finishes.
					LoginResult result = new LoginResult();
					yield return StartCoroutine("DoRelogin", result);
					if(!result.success) {
						SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
						// After a failed re-login the dialog is shown and awaited, the indicator
						// restarts, and the loop tries again while attempts remain.
						SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
						while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
						SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
						while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
						SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
					} else {
						UserData.Instance.getLoginBonusFlag = true;
						// After a successful re-login at least one attempt is kept, so the result
						// is resent with the new key.
						retryCount = Mathf.Max(retryCount, 1);
					}
				}
				else
				if(response.Status == 9500)
				{
					// Statuses 9500 and 9900 each wait for their dialog, then load the Login or
					// Maintenance scene and end this coroutine before the code below.
					SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ", false);
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
					
					Application.LoadLevel("Login");
					yield break;
				}
				else
				if(response.Status == 9900)
				{
					SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("メンテナンス中にゃ", false);
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
					
					Application.LoadLevel("Maintenance");
					yield break;
				}
				else
				if(response.Status != 9999)
				{
					break;
				}
			}
		}
		// Reached on success, when attempts run out, or when a status breaks out of the loop.
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		
		this.communication = false;
		// On failure the screen that started the request is restarted: the result screen in
		// Result, otherwise the pause dialog if paused.
		if(!success) {
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(500);
			SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
			while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
			SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
			while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
			if(this.sequence == BowlingSequence.Result) SingletonMonoBehaviour<BowlingResult>.Instance.Restart();
			else if(this.isPaused) SingletonMonoBehaviour<PauseDialog>.Instance.Restart();
		}
		else {
			// On success the detail is erased; without update the levels are popped at once, with
			// update a transition plays and OnTransitionClosed pops them.
			this.detail_.Erase();
			if (!update) {
				LoadLevelHelper.PopLevel(this.popCount);
			} else {
				SingletonMonoBehaviour<BowlingTransition>.Instance.Perform();
			}
		}
	}
	
	IEnumerator DoLoadAssets()
	{
		// Yields one frame first, so the rest of Start after SetSequence(Load) finishes before the
		// level is initialized and Beginning is set.
		yield return null;
		this.level.Initialize();
		SetSequence(BowlingSequence.Beginning);
		yield return null;
	}
	
	//--
	private void UpdateState()
	{
		// Update stage result
		int star = SingletonMonoBehaviour<BowlingScorer>.Instance.GetStar();
		// Stored stars only rise.
		if(UserData.Instance.stage[this.stageId].stars < star)
		{
			UserData.Instance.stage[this.stageId].stars = star;
		}
		
		// Unlock next level
		int unlock = this.special ? UserData.Instance.unlockedSpecialLevel : UserData.Instance.unlockedLevel;
		// Unlocks the next stage only when the stage just played is the current unlock pointer and
		// earned a star. Example: unlockedLevel 5, stage 5 cleared with 1 star, 10 areas, no lock
		// on stage 6: the pointer becomes 6. Replaying stage 3 changes nothing.
		if(this.stageId == unlock && star > 0)
		{
			if(this.special) {
				// The Count bound keeps the pointer from passing the last area.
				if(!this.CheckNextLevelBlock() && UserData.Instance.unlockedSpecialLevel < MasterData.specialarea.Count) {
					UserData.Instance.unlockedSpecialLevel++;
				}
			} else {
				if(!this.CheckNextLevelBlock() && UserData.Instance.unlockedLevel < MasterData.area.Count) {
					UserData.Instance.unlockedLevel++;
				}
			}
		}
	}
	
	/// <summary>
	/// True when stage stageId plus 1 has a lock needing more stars than the player's total; no
	/// lock means not blocked. Example: a lock needing 20 stars with a total of 15 gives true.
	/// </summary>
	private bool CheckNextLevelBlock()
	{
		BowlingArea master = this.special ? MasterData.specialarea : MasterData.area;
		BowlingArea.StageLock nextLock = master.GetLock(this.stageId + 1);
		if(nextLock != null && UserData.Instance.stage.totalStars < nextLock.stars) {
			return true;
		}
		return false;
	}
	
	// result
	IEnumerator DoAd()
	{
		// adSync is cleared before Request, then set by OnAdFailed, OnAdClosed or the Escape key,
		// which also hides the interstitial; the loop waits for whichever happens first.
		AdMobManager.Instance.SetTarget(AdMobManager.AdMobData.Target.result);
		adSync = false;
		AdMobManager.Instance.Request(OnAdFailed, OnAdClosed, null, null);
		while (!adSync) {
			yield return null;
			if (Input.GetKeyDown(KeyCode.Escape)) {
				AdMobManager.Instance.AdInterstitialHide();
				adSync = true;
			}
		}
	}
	
	/// <summary>
	/// Before the last play this shows the intermediate result; after it, it waits for the ad,
	/// updates the ranking when logged in and shows the final result. Example: numberOfPlayTimes 1
	/// after the first play takes the first branch.
	/// </summary>
	IEnumerator DoResult()
	{
		SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(300);
		if (numberOfPlayTimes < BowlingManager.playTimes) {
			SingletonMonoBehaviour<BowlingScorer>.Instance.PerformResult(true);
		}
		else {
			yield return StartCoroutine("DoAd");
			
			if (FB.IsLoggedIn) {
				RankingData.Instance.DoUpdate(FB.UserId, SingletonMonoBehaviour<BowlingScorer>.Instance.displayScore);
			}
			
			SingletonMonoBehaviour<BowlingScorer>.Instance.PerformResult(false);
		}
		yield return null;
	}
	
	IEnumerator DoExtra()
	{
		SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(300);
		// Only perfect bonus
		if (SingletonMonoBehaviour<BowlingScorer>.Instance.isPerfect && !this.alreadyPerfect) {
			SingletonMonoBehaviour<ExtraMissionResult>.Instance.Show(ExtraMissionResult.Type.Perfect, 0);
			while (SingletonMonoBehaviour<ExtraMissionResult>.Instance.Perform()) yield return null;
			SingletonMonoBehaviour<ExtraMissionResult>.Instance.Hide();
			while (SingletonMonoBehaviour<ExtraMissionResult>.Instance.isActive) yield return null;
			yield return null;
		}
		
		if (missionAccomplished) {
			// Counts this clear on top of the stored count, and only the highest threshold reached
			// is reported. Example: a stored 29 gives 30, which completes the 30 achievement.
			int extraClearCount = UserData.Instance.stage.extraClearCount + 1;
			if (extraClearCount >= 60) {
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_EXTRA_CLEAR_60", null);
			} else if (extraClearCount >= 30) {	
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_EXTRA_CLEAR_30", null);
			} else if (extraClearCount >= 1) {	
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_EXTRA_CLEAR_1", null);
			}		
			SingletonMonoBehaviour<ExtraMissionResult>.Instance.Show(ExtraMissionResult.Type.Extra, stageId);
			while (SingletonMonoBehaviour<ExtraMissionResult>.Instance.Perform()) yield return null;
			SingletonMonoBehaviour<ExtraMissionResult>.Instance.Hide();
			while (SingletonMonoBehaviour<ExtraMissionResult>.Instance.isActive) yield return null;
		}
		
		yield return null;
		// Always ends in Result, so DoResult then runs.
		SetSequence(BowlingSequence.Result);
	}
	
	//-- Ad
	private bool adSync = false;
	
	private void OnAdClosed()
	{
		this.adSync = true;
	}
	
	private void OnAdFailed(string message)
	{
		this.adSync = true;
	}
	
	//--
	IEnumerator DoRelogin(LoginResult result)
	{
		// Logs in again with UserData's platformId and uuId; on status 0 the new apiKey replaces
		// the old one, and the caller's next attempt reads it from UserData.
		GameServer.Connection connection = NetworkHelper.PostLogin.Connect(UserData.Instance.platformId, UserData.Instance.uuId);
		
		// wait
		while(!connection.isDone) yield return null;
		
		// check connectection
		if(connection.isValidResponse)
		{
			// get response
			NetworkHelper.PostLogin response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLogin>(connection);
			// if login is OK
			if(response.Status == 0) 
			{
				UserData.Instance.apiKey = response.ApiKey;
				result.success = true;
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Carries the re-login outcome back to the caller; success stays false on an invalid response
	/// or non-zero status.
	/// </summary>
	private class LoginResult
	{
		public bool success = false; 
	}
	
	//-- present action
	public void Present(RankingData.RankingDataDetail detail)
	{
		// Starts DoPresent for one ranking entry; communication shows when it is running.
		StartCoroutine("DoPresent", detail);
	}
	
	private IEnumerator DoPresent(RankingData.RankingDataDetail detail)
	{
		this.communication = true;
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
		
		bool success = false;
		
		// The request takes a list; here it holds a single entry with the ranking entry's
		// facebookId.
		NetworkHelper.PutGiveEnergy.PostList[] presentList = new NetworkHelper.PutGiveEnergy.PostList[1];
		presentList[0] = new NetworkHelper.PutGiveEnergy.PostList();
		presentList[0].friend_id = detail.facebookId;
		
		int retryCount = 3;
		
		while(retryCount-- > 0) {
			GameServer.Connection connection = NetworkHelper.PutGiveEnergy.Connect(UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId, UserData.Instance.facebookNickname, presentList);
			
			// wait
			while(!connection.isDone) yield return null;
			
			// check connectection
			if(connection.isValidResponse)
			{
				// get response
				NetworkHelper.PutGiveEnergy response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutGiveEnergy>(connection);
				if(response.Status == 0) 
				{
					// The ranking manager is told of the present only when logged in.
					if(FB.IsLoggedIn) {
						SingletonMonoBehaviour<RankingManager>.Instance.OnFinishedPresent(detail.facebookId);
					}
					success = true;
					break;
				}
				else
				if(response.Status == 9800)
				{
					LoginResult result = new LoginResult();
					yield return StartCoroutine("DoRelogin", result);
					if(!result.success) {
						SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
						SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
						while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
						SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
						while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
						SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
					} else {
						UserData.Instance.getLoginBonusFlag = true;
						retryCount = Mathf.Max(retryCount, 1);
					}
				}
				else
				if(response.Status == 9500)
				{
					SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("アプリがバージョンアップ\nされているのにゃ\nタイトルに戻るにゃ", false);
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
					
					Application.LoadLevel("Login");
					yield break;
				}
				else
				if(response.Status == 9900)
				{
					SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("メンテナンス中にゃ", false);
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
					SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
					while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
					
					Application.LoadLevel("Maintenance");
					yield break;
				}
				else
				if(response.Status != 9999)
				{
					break;
				}
			}
		}
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

		// Both outcomes show the same dialog component under a veil; the success message passes
		// true as the second argument instead of false.
		if (!success) {
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(500);
			SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ", false);
			while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
			SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
			while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
		} else {
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(500);
			SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Show("行動力を1つ\nプレゼントしたにゃ！", true);
			while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Perform()) yield return null;
			SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.Hide();
			while (SingletonMonoBehaviour<CommunicationErrorDialog>.Instance.isActive) yield return null;
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
		}
		// Cleared after the dialog closes; a 9500 or 9900 status leaves the scene before reaching
		// this.
		this.communication = false;
	}
}

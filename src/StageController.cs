/*
 * Builds and drives one scrollable area of the stage map. Initialize must run first to cache the
 * Area panel and scroll view and create the lists. CreateStages then spawns one
 * StageDetailController per stage under a fresh Contents object and adds the story line for normal
 * areas. It also derives the scroll limits from the first and last stage heights and attaches the
 * player icon, and UpdateStages destroys that Contents tree and rebuilds it. Unlock sequences are
 * callback chains in which each tween's onFinished fires a stored Action that starts the next
 * step, with unlockIndex_ and onCompleteUnlockNormal shared across the chain.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stage controller.
/// </summary>
public class StageController : MonoBehaviour {

    /// <summary>
    /// Gets a value indicating whether this instance is event bannser top.
    /// </summary>
    /// <value><c>true</c> if this instance is event bannser top; otherwise, <c>false</c>.</value>
    public bool IsEventBannserTop{ get; private set; }

    #region 
    public GameObject UserIconPrefab;

	public GameObject StageDetailPrefab;

    public GameObject StoryLinePrefab;
    #endregion

    #region
    public UIDragScrollView ScrollView;
    #endregion

    #region
	/// <summary>
	/// Rebuilt in each CreateStageDetail with only the friend icons whose stage reported them
	/// displayable; SetActiveFriendIcon and SetUserIcon walk it.
	/// </summary>
	List<FriendIconController> friendIconControllerList_;
    /// <summary>
    /// Most recently spawned player icon; MoveUserIcon reparents and tweens it.
    /// </summary>
    GameObject userIcon_;
    GameObject userIconPosition_;
	#endregion

	/// <summary>
	/// Root for the stage objects and the story line of the current area; destroying it in
	/// UpdateStages removes them together.
	/// </summary>
	GameObject contents_;
    
	public GameObject Camera;

	public GameObject Area;

	public GameObject moveTopObject;
	UIPanel areaPanel_;
	UIScrollView areaScrollView_;
	List<GameObject> userIconPosList_;
	List<StageDetailController> stageDetailList_;
    TweenOrthoSize tweenOrthoSize_;
    TweenPosition tweenPositionUserIcon_;
    TweenPosition tweenPositionArea_;

	/// <summary>
	/// Scroll bounds set in SetScrollLimit; the top limit is stored negated, e.g. -1175 for a
	/// 10-stage area, while the bottom limit is 0 when the first stage sits at its usual y of -215.
	/// </summary>
	float moveTopLimit_;
	float moveBottomLimit_;
	/// <summary>
	/// 1-based stage index, as taken by GetStageDetail, shared by every step of the running unlock
	/// chain.
	/// </summary>
	int unlockIndex_ ;

    #region
    /// <summary>
    /// Continuations fired by the tween finish handlers; each start method overwrites its own slot,
    /// so only the latest caller is notified.
    /// </summary>
    public Action onCompleteZoom;
    public Action onCompleteMoveUserIcon;
    public Action onCompleteMoveStage;
    public Action onCompleteUnlockNormal;
	#endregion

	StoryLineContents storyLineContents_;

	UIAtlas userIconAtlas_;


	UserIconController userIconController_;

	void Awake() {
	}
	
	void Start () {
	}

	void Update () {
		// Until Initialize has run there is no panel, so the flag is left unchanged.
		if ( areaPanel_ == null) {
			return;
		}
		// With a 10-stage area moveTopLimit_ is -1175, so the flag turns false once the clip
		// offset reaches 875, i.e. within 300 units of the top.
		if ( areaPanel_.clipOffset.y >= Math.Abs( moveTopLimit_) - 300.0f ) {
			IsEventBannserTop = false;		
		}
		else {
			IsEventBannserTop = true;
		}
	}


	public void Initialize() {
		// Must run before CreateStages or UpdateStages, which use these components and lists.
		areaPanel_ = Area.GetComponent<UIPanel>();
		areaScrollView_ = Area.GetComponent<UIScrollView>();
		userIconPosList_ = new List<GameObject>();
		stageDetailList_ = new List<StageDetailController>();
		// Points the drag forwarder at the UIScrollView on this object's grandparent, so drags
		// here scroll that view.
		ScrollView.scrollView = transform.parent.parent.GetComponent<UIScrollView>();
	}

	/// <summary>
	/// Creates the stages.
	/// </summary>
	/// <param name="areaindex">Areaindex.</param>
	/// <param name="stagecount">Stagecount.</param>
	/// <param name="areatype">Areatype.</param>
	/// <param name="onComplete">On complete.</param>
	public void CreateStages( int areaindex, int stagecount, GameData.AreaType areatype, Action onComplete = null ) {
		//ステージ詳細生成
		CreateStageDetail( areaindex, stagecount, areatype );
		//ストーリーライン
		if( areatype == GameData.AreaType.normal ) {
			// The story line is placed relative to the first stage, so it has to follow
			// CreateStageDetail.
			SetStoryLine();
		}
		//スクロールリミット設定
		SetScrollLimit( areaindex, areatype );
		//終了処理
		if ( stageDetailList_.Count == stagecount ) {
			// onComplete runs only when the list holds exactly the requested number of stages, and
			// it runs before the player icon atlas is applied.
			if ( onComplete != null ) {
				onComplete();
			}
		}	
		//ユーザーアイコンSET
		SetUserIcon( userIconAtlas_ );
	}

	/// <summary>
	/// Updates the stages.
	/// </summary>
	/// <param name="areaindex">Areaindex.</param>
	/// <param name="stagecount">Stagecount.</param>
	/// <param name="areatype">Areatype.</param>
	/// <param name="onComplete">On complete.</param>
	public void UpdateStages( int areaindex, int stagecount, GameData.AreaType areatype, Action onComplete = null ) {
		//現在のコンテンツを破棄
		Destroy( contents_ );
		//リストの削除
		stageDetailList_.Clear();
		// Cleared rather than replaced because CreateStageDetail appends to these lists and then
		// reads them by index.
		userIconPosList_.Clear();
		//ストーリーライン
		if ( storyLineContents_ != null ) {
			// Destroy takes effect at the end of the frame, so the story line, a child of
			// contents_, is also hidden at once.
			storyLineContents_.OnActive( false );
		}
		//ステージ詳細生成
		CreateStages( areaindex, stagecount, areatype, onComplete );
	}

	/// <summary>
	/// Creates the stage detail.
	/// </summary>
	/// <param name="areaindex">Areaindex.</param>
	/// <param name="stagecount">Stagecount.</param>
	/// <param name="areatype">Areatype.</param>
	void CreateStageDetail( int areaindex, int stagecount, GameData.AreaType areatype ) {
		// A new root with zero offset and unit scale, so stage local positions map straight into
		// this object's space.
		contents_ = new GameObject();
		contents_.name = "Contents";
		contents_.transform.parent = transform;
		contents_.transform.localPosition = Vector3.zero;
		contents_.transform.localScale = new Vector3 ( 1.0f, 1.0f, 1.0f );

		friendIconControllerList_ = new List<FriendIconController>();

		for ( int i = 0; i < stagecount; i++ ) {

			GameObject stage_object = Instantiate( StageDetailPrefab ) as GameObject;
			stage_object.transform.parent = contents_.transform;
			stage_object.transform.localPosition = Vector3.zero;
			stage_object.transform.localScale = new Vector3 ( 1.0f, 1.0f, 1.0f );
			stageDetailList_.Add( stage_object.GetComponent<StageDetailController>() );
			// Initialize gets the 0-based index and places the stage by it, so stage i lands in
			// its fixed zigzag slot.
			stageDetailList_[i].Initialize( areaindex, i, areatype );
			// userIconPosList_[i] is the anchor of stage i; MoveUserIcon indexes it by level
			// offset within the area.
			userIconPosList_.Add( stageDetailList_[i].UserIconPosition );

			//ユーザーアイコン
			CreateUserIcon( stageDetailList_[i], areaindex, i, areatype );
			//友だちアイコン
			if( stageDetailList_[i].friendIconDesplayFlag ) {
				friendIconControllerList_.Add( stageDetailList_[i].friendIconController );
			}
		}
	}

	/// <summary>
	/// Sets the story line.
	/// </summary>
	void SetStoryLine() {
		GameObject storyLine_object = Instantiate( StoryLinePrefab ) as GameObject;
		storyLine_object.transform.parent = contents_.transform;
		storyLine_object.transform.localScale = new Vector3 ( 1.0f, 1.0f, 1.0f );
		// Placed 200 units right of the first stage: with stage 1 at (0, -215) the story line sits
		// at (200, -215).
		storyLine_object.transform.localPosition = new Vector3(
			stageDetailList_[0].gameObject.transform.localPosition.x + 200.0f,
			stageDetailList_[0].gameObject.transform.localPosition.y,
			stageDetailList_[0].gameObject.transform.localPosition.z
		 );
		//また生成したときの対処
		storyLineContents_ = storyLine_object.GetComponent<StoryLineContents>();
		// Visibility and sprite are chosen there from the user's current and unlocked area.
		storyLineContents_.Inisitalize();
	}

	/// <summary>
	/// Sets the scroll limit.
	/// </summary>
	/// <param name="areaindex">Areaindex.</param>
	void SetScrollLimit( int areaindex, GameData.AreaType areatype ) {
		//エリアの配置しきい値(下限)
		moveBottomLimit_ = ( stageDetailList_[0].gameObject.transform.localPosition.y + 215.0f ) * -1.0f;
			//ステージボタンの一番上の位置から上限を計算
		switch( areatype ) {
		// The last stage index comes from the master data count for the 1-based areaindex.
		// Example: for 10 stages the last is at y 1405, so moveTopLimit_ = -(1405 - 230) = -1175.
		// The first stage at -215 gives a bottom limit of 0, and after the switch the top marker
		// moves to y = 500 + 1175 = 1675.
		case GameData.AreaType.normal:
			//通常エリア
			moveTopLimit_ = ( stageDetailList_[ MasterData.area.stages[areaindex - 1].count - 1 ].gameObject.transform.localPosition.y - 230.0f ) * -1.0f;
			break;
		// Same rule, reading the stage count from the special area master data.
		case GameData.AreaType.special:
			//スペシャルエリア
			moveTopLimit_ = ( stageDetailList_[ MasterData.specialarea.stages[areaindex - 1].count - 1 ].gameObject.transform.localPosition.y - 230.0f ) * -1.0f;
			break;
		}

		//一番上に来る透明オブジェクトの位置を移動
		moveTopObject.transform.localPosition = new Vector3 ( 0.0f, 500.0f + moveTopLimit_ * -1.0f, 0.0f );
	}

	/// <summary>
	/// Sets the active friend icon.
	/// </summary>
	/// <param name="flg">flg.</param>
	public void SetActiveFriendIcon( bool flg ) {
		// Touches only the icons collected in CreateStageDetail; stages whose friend icon was not
		// displayable are left alone.
		foreach( FriendIconController controller in friendIconControllerList_ ) {
			controller.gameObject.SetActive( flg );
		}
	}

	/// <summary>
	/// Creates the user icon.
	/// </summary>
	/// <param name="ctl">Ctl.</param>
	/// <param name="areaindex">Areaindex.</param>
	/// <param name="stageindex">Stageindex.</param>
	/// <param name="areatype">Areatype.</param>
	public void CreateUserIcon( StageDetailController ctl, int areaindex, int stageindex, GameData.AreaType areatype ) {
		// For an area type outside the switch both values stay 0, compare equal, and an icon is
		// created.
		int startLevel = 0;
		int unlockedLevel = 0;
		switch( areatype ) {
		case GameData.AreaType.normal:
			//通常エリア
			startLevel = MasterData.area.stages[areaindex - 1].startLevel + stageindex;
			unlockedLevel = UserData.Instance.confirmedUnlockStageLevel;
			break;
		case GameData.AreaType.special:
			//スペシャルエリア
			startLevel = MasterData.specialarea.stages[areaindex - 1].startLevel + stageindex;
			unlockedLevel = UserData.Instance.unlockedSpecialLevel;
			break;
		}
		if ( unlockedLevel == startLevel ) {	//現在のステージ
			//重複確認
			if ( ctl.UserIconFlg ) {
				return;
			}
			userIconPosition_ = ctl.GetUserIconPosition();
			//ユーザーアイコンフラグtrue
			ctl.UserIconFlg = true;
			//ユーザーアイコン生成
			userIcon_ =  Instantiate( UserIconPrefab ) as GameObject;
			userIconController_ = userIcon_.GetComponent<UserIconController>();
			userIcon_.name = "UserIcon";
			// Parented to the stage's icon anchor at zero offset, so the icon moves with that
			// stage.
			userIcon_.transform.parent = userIconPosition_.transform;
			userIcon_.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			userIcon_.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Sets the user icon.
	/// </summary>
	public void SetUserIcon( UIAtlas atlas = null) {
		// A null argument keeps the previously stored atlas; CreateStages passes the stored one
		// back after a rebuild.
		if ( atlas != null ) {
			userIconAtlas_ = atlas;
		}
		if (userIconController_ != null) {
			userIconController_.SetUserIcon( atlas );
		}
		// Null before the first build, since the list is created in CreateStageDetail.
		if (friendIconControllerList_ != null) {
			foreach ( var icon in  friendIconControllerList_ ) {
				icon.SetUserIcon( atlas );
			}
		}
	}
	
	/// <summary>
	/// Stages the reposition.
	/// </summary>
	/// <param name="pos_y">位置情報(TouchDevice.yyy).</param>
	public void StageReposition( float pos_y ) {
		//境界線越えの修正
		if ( pos_y < moveBottomLimit_ ) {
			// Clamps into [moveBottomLimit_, -moveTopLimit_]. For the 10-stage example that is [0,
			// 1175], so 1300 becomes 1175 and -40 becomes 0.
			pos_y = moveBottomLimit_;
		}
		if ( pos_y > moveTopLimit_ * -1.0f ) {
			pos_y = moveTopLimit_ * -1.0f;
		}
		//位置情報の同期
		areaPanel_.clipOffset = new Vector2( areaPanel_.clipOffset.x, pos_y );
		// Clip offset and panel position shift by opposite amounts, which is how an NGUI panel
		// scrolls content under a fixed clip window; pos_y 400 gives offset 400 and area y -400.
		Area.transform.localPosition = new Vector3( Area.transform.localPosition.x, pos_y * -1.0f, Area.transform.localPosition.z );
		//位置更新処理
		areaScrollView_.UpdatePosition();
	}

	/// <summary>
	/// Stages the reposition tween.
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	/// <param name="onComplete">On complete.</param>
	/// <param name="pos_x">Position x.</param>
	/// <param name="pos_y">Position.</param>
	public void StageRepositionTween( bool flg, Action onComplete = null, float pos_x = 0.0f, float pos_y = 0.0f ) {
		//コールバック処理
		onCompleteMoveStage = null;
		onCompleteMoveStage = onComplete;
		Vector3 move;
		// true tweens the area to the negated given point, so passing a stage's local position
		// brings that stage to the panel origin. false brings the view back inside the scroll
		// limits.
		if ( flg ) {
			//文解除ビヨンビヨン演出用オフセット値計算、境界線越えの補正
            areaPanel_.clipOffset = new Vector2( areaPanel_.clipOffset.x, pos_y );
			move = new Vector3 ( pos_x *-1.0f, pos_y * -1.0f, Area.transform.localPosition.z );
		}
		else {
            //位置情報の読込
            pos_y = Area.transform.localPosition.y;
            //境界線越えの補正
            if ( pos_y > moveBottomLimit_ ) {
                // The area y is clamped into [moveTopLimit_, moveBottomLimit_], e.g. [-1175, 0]: y
                // 80 returns to 0 and -1300 to -1175.
                pos_y = moveBottomLimit_;
            }
            if ( pos_y < moveTopLimit_ ) {
                pos_y = moveTopLimit_;
            }
			// The clip offset jumps to its final value at once; only the area transform is
			// tweened.
			areaPanel_.clipOffset = new Vector2( areaPanel_.clipOffset.x, pos_y * -1.0f );
			//文解除ビヨンビヨン終了時位置情報移動
			move = new Vector3 ( pos_x, pos_y, Area.transform.localPosition.z );
			//移動処理
		}
		// Half-second tween; EventDelegate.Set replaces earlier finish handlers, so a restarted
		// tween reports once, through MoveAreaFinish.
		tweenPositionArea_ = TweenPosition.Begin( Area, 0.5f, move );
		EventDelegate.Set ( tweenPositionArea_.onFinished, MoveAreaFinish );		
		//位置更新処理
		areaScrollView_.UpdatePosition();
	}
	/// <summary>
	/// Moves the area finish.
	/// </summary>
	public void MoveAreaFinish() {
		// Fires the continuation stored by StageRepositionTween; the unlock chains advance through
		// here.
		if ( onCompleteMoveStage != null ) {
			onCompleteMoveStage();
		}
	}
	/// <summary>
	/// Unlocks the zoom.
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	/// <param name="orthosize">Orthosize.</param>
	/// <param name="onComplete">On complete.</param>
	public void UnlockZoom( bool flg, float orthosize, Action onComplete = null ) {
		onCompleteZoom = null;
		onCompleteZoom = onComplete;
		// The camera's orthographic size tweens over 0.5 s; the unlock chains zoom to 0.5 and back
		// to 1.0.
		tweenOrthoSize_ = TweenOrthoSize.Begin( Camera, 0.5f, orthosize );
		EventDelegate.Set ( tweenOrthoSize_.onFinished, UnlockZoomFinish );
	}

	/// <summary>
	/// Unlocks the zoom finish.
	/// </summary>
	public void UnlockZoomFinish() {
		if ( onCompleteZoom != null ) {
			onCompleteZoom();
		}
	}
	
	/// <summary>
	/// Moves the user icon.
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void MoveUserIcon( Action onComplete = null ) {
		onCompleteMoveUserIcon = onComplete;
		int currentarea = 0;
		// Finds the first normal area whose end level is at or above the unlocked level; if none
		// matches, area 0 is used.
		for (int i = 0; i < MasterData.area.stages.Length; i++ ) {	//area情報用
			if ( UserData.Instance.unlockedLevel <= MasterData.area.stages[i].endLevel ) {
				currentarea = i;
				break;											//ループ抜ける
			}
		}
		// Example: an area starting at level 11 with unlocked level 13 gives posindex 2. A value
		// above the area's stage count falls back to 0.
		int posindex = UserData.Instance.unlockedLevel - MasterData.area.stages[currentarea].startLevel;
		posindex = posindex <= MasterData.area.stages[currentarea].count ? posindex : 0;
		GameObject move = userIconPosList_[posindex];
		// Reparenting keeps the world position, so the local position now holds the offset from
		// the new anchor, and tweening it to zero slides the icon there.
		userIcon_.transform.parent = move.transform;
		// posindex 0 means the icon entered an area's first stage: the last stage's flag is
		// cleared and no tween starts, so this branch fires no callback. Otherwise the previous
		// stage's flag is cleared.
		if ( posindex == 0 ) {
			//アイコンを破棄
			stageDetailList_[MasterData.area.stages[currentarea].count -1].UserIconFlg = false;
		}
		else {
			//アイコンを破棄
			stageDetailList_[posindex - 1].UserIconFlg = false;
			//ユーザーアイコン移動
			Vector3 pos = new Vector3 ( 0.0f, 0.0f, userIcon_.transform.localPosition.z );
			// One-second slide; when it finishes, MoveUserIconFinish calls the stored callback.
			tweenPositionUserIcon_ = TweenPosition.Begin( userIcon_, 1.0f, pos );
			EventDelegate.Set ( tweenPositionUserIcon_.onFinished, MoveUserIconFinish );	
		}
	}

	/// <summary>
	/// Moves the user icon finish.
	/// </summary>
	public void MoveUserIconFinish() {
		if ( onCompleteMoveUserIcon != null ) {
			onCompleteMoveUserIcon();
		}
	}

	/// <summary>
	/// Gets the stage detail.
	/// </summary>
	/// <returns>The stage detail.</returns>
	/// <param name="stageindex">Stageindex.</param>
	public StageDetailController GetStageDetail( int stageindex ) {
		//仮対処
		stageindex = stageindex > stageDetailList_.Count ? 1 : stageindex;
		// Indexes are 1-based, and one past the count maps to stage 1: 6 in a 5-stage list returns
		// the first stage.
		return stageDetailList_[stageindex - 1];
	}

	/// <summary>
	/// Gets the stage position.
	/// </summary>
	/// <returns>The stage position.</returns>
	/// <param name="stageindex">Stageindex.</param>
	public Vector3 GetStagePosition( int stageindex ) {
		//仮対処
		if ( stageindex < 1 ) {
			// Clamped into 1..Count: 0 becomes 1 and 7 in a 5-stage list becomes 5. The returned
			// Vector3 is a copy of the stage's local position.
			stageindex = 1;
		}
		if ( stageindex >= stageDetailList_.Count ) {
			stageindex = stageDetailList_.Count;
		}
		return new Vector3 ( 
			stageDetailList_[stageindex - 1].gameObject.transform.localPosition.x,
			stageDetailList_[stageindex - 1].gameObject.transform.localPosition.y,
			stageDetailList_[stageindex - 1].gameObject.transform.localPosition.z
		);
	}
	/// <param name="stageindex">Stageindex.</param>
	/// <param name="onComplete">On complete.</param>
	/// <summary>
	/// 解除演出
	/// </summary>
	public void UnlockNormalStage( int stageindex, Action onComplete ){
		// Chain: zoom in and centre on the stage, play its unlock effect, then zoom out and return
		// the view. After that the player icon moves, the stage is refreshed and onComplete is
		// called.
		onCompleteUnlockNormal = onComplete;
		unlockIndex_ = stageindex;
		var stagePos = GetStagePosition( unlockIndex_ );
		//仮対処
		GetStageDetail( unlockIndex_ ).UnlockNormalBoardActive( false );
		// The zoom has no callback; the area tween, also 0.5 s, drives the next step.
		UnlockZoom( true, 0.5f, null	);
		StageRepositionTween( true, OnCompleteNormalStageMoveStart, stagePos.x, stagePos.y  );
	}

	void OnCompleteNormalStageMoveStart( ) {
		// Runs once the area is centred on the unlocking stage.
		GetStageDetail( unlockIndex_ ).PlayUnlockEffect( OnCompleteNormalUnlockEffect );
	}

	void OnCompleteNormalUnlockEffect( ) {
		UnlockZoom( false, 1.0f, null );
		// x 0 brings the area back horizontally while y is clamped to the scroll limits.
		StageRepositionTween( false, OnCompleteNormalStageMoveEnd,  0.0f, 0.0f );
	}

	void OnCompleteNormalStageMoveEnd() {
		MoveUserIcon( OnCompleteNormalMoveUserIcon );
	}

	void OnCompleteNormalMoveUserIcon() {
		var ctl = GetStageDetail( unlockIndex_ );
		// The stage is refreshed from the confirmed unlock level before the caller is notified.
		ctl.UpdateStage();
		if ( onCompleteUnlockNormal != null ) {
			onCompleteUnlockNormal();
		}
	}

	/// <summary>
	/// バリケード演出
	/// </summary>
	public void UnlockBarricade( int stageindex, Action onComplete ){
		// Same chain without the player icon move. It shares the index and callback fields with
		// the normal chain, so a second call before the chain ends replaces them.
		onCompleteUnlockNormal = onComplete;
		unlockIndex_ = stageindex;
		var stagePos = GetStagePosition( unlockIndex_ );
		//仮対処
		GetStageDetail( unlockIndex_ ).UnlockNormalBoardActive( false );
		UnlockZoom( true, 0.5f, null	);
		StageRepositionTween( true, OnCompleteBarricadeMoveStart, stagePos.x, stagePos.y  );
	}

	void OnCompleteBarricadeMoveStart( ) {
		GetStageDetail( unlockIndex_ ).PlayUnlockEffect( OnCompleteBarricadeUnlockEffect );
	}

	void OnCompleteBarricadeUnlockEffect( ) {
		UnlockZoom( false, 1.0f, null );
		StageRepositionTween( false, OnCompleteUnlockBarricade,  0.0f, 0.0f );
	}

	void OnCompleteUnlockBarricade() {
		var ctl = GetStageDetail( unlockIndex_ );
		ctl.UpdateStage();
		if ( onCompleteUnlockNormal != null ) {
			onCompleteUnlockNormal();
		}
	}
}

/*
 * Shows a paged list of stage records for the player or a friend. ScoreRecordDialogSettings fills
 * playerRecordData, Initialize works out the page counts and starts the open animation. Once
 * scaled up, WindowPopUpEnd requests the report card. Update builds one page of rows only after
 * both the animation and a successful request have finished and a further 0.1 s has passed. Paging
 * treats the normal pages followed by the special pages as one sequence and rebinds the existing
 * rows through ReSettingRecord. Closing runs OnComplete, hides the banner if one was shown, and
 * destroys the dialog.
 */
using UnityEngine;
using System;

//記録ダイアログ
public class ScoreRecordDialog : MonoBehaviour {

    //SE
	[SerializeField]
    AudioClip SEKettei;
    [SerializeField]
    AudioClip SEClose;

    //エリア数数を切り替える
    [SerializeField]
    private GameObject mEriaRecordObject;
    //数を切り替えるオブジェクトの親
    [SerializeField]
    private GameObject mPageObject;
    //スクロールビュー
    [SerializeField]
    private UIScrollView mScrollView;

    //プレイヤー記録
    [SerializeField]
    private PlayerRecord mPlayerRecord;

    //ダイアログ
    public HomeMenuDialogBase dialogBase;

    //照準重なりへの対応
    public float zPosition = 0;

    //CloseOk
    private Action OnComplete = null;
    //×ボタン押下時のメソッドが格納
    private Action closeClick_ = null;

    //通常エリア数
    private int mEriaNo = 0;
    //通常エリアページ数
    private int mEriaMax = 0;
    //スペシャルエリアページ数
    private int mSpecialEriaMax = 0;

    //動作最初のWait
    private float mViewWait = 0.0f;

    //動作終了フラグ
    private bool isScaleUpEnd = false;

    //スペシャルエリア数
    private bool isSpecialEria = false;
        
    //表示してからネットワーク通信が成功したか
    private bool isConnectEnd = false;

    //バナー表示するか
    private bool isBanner = false;


    //プレイヤー記録データ
    public PlayerRecordData playerRecordData;

    // 宣伝機能トラッキング機能を有効にするフラグ
    private bool OnAppPass_ = false;

    //Start
    void Start() {
        OnAppPass_ = false;
    }

	//Update
	void Update() {
        // Polled every frame, but rows are built only once, when the flags allow it.
        CreateStageRecordObject();
	}

    //ScoreRecordDialogの設定
    public void ScoreRecordDialogSettings(bool isSp, bool isFriend, bool banner, string friendId = null, Action onComplete = null) {
        //バナー表示するか
        isBanner = banner;

        // 閉じるボタンのコライダーの初期設定
        this.gameObject.GetComponent<BoxCollider>().enabled = true;
        //ダイアログが閉まるの時にダイアログマネージャのメソッドを呼び出してもらう用
        this.OnComplete = onComplete;

        // The hooks are set before ShowStart is called from Initialize.
        dialogBase.OnCompleteScaleUp = this.WindowPopUpEnd;
        dialogBase.OnCompleteScaleDown = this.WindowClose;

        // The dialog starts at zero scale so it stays hidden until ShowStart animates it.
        dialogBase.gameObject.transform.localScale = Vector3.zero;


        //パラメータの設定
        SettingStageRecordData(isFriend, friendId, isSp);
    }

    //スコアの設定
    private void SettingStageRecordData(bool isFriend, string friendId, bool isSp) {
        // A fresh record object for each setup; the helpers below fill it in.
        playerRecordData = new PlayerRecordData();

        //スペシャルエリアか
        isSpecialEria = isSp;

        // Both branches end in Initialize, so the dialog opens as the last step of the settings
        // call.
        if (isFriend){
            //フレンド
            SetPlayerRecordData_Friend(friendId);
        }else{
            //自身
            SetPlayerRecordData_Mine();
        }
    }

    private void SetPlayerRecordData_Mine() {
        playerRecordData.isPlayerMine = true;

        // The player's own unlock levels come straight from UserData.
        playerRecordData.confirmedUnlockStageLevel = UserData.Instance.confirmedUnlockStageLevel;
        playerRecordData.unlockedSpecialLevel = UserData.Instance.unlockedSpecialLevel;

        playerRecordData.mPlayerFaceBookId = UserData.Instance.userId;
        playerRecordData.mPlayerFaceBookName = "あなた";
        playerRecordData.mPlayerFaceBookMyPicter = UserData.Instance.facebookMyPicture;

        // Passed by ref so the controller fills it; the empty string marks the player's own
        // record.
        this.GetComponent<GetReportCardController>().SetGetReportCardParam(ref playerRecordData, string.Empty);

        this.Initialize();
    }

    private void SetPlayerRecordData_Friend(string friendId) {
        //フレンドを検索する
        var friend = UserData.Instance.friendData.GetFriendDataDetail(friendId);

        playerRecordData.isPlayerMine = false;

        // Convert.ToUInt64 parses the friend's id string and throws a FormatException if it is not
        // numeric.
        playerRecordData.mPlayerFaceBookId = Convert.ToUInt64(friend.facebookFriendId); 
        playerRecordData.mPlayerFaceBookName = friend.facebookFriendName;
        playerRecordData.mPlayerFaceBookMyPicter = friend.facebookFriendThumbnailURL;

        playerRecordData.confirmedUnlockStageLevel = (int)friend.StagePosition;
        // Friends always get special level 1, and their stage level comes from StagePosition.
        playerRecordData.unlockedSpecialLevel = 1;

        // The friend's id is passed so the controller requests that friend's report card.
        this.GetComponent<GetReportCardController>().SetGetReportCardParam(ref playerRecordData, friendId);

        this.Initialize();
    }

    //項目の初期化項目
    private void Initialize() {
        //ページ数の計算
        //通常エリア
        int maxPage = MasterData.area.Count / GameData.Instance.RecordPageMaxNum + 1;
        // Rounds the page count up. With 25 areas and 10 per page, 25/10+1 = 3 and 25%10 = 5, so
        // there are 3 pages. With 20 areas the count is 3 and then drops to 2. With 0 areas it is
        // 0.
        if ((MasterData.area.Count % GameData.Instance.RecordPageMaxNum) == 0) {
            maxPage--;
        }
        //スペシャルエリア
        int maxSPPage = MasterData.specialarea.Count / GameData.Instance.RecordPageMaxNum + 1;
        // The special pages are counted the same way, from the special area list.
        if ((MasterData.specialarea.Count % GameData.Instance.RecordPageMaxNum) == 0) {
            maxSPPage--;
        }

        // The first page number is 1.
        this.mEriaNo = 1;
        this.mEriaMax = maxPage;
        this.mSpecialEriaMax = maxSPPage;

        SetShowDialogStart();
    }

    private void SetShowDialogStart() {
        // Escape is locked here; the request's handlers unlock it again.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        dialogBase.ShowStart();
    }

    //次のエリアを押された時
    public void OnClick_NextEria() {
        TinyAudio.PlaySE(SEKettei);
        // The current mode decides which page bounds apply.
        if (isSpecialEria) {
            ClickUpdate_NextEria_Spcial();
        }else {
            ClickUpdate_NextEria_Nomal();
        }
    }

    //前のエリアを押された時
    public void OnClick_PrevEria() {
        TinyAudio.PlaySE(SEKettei);
        if (isSpecialEria) {
            ClickUpdate_PrevEria_Spcial();
        } else {
            ClickUpdate_PrevEria_Nomal();
        }
    }

    //通常エリア次へ押下
    private void ClickUpdate_NextEria_Nomal() {
        //Maxか
        if(mEriaNo >= mEriaMax) {
            //スペシャルエリアに
            isSpecialEria = true;
            // From the last normal page, Next moves to the first special page. For example, with
            // mEriaMax 3, normal page 3 leads to special page 1.
            mEriaNo = 1;
            ReSettingRecord();
            return;
        }
        mEriaNo++;            
        ReSettingRecord();
    }

    //スペシャルエリア次へ押下
    private void ClickUpdate_NextEria_Spcial() {
        // Next does nothing on the last special page.
        if(mEriaNo >= mSpecialEriaMax) {
            return;
        }
        mEriaNo++;
        ReSettingRecord();
    }

    //通常エリア前へ押下
    private void ClickUpdate_PrevEria_Nomal() {
        // Prev does nothing on the first normal page.
        if (mEriaNo <= 1) {
            return;
        }
        mEriaNo--;
        ReSettingRecord();
    }
    
    //スペシャルエリア前へ押下
    private void ClickUpdate_PrevEria_Spcial() {
        if(mEriaNo <= 1) {
            isSpecialEria = false;
            // From the first special page, Prev goes back to the last normal page.
            mEriaNo = mEriaMax;
            ReSettingRecord();
            return;
        }
        mEriaNo--;
        ReSettingRecord();
    }

    //記録の再設定
    private void ReSettingRecord(){
        //開始番号数
        int stagenNo = (mEriaNo - 1) * GameData.Instance.RecordPageMaxNum + 1;

        //最大ステージ数
        int max = MasterData.area.Count;
        if (isSpecialEria){
            max = MasterData.specialarea.Count;
        }

        //プレイヤー記録の切り替え
        mPlayerRecord.SettingPlayerRecord(mEriaNo, isSpecialEria);

        //ページ切り替え
        //全オブジェクト取得
        StageRecord[] ubjects = mPageObject.GetComponentsInChildren<StageRecord>(true);
        foreach (StageRecord obj in ubjects){
            int currentNo = obj.GetRecordNo();
            // Each row's own position within the page gives its stage number. For example, row 4
            // on page 3 is 21-1+4 = 24.
            int createNo = stagenNo - 1 + currentNo;

            bool isView = true;
            if (createNo > max) {
                // With 25 areas, row 6 on page 3 is 26 > 25, so that row is hidden.
                isView = false;
            }

            obj.SettingRecord(currentNo, createNo, mEriaNo, isSpecialEria, isView);
        }
    }

    //✕で閉じられた時
    public void OnClick_CloseButton() {
        TinyAudio.PlaySE(SEClose);
        // Closes using the dialog base's default close.
        dialogBase.OnClickClose();
    }

    public void OnCloseFromMethod() {
        // Used as the error follow-up and passes false to the base close.
        dialogBase.OnClickClose(false);
    }

    //ダイアログが閉じられた時
    public void WindowClose() {
        if(OnComplete != null) {
            OnComplete();
        }

        // The banner is hidden only when this dialog asked for one to be shown.
        if(isBanner) {
            if (OnAppPass_) {
                //App-Passトラック終了
                SingletonMonoBehaviour<MitanexAdManager>.Instance.HideContent();
            }
            else {
                AdMobManager.Instance.AdHide();
            }
        }

        this.gameObject.collider.enabled = false;

        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void CreateStageRecordObject() {
        // Both the scale-up and a successful request are needed; a failed request leaves
        // isConnectEnd false, so no rows are built.
        if (isScaleUpEnd == false || isConnectEnd == false) {
            return;
        }

        if (mViewWait > 0.0f) {
            // Counts down the 0.1 s set in WindowPopUpEnd over the next frames.
            mViewWait -= Time.deltaTime;
            return;
        }
        // Cleared so the rows are built only once.
        isScaleUpEnd = false;

        //主人公アイコンの製作と表示
        //開始番号数
        int stagenNo = 1;
        //現在ステージ数
        int currentNo = 1;

        // The page-1 stage number for the first row: 1 + 1 - 1 = 1.
        int createNo = stagenNo + currentNo - 1;

        bool isView = true;
        int max = MasterData.area.Count;
        //記録テクスチャー更新
        mPlayerRecord.OnUpdate_UserTexture();

        //ページ内にデータが存在するか
        if (isSpecialEria){
            // In special mode, rows are checked against the special area count.
            max = MasterData.specialarea.Count;
        }

        if (createNo > max){
            isView = false;
        }

        // The template object itself becomes the first row.
        mEriaRecordObject.GetComponent<StageRecord>().SetUserRecordData(ref playerRecordData);
        mEriaRecordObject.GetComponent<StageRecord>().SettingRecord(currentNo , createNo , 1, isSpecialEria , isView);
        mEriaRecordObject.SetActive(true);

        currentNo++;
        createNo++;

        //コライダー
        this.transform.localPosition = new Vector3(0, 0, zPosition);
        // The position and collider are set only at this point, once the rows exist.
        this.gameObject.collider.enabled = true;

        Vector3 localVec = mEriaRecordObject.transform.localPosition;
        //次の生成
        for (int i = 0; i < GameData.Instance.RecordPageMaxNum -1; i++) {
            GameObject utubtuObj = NGUITools.AddChild(mPageObject, mEriaRecordObject);
            localVec.y -= 170f;
            utubtuObj.transform.localPosition = localVec;

            //ページ内にデータが存在するか
            if (createNo > max) {
                // createNo only goes up, so once a row is past max, all the rows after it stay
                // hidden too.
                isView = false;
            }

            utubtuObj.GetComponent<StageRecord>().SetUserRecordData(ref playerRecordData);
            utubtuObj.GetComponent<StageRecord>().SettingRecord(currentNo, (createNo), 1, isSpecialEria , isView);

            currentNo++;
            createNo++;
        }
        // After all rows are added, the scroll view goes back to its start.
        mScrollView.ResetPosition();
    }

    private void WindowPopUpEnd() {
        this.isScaleUpEnd = true;
        // Gives a short pause before the rows are built.
        mViewWait = 0.1f;

        //記録リストの取得
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

        // After the manager's error handling, this dialog closes.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ErrorAfterProcess = this.OnCloseFromMethod;

        // The controller fills playerRecordData, because the same object was passed by ref
        // earlier.
        this.GetComponent<GetReportCardController>().RequestGetReportCard(GetStageRecordList_OnSuccess, GetStageRecordList_OnError, GetStageRecordList_OnMaintenance, GetStageRecordList_GoTitle);
    }

    public void GetStageRecordList_OnSuccess() {
        // Lets Update go on to build the rows.
        this.isConnectEnd = true;

    	//完了後のユーザ記録データを設定する
        mPlayerRecord.SetUserRecordData(ref playerRecordData);
        // Shows the data that was just loaded for the current page.
        mPlayerRecord.SettingPlayerRecord(this.mEriaNo, this.isSpecialEria);

        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;

        //広告表示
        if (isBanner) {
            if (OnAppPass_) {
                //App-Pass表示
                SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowBanner();
            }
            else {
                AdMobManager.Instance.ShowNendBanner();
            }
        }
    }


    /// <summary>
    /// Each failure handler stops the indicator, passes the case to the manager and unlocks escape,
    /// but does not set isConnectEnd.
    /// </summary>
    public void GetStageRecordList_OnError() {
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(true);
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
    }

    public void GetStageRecordList_OnMaintenance() {
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
    }

    public void GetStageRecordList_GoTitle() {
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
    }
}

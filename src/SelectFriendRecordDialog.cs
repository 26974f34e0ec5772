/*
 * Lists friends' records for one stage. SettingsSelectFriendRecordDialog loads the friends for
 * that stage and hides the row template, and Show starts the open animation. Once scaled up and
 * after a further 0.1 s, Update calls Initialize once. Initialize binds the template to the first
 * friend, clones it for the others, shows a banner and, when FB.IsLoggedIn is true, queues every
 * friend's thumbnail into one avatar atlas. When the atlas finishes loading, each row gets its
 * icon. Choosing a friend opens that friend's ScoreRecordDialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//記録ダイアログ
public class SelectFriendRecordDialog : MonoBehaviour {

    //フレンド記録用
    [SerializeField]
    private GameObject mFriendRecordRootObject;
    [SerializeField]
    private GameObject mFriendRecordObject;

    //スクロールビュー
    [SerializeField]
    private UIScrollView mScrollView;

    //ダイアログ
    public HomeMenuDialogBase dialogBase;

    //照準重なりへの対応
    public float zPosition = 0;

    public AvatarAtlasManager avatarAtlasManager;


    //CloseOk
    private Action OnComplete = null;
    //×ボタン押下時のメソッドが格納
    private Action closeClick_ = null;

    //友だち記録データの情報
    List<FriendData.FriendDataDetail> mFriendDataList;

    //動作最初のWait
    private float mViewWait = 0.0f;

    //動作終了フラグ
    private bool isScaleUpEnd = false;

    //スペシャルエリア数
    private bool isSpecialEria = false;

    //ステージid
    private ulong mStageId = 0;

    // 宣伝機能トラッキング機能を有効にするフラグ
    private bool OnAppPass_ = false;

	//Start
	void Start() {
	}

	//Update
	void Update() {
        // Polled every frame, but Initialize runs only once, after the open animation.
        SetScaleUpEnd();
	}

    //フレンド記録リスト用設定
    public void SettingsSelectFriendRecordDialog(ulong stageId, bool isSp) {
        // Stored for Initialize and for LoadFriendStageClearData.
        this.isSpecialEria = isSp;
        this.mStageId = stageId;
        //フレンド一覧を取得する
        this.mFriendDataList = UserData.Instance.friendData.GetStageList(stageId);

        //ベースオブジェクトは非表示
        this.mFriendRecordObject.SetActive(false);
    }

    //項目の初期化項目
    private void Initialize() {
        //フレンド記録一覧
        int count = mFriendDataList.Count;
        // Every row receives the same stage number.
        int stage = (int)mStageId;

        int currentNo = 0;

        // The template itself becomes the first row, so Initialize expects at least one friend in
        // the list.
        mFriendRecordObject.GetComponent<FriendRecordObject>().SettingObject(mFriendDataList[currentNo].facebookFriendId, stage);
        mFriendRecordObject.SetActive(true);

        currentNo++;
        Vector3 localVec = mFriendRecordObject.transform.localPosition;

        //次の生成
        for (int i = currentNo; i < count; i++) {
            // Each further friend gets a clone placed 120 units below the previous row.
            GameObject utubtuObj = NGUITools.AddChild(mFriendRecordRootObject, mFriendRecordObject);
            localVec.y -= 120f;
            utubtuObj.transform.localPosition = localVec;

            utubtuObj.GetComponent<FriendRecordObject>().SettingObject(mFriendDataList[i].facebookFriendId, stage);
        }
        // After all rows are added, the scroll view goes back to its start.
        mScrollView.ResetPosition();

        OnAppPass_ = false;
        if (OnAppPass_) {
            //App-Pass表示
            SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowBanner();
        }
        else {
            AdMobManager.Instance.ShowNendBanner();
        }

        // Without an FB login no avatars are requested, and the rows keep their default icons.
        if (!FB.IsLoggedIn){
            return;
        }

        //アイコン画像用アトラスの読み込みジョブを生成
        avatarAtlasManager.onFinished = OnFinishedAvatarAtlasManager;
        //アトラスのリクエスト
        foreach (var friend in mFriendDataList) {
            //アトラスにリクエストを追加
            avatarAtlasManager.Request(friend.facebookFriendId, friend.facebookFriendThumbnailURL);
        }
        //アトラスのロードジョブを開始
        avatarAtlasManager.Load();
    }

    //アトラスロード完了時
    private void OnFinishedAvatarAtlasManager(UIAtlas atlas) {
        // Checked again, because the login state can change while the atlas loads.
        if (!FB.IsLoggedIn)
        {
            return;
        }

        if (atlas == null)
        {
            return;
        }
        //用意したオブジェクトすべてに値を更新する
        var recordArray = mFriendRecordRootObject.GetComponentsInChildren<FriendRecordObject>();
        foreach (var record in recordArray)
        {
            record.SetFriendIcon(atlas);
        }
    }


    //ダイアログの作成
    public void Show(Action onComplete = null) {
        this.OnComplete = onComplete;

        dialogBase.OnCompleteScaleDown = WindowClose;
        dialogBase.OnCompleteScaleUp = WindowPopUpEnd;

        dialogBase.ShowStart();
    }

    //✕で閉じられた時
    public void OnClick_CloseButton() {
        dialogBase.OnClickClose();
    }

    //ダイアログが閉じられた時
    public void WindowClose()
    {
        // Logs the close to the Unity console.
        Debug.Log("window close");

        if(OnComplete != null) {
            OnComplete();
        }
        //============================
        //広告調整部分
        //============================
        if (OnAppPass_)
        {
            //App-Passトラック終了
            SingletonMonoBehaviour<MitanexAdManager>.Instance.HideContent();
        }
        else
        {
            // Hides the banner that Initialize showed.
            AdMobManager.Instance.AdHide();
        }
        this.gameObject.collider.enabled = false;
        UnityEngine.Object.Destroy(this.gameObject);
    }


    private void WindowPopUpEnd()
    {
        // Starts the 0.1 s wait that SetScaleUpEnd counts down.
        this.isScaleUpEnd = true;
        mViewWait = 0.1f;
    }

    private void SetScaleUpEnd()
    {
        if (isScaleUpEnd == false)
        {
            return;
        }

        if (mViewWait > 0.0f)
        {
            mViewWait -= Time.deltaTime;
            return;
        }
        // Cleared so Initialize runs only once.
        isScaleUpEnd = false;
        Initialize();
    }


    public void LoadFriendStageClearData(string friendId) {
        //一つのフレンド記録データを視聴する場合、スコアの記録は非公開
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowScoreRecordDialog(isSpecialEria, true, false, friendId);
    }
}

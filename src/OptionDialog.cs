using UnityEngine;
using GooglePlayGames;

public class OptionDialog : MonoBehaviour
{
    //効果音
    public AudioClip SEKettei;
    
    //初期表示
    public HomeMenuDialogBase dialogBase;
    public float zPosition;
    
    //コールバック
    private System.Action OnComplete;
    private System.Action OnClose;
    private System.Action OnNextOpen;

    //各ボタンの判定タイプ
    private enum buttonType_ //各ONOFFボタンの種類
    {
        BGM,
        SE,
        Push,
        FB,
    };

    private enum facebookType_ //facebookの判定タイプ
    {
        ON,
        OFF,
    };

    private buttonType_ type_;
    private facebookType_ facebookButtonType_;

    //設定種別 BGM
    public UnityEngine.GameObject BGMOn;//スプライトオン
    public UnityEngine.GameObject BGMOff;//スプライトオフ

    //設定種別 SE
    public UnityEngine.GameObject SEOn;//スプライトオン
    public UnityEngine.GameObject SEOff;//スプライトオフ

    //設定種別 Push
    public UnityEngine.GameObject PushOn;//スプライトオン
    public UnityEngine.GameObject PushOff;//スプライトオフ

    public UnityEngine.GameObject FBOn;//スプライトオン
    public UnityEngine.GameObject FBOff;//スプライトオフ

    public GetUserDataController getUserDataController;//ユーザーデータ取得クラス
    public LoginCheckFacebookContoller loginCheckFacebookContoller;
    public PostReLoginFacebookController postReLoginFacebookController;
    //全体当たり判定
    public UnityEngine.GameObject colliderAll;

    public AvatarAtlasManager avatarAtlasManager;

    private StageController stageControl_;

    private bool isPlaying_;

    private bool isFacebookON_;
    private bool changeUserIdFlag_;

    public UnityEngine.GameObject AchievementButton;
    public UnityEngine.GameObject BankReportButton;
    public UnityEngine.GameObject ActOnSettlementOfFundsButton;
    public UnityEngine.GameObject PurchaseInfoButton;

    void Start()
    {
        Initialize();
    }

    void Update()
    {

    }

    //初期化
    private void Initialize()
    {
        //ダイアログ位置
        transform.localPosition = new Vector3(0f, 0f, zPosition);

        //全体コライダー
        this.gameObject.collider.enabled = true;
        colliderAll.SetActive(false);

        AchievementButton.SetActive(true);
        stageControl_ = GameObject.Find("Area").GetComponentInChildren<StageController>();

        //BGM設定初期化
        if (UserData.Instance.userOption.enableBGM)
        {
            ChangeSpritONOFF(BGMOn, BGMOff);
        }
        else
        {
            ChangeSpritONOFF(BGMOff, BGMOn);
        }

        //SE設定初期化
        if (UserData.Instance.userOption.enableSE)
        {
            ChangeSpritONOFF(SEOn, SEOff);
        }
        else
        {
            ChangeSpritONOFF(SEOff, SEOn);
        }

        //Push設定初期化
        if (UserData.Instance.userOption.enableLocalNotification)
        {
            ChangeSpritONOFF(PushOn, PushOff);
        }
        else
        {
            ChangeSpritONOFF(PushOff, PushOn);
        }

        //Facebook設定初期化
        isFacebookON_ = false;
        if (FB.IsLoggedIn)
        {
            facebookButtonType_ = facebookType_.ON;
            ChangeSpritONOFF(FBOn, FBOff);
        }
        else
        {
            facebookButtonType_ = facebookType_.OFF;
            ChangeSpritONOFF(FBOff, FBOn);
        }
    }
    
    public void Show(System.Action onComplete = null, System.Action onClose = null)
    {
        OnComplete = onComplete;
        OnClose = onClose;
        this.dialogBase.OnCompleteScaleDown = WindowClose;
        this.dialogBase.OnCompleteScaleUp = WindowOpen;
        this.dialogBase.ShowStart();
    }
    
    //ダイアログ開く(再生可能)
    private void WindowOpen()
    {
        this.isPlaying_ = false;
    }
    
    //ダイアログ閉じる(完全終了)
    private void WindowClose()
    {
        if(this.OnComplete != null)
        {
            this.OnComplete();
        }

        if(this.OnClose != null) 
        {
            this.OnClose();
        }

        if (this.OnNextOpen != null) 
        {
            this.OnNextOpen();
        }
        
        SaveData.SaveOption();
        
        //全体コライダー
        this.gameObject.collider.enabled = false;
        Destroy(this.gameObject);
    }
    
//---------------------------
// ON/OFFボタン制御
//---------------------------
    //--BGM
    //ON処理
    public void OnClickBGMON()
    {
        TinyAudio.PlaySE(SEKettei);

        if (UserData.Instance.userOption.enableBGM)
        {
            return;
        }

        UserData.Instance.userOption.enableBGM = true;
        ChangeSpritONOFF(BGMOn, BGMOff);
    }

    //OFF処理
    public void OnClickBGMOFF()
    {
        TinyAudio.PlaySE(SEKettei);

        if (!UserData.Instance.userOption.enableBGM)
        {
            return;
        }

        UserData.Instance.userOption.enableBGM = false;
        ChangeSpritONOFF(BGMOff, BGMOn);
    }

    //--SE
    public void OnClickSEON()
    {
        TinyAudio.PlaySE(SEKettei);

        if (UserData.Instance.userOption.enableSE)
        {
            return;
        }

        UserData.Instance.userOption.enableSE = true;
        ChangeSpritONOFF(SEOn, SEOff);
    }

    public void OnClickSEOFF()
    {
        TinyAudio.PlaySE(SEKettei);

        if (!UserData.Instance.userOption.enableSE)
        {
            return;
        }

        UserData.Instance.userOption.enableSE = false;
        ChangeSpritONOFF(SEOff, SEOn);
    }

    //--Push
    public void OnClickPushON()
    {
        TinyAudio.PlaySE(SEKettei);

        if (UserData.Instance.userOption.enableLocalNotification)
        {
            return;
        }

        UserData.Instance.userOption.enableLocalNotification = true;
        ChangeSpritONOFF(PushOn, PushOff);
    }

    public void OnClickPushOFF()
    {
        TinyAudio.PlaySE(SEKettei);

        if (!UserData.Instance.userOption.enableLocalNotification)
        {
            return;
        }

        UserData.Instance.userOption.enableLocalNotification = false;
        ChangeSpritONOFF(PushOff, PushOn);
    }

    //--Facebook
    public void OnClickFBON()
    {
        TinyAudio.PlaySE(SEKettei);

        if (facebookButtonType_ == facebookType_.ON)
        {
            return;
        }

        isFacebookON_ = true;
        facebookButtonType_ = facebookType_.ON;

        colliderAll.SetActive(true);
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

        SingletonMonoBehaviour<FacebookController>.Instance.FacebookInitToLogin(CheckFacebookID, Error);
    }

    //FacebookOFF
    public void OnClickFBOFF()
    {
        TinyAudio.PlaySE(SEKettei);

        if (facebookButtonType_ == facebookType_.OFF)
        {
            return;
        }

        facebookButtonType_ = facebookType_.OFF;
        
        colliderAll.SetActive(true);
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

        GetUserData();
    }

    private void CheckFacebookID() 
    {
        if (!SingletonMonoBehaviour<FacebookController>.Instance.facebookLoginStatus)
        {
            isFacebookON_ = false;

            facebookButtonType_ = facebookType_.OFF;
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
            SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

            colliderAll.SetActive(false);
            ShowComplete();

            return;
        }

        loginCheckFacebookContoller.RequestLoginCheckFacebook(UserData.Instance.platformId, UserData.Instance.uuId, CheckFacebookIDComplete, Error, Maintenance, Title);
    }

    private void CheckFacebookIDComplete()
    {
        if (loginCheckFacebookContoller.isLogin)
        {
            DoGameAndFacebookReLogin();
        }
        else
        {
            ConfirmFacebookLogin();
        }
    }

    private void DoGameAndFacebookReLogin()
    {
        postReLoginFacebookController.RequestReLoginFacebook(UserData.Instance.platformId, UserData.Instance.uuId, FB.UserId, DoGameAndFacebookReLoginComplete, Error, Maintenance, Title);
    }

    private void DoGameAndFacebookReLoginComplete()
    {
        GetUserData();
    }

    private void ConfirmFacebookLogin()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        changeUserIdFlag_ = false;
        MenuCommonDialog.Detail configdetail = new MenuCommonDialog.Detail();
        configdetail.title = string.Empty;
        configdetail.message = "[000000]このFacebookアカウントは\n別のユーザーに使われているにゃ\n\nこのユーザーに\n切り替えるかにゃ？";
        configdetail.type = MenuCommonDialog.ButtonType.YesNo;
        configdetail.onClickButtonHandler = ConfirmFacebookLoginCloseHandler;
        configdetail.onCloseComplete = ConfirmFacebookLoginClose;
        configdetail.position = -300f;
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(configdetail);

        colliderAll.SetActive(false);
    }

    private void ConfirmFacebookLoginCloseHandler(MenuCommonDialog.ClickButton clickButton)
    {
        if(clickButton == MenuCommonDialog.ClickButton.Yes)
        {
            changeUserIdFlag_ = true;
        }
    }
    
    private void ConfirmFacebookLoginClose()
    {
        if (changeUserIdFlag_)
        {
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
            SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

            colliderAll.SetActive(true);
            DoGameAndFacebookReLogin();
        }
        else
        {
            isFacebookON_ = false;
            facebookButtonType_ = facebookType_.OFF;

            SingletonMonoBehaviour<FacebookController>.Instance.FacebookLogout();
        }
    }

    //ユーザーデータ取得
    private void GetUserData()
    {
        if (facebookButtonType_ == facebookType_.OFF || (facebookButtonType_ == facebookType_.ON && SingletonMonoBehaviour<FacebookController>.Instance.facebookLoginStatus))
        {
            if(isFacebookON_ && facebookButtonType_ == facebookType_.OFF) facebookButtonType_ = facebookType_.ON;

            string fid;
            string facebookToken;

            //Facebookログイン状態に切り替え
            if (facebookButtonType_ == facebookType_.ON) 
            {
                fid = FB.UserId;
                facebookToken = FB.AccessToken;
            }
            //Facebookログアウト状態に切り替え
            else
            {
                fid = string.Empty;
                facebookToken = string.Empty;
            }

            getUserDataController.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, fid, facebookToken);
            getUserDataController.RequestGetUserData(GetUserDataComplete, Error, Maintenance, Title);
        }
        else
        {
            facebookButtonType_ = facebookType_.OFF;
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
            SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
            colliderAll.SetActive(false);
        }
    }

    //ユーザーデータ取得成功
    private void GetUserDataComplete()
    {
        stageControl_.Initialize();
        if (facebookButtonType_ == facebookType_.ON)
        {
            if (FB.IsLoggedIn)
            {
                isFacebookON_ = false;
                ChangeSpritONOFF(FBOn, FBOff);

                UserData.Instance.facebookNickname = SingletonMonoBehaviour<FacebookController>.Instance.facebookMyNickname;
                UserData.Instance.facebookMyPicture = SingletonMonoBehaviour<FacebookController>.Instance.faceboookMyPicture;

                avatarAtlasManager.onFinished = OnFinishedAvatarAtlasManager;

                avatarAtlasManager.Request(FB.UserId, UserData.Instance.facebookMyPicture);

                foreach (FriendData.FriendDataDetail friend in UserData.Instance.friendData.friendList)
                {
                    avatarAtlasManager.Request(friend.facebookFriendId, friend.facebookFriendThumbnailURL);
                }

                avatarAtlasManager.Load();
            }
        }
        else
        {
            SingletonMonoBehaviour<FacebookController>.Instance.FacebookLogout();
            ChangeSpritONOFF(FBOff, FBOn);
        }

        switch (HomeMenuManager.currentAreaType)
        {
            case GameData.AreaType.normal:
                stageControl_.UpdateStages(UserData.Instance.currentArea, MasterData.area.stages[UserData.Instance.currentArea - 1].count, GameData.AreaType.normal, ChangeUpdateArea);
                break;
            case GameData.AreaType.special:
                stageControl_.UpdateStages(UserData.Instance.currentSpecialArea, MasterData.specialarea.stages[UserData.Instance.currentSpecialArea - 1].count, GameData.AreaType.special, ChangeUpdateArea);
                break;
        }
    }

    private void OnFinishedAvatarAtlasManager(UIAtlas atlas)
    {
        stageControl_.SetUserIcon(atlas);
    }

    //画面遷移
    private void ChangeUpdateArea()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        SingletonMonoBehaviour<HeaderPost>.Instance.UpdatePost(0);
        SingletonMonoBehaviour<HeaderPost>.Instance.isGet = true;

        colliderAll.SetActive(false);
    }

    //通信失敗
    private void Error()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
        if (facebookButtonType_ == facebookType_.ON)
        {
            isFacebookON_ = false;

            facebookButtonType_ = facebookType_.OFF;
            SingletonMonoBehaviour<FacebookController>.Instance.FacebookLogout();
        }
        else
        {
            facebookButtonType_ = facebookType_.ON;
        }

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        colliderAll.SetActive(false);
    }

    //メンテナンス
    private void Maintenance()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
    }

    //タイトル表示
    private void Title()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
    }
    
    //ON,OFFスプライト切り替え
    private void ChangeSpritONOFF(UnityEngine.GameObject on, UnityEngine.GameObject off)
    {
        on.GetComponent<UISprite>().spriteName = "dialog_btn04";
        on.GetComponent<UIButton>().normalSprite = "dialog_btn04";

        off.GetComponent<UISprite>().spriteName = "dialog_btn04_b";
        off.GetComponent<UIButton>().normalSprite = "dialog_btn04_b";
    }

//---------------------------
//リンク遷移系ボタン
//---------------------------
    public void OnClickHowToPlay()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenHowToPlayDialog;
        dialogBase.OnClickClose(false); 
    }
    
    private void OpenHowToPlayDialog()
    {
        //遊びかた
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowTutorialDialog(tutorialData, ShowComplete);
    }
    public TutorialData[] tutorialData;

    public void OnClickReview()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenReviewDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenReviewDialog()
    {
        //アプリレビュー
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowReviewDialog(ShowComplete);
    }

    public void OnClickInquiry()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenInquiryDialog;
        dialogBase.OnClickClose(false); 
    }
    
    private void OpenInquiryDialog()
    {
        string emailAdress = GameData.Instance.mailAdress;
        string emailTitle = System.Uri.EscapeDataString("【お問い合わせ】" + GameData.Instance.title);

        string deviceModel = SystemInfo.deviceModel;
        if (deviceModel == "iPhone7,2")
        {
            deviceModel = "iPhone6";
        }
        if (deviceModel == "iPhone7,1")
        {
            deviceModel = "iPhone6 plus";
        }

        string deviceInfo = System.Uri.EscapeDataString("【お問い合わせ内容】\n" +
            "本アプリに関するご不明点及びご意見、発生した現象などをご入力ください。\n" +
            "\n" +
            "\n" +
            "【発生日時、頻度】\n" +
            "発生した現象の日時をご入力ください。\n" +
            "発生した現象の頻度をご入力ください。" +
            "\n" +
            "\n" +
            "※以下の文章は削除しないでください。\n" +
            "デバイス情報：" + deviceModel + "\n" +
            "ユーザーID：" + UserData.Instance.inquiryCode + "\n" +
            "アプリバージョン：" + PackageUtility.version + "\n" +
            "OSバージョン：" + SystemInfo.operatingSystem + "\n" +
            "\n" +
            "\n" +
            "１．ユーザーサポートの対応時間は平日１０：００～１７：００（土曜、日曜、祝日、年末年始はお休みいたします）。受付時間は24時間です。\n" +
            "２．返信は混雑状況や内容によってはお時間を要する場合がございますので、予めご了承ください。\n" +
            "３．ドメイン指定などをおこなっている場合、サポートからのメール（@support.example）を受信できるようにしてください。\n" +
            "４．画像を添付していただく際は一度のやり取りで１枚まで。画像フォーマットはJPG、PNG、GIFのみです。");

        Application.OpenURL("mailto:" + emailAdress + "?subject=" + emailTitle + "&body=" + deviceInfo);

        ShowComplete();
    }

    /// <summary>
    /// 約款を表示
    /// </summary>
    public void OnClickAgreement()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenAgreementDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenAgreementDialog()
    {
        SingletonMonoBehaviour<Terms>.Instance.onFinish = ShowComplete;
        SingletonMonoBehaviour<Terms>.Instance.Show(Terms.Type.TermsOfService);
    }

    /// <summary>
    /// お知らせ・ランキング説明
    /// </summary>
    public void OnclickInformation()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenInformationDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenInformationDialog()
    {
        //お知らせ・ランキング説明
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowInformationDialog(ShowComplete);
    }

    /// <summary>
    /// いにゃいんキャンペーン
    /// </summary>
    public void OnClickInvite()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenInviteDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenInviteDialog()
    {
        //いにゃいんキャンペーン
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowInviteDialog(ShowComplete);
    }

    /// <summary>
    /// 特定商取引法に基づく表示
    /// </summary>
    public void OnClickBankReport()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenBankReportDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenBankReportDialog()
    {
        SingletonMonoBehaviour<Terms>.Instance.onFinish = ShowComplete;
        SingletonMonoBehaviour<Terms>.Instance.Show(Terms.Type.ActOnSpecifiedCommercialTransactions);
    }

    /// <summary>
    /// Googleの実績
    /// </summary>
    public void OnClickAchievement()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenAchievementDialog;
        dialogBase.OnClickClose(false); 
    }

    /// <summary>
    /// Googleの実績
    /// </summary>
    private void OpenAchievementDialog()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayShowAchievementsUI();
            ShowComplete();
        }
        else
        {
            MenuCommonDialog.Detail huusoku = new MenuCommonDialog.Detail();
            huusoku.title = string.Empty;
            huusoku.message = "[000000]GooglePlayにログインするにゃ";
            huusoku.type = MenuCommonDialog.ButtonType.OKOnly;
            huusoku.onCloseComplete = ShowComplete;
            huusoku.position = -300f;
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(huusoku);
        }
    }

    /// <summary>
    /// 精算取引について
    /// </summary>
    public void OnClickActOnSettlementOfFunds()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenActOnSettlementOfFundsDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenActOnSettlementOfFundsDialog()
    {
        SingletonMonoBehaviour<Terms>.Instance.onFinish = ShowComplete;
        SingletonMonoBehaviour<Terms>.Instance.Show(Terms.Type.ActOnSettlementOfFunds);
    }

    /// <summary>
    /// お買い物情報
    /// </summary>
    public void OnClickPurchaseInfo()
    {
        if (isPlaying_) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
        OnNextOpen = OpenPurchaseInfoDialog;
        dialogBase.OnClickClose(false); 
    }

    private void OpenPurchaseInfoDialog()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowPurchaseInfoDialog(ShowComplete);
    }

    /// <summary>
    ///  終了処理
    /// </summary>
    private void ShowComplete()
    {
        isPlaying_ = false;
    }

    private void OnApplicationPause(bool value)
    {
		#if UNITY_ANDROID
        if (value == true && FB.IsLoggedIn == false)
        {
            colliderAll.SetActive(false);

            ShowComplete();
        }
        #endif
    }
}

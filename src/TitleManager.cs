/*
 * Runs the title screen: the Start button drives a chain of callbacks from a store URL request
 * through registration or login (plain or with Facebook), purchase recovery, the asset version,
 * asset bundle loads into MasterData, user data, login bonus and event list, and ends in a
 * transition to the StoryLine or HomeMenu scene. Every server request gets the next step as its
 * success callback, plus Error, Maintenance and ApplicationUpdate as its failure handlers. Before
 * each request a step stores in retry_ what the error dialog's OK should run, usually BackTitle.
 * isPlaying_ stops a second Start, isOpen_ lets Escape answer the open dialog, and one shared
 * detail_ feeds every dialog. The Facebook and Google Play buttons sign in and out on their own,
 * apart from the Start chain.
 */
using UnityEngine;
using System;
using GooglePlayGames;

public class TitleManager : MonoBehaviour
{

    /// <summary>
    /// Both clips go together to TinyAudio.PlayBGMWithIntro when the scene initializes.
    /// </summary>
    public AudioClip intro;
    public AudioClip loop;

    public GameObject startButton;
    /// <summary>
    /// Initialize fills this label with "Ver.", PackageUtility.version and a trailing space.
    /// </summary>
    public UILabel vertion;

    /// <summary>
    /// Each Request call on these controllers takes a success callback followed by Error,
    /// Maintenance and ApplicationUpdate, in that order.
    /// </summary>
    public PostEntryContolloer postEntryController;
    public LoginCheckFacebookContoller loginCheckFacebookContoller;
    public PostLoginController postLoginController;
    public PostLoginFacebookController postLoginFacebookController;
    public PostReLoginFacebookController postReLoginFacebookController;
    public GetUserDataController getUserDataController;
    public PutLoginBonusController putLoginBonusController;
    public GetAssetVersionController getAssetVersionController;
    public GetStoreURLController getStoreURLController;
    public GetEventListController getEventListController;

    public TweenAlpha tweenAlpha;
    public GameObject panelCollider;

    /// <summary>
    /// OnClickStart sets this and only ErrorRetry clears it. While it is true, another Start press
    /// and the Escape quit dialog are ignored.
    /// </summary>
    bool isPlaying_;

    /// <summary>
    /// ErrorRetry and GoApplicationUpdate run this after their dialogs close. Almost every step
    /// sets it to BackTitle before its request. OnClickStart sets it to null when Facebook is not
    /// initialized, so OK then only resets the title state.
    /// </summary>
    System.Action retry_ = null;
    /// <summary>
    /// TransitionStart stores this, and it is invoked once both the collider and the tips
    /// transitions have finished.
    /// </summary>
    System.Action transitionCompleteDelegate_ = null;
    /// <summary>
    /// Only a Yes in the account-switch dialog sets this. ConfirmFacebookLoginClose reads it once
    /// the dialog has closed.
    /// </summary>
    bool changeUserIdFlag_;
    /// <summary>
    /// Set by Start and never cleared here. Because of that, any later successful Facebook login
    /// also goes on to CheckFacebookID.
    /// </summary>
    bool clickStartButtonFlag_;
    /// <summary>
    /// Set when the Facebook button starts a login. It lets GameStart go straight to
    /// CheckFacebookID instead of logging in to Facebook again.
    /// </summary>
    bool clickFacebookButtonFlag_;

    public GameObject facebookButton;
    public UIButton facebookUIButton;
    public UISprite facebookUISprite;

    public GameObject googlePlayButton;
    public UIButton googlePlayUIButton;
    public UISprite googlePlayUISprite;

    public MasterCharacter masterCharacter;
    public MasterScore masterScore;
    public MasterPayment masterPayment;
    public MasterCardStage masterCardStage;
    public MasterCard masterCard;

    public BowlingStages bowlingStages;
    public BowlingArea bowlingArea;
    public BowlingArea bowlingSpecialArea;
    public BowlingStagesReward bowlingStageReward;
    public BowlingStagesTips bowlingStagesTips;

    public LoadingTips loadingTips;

    /// <summary>
    /// One Detail is shared by every dialog. Each builder overwrites title, message, type and
    /// position, while fields a builder does not set, such as the handlers, keep the last value
    /// assigned.
    /// </summary>
    MenuCommonDialog.Detail detail_ = null;
    /// <summary>
    /// Holds the most recently created dialog. Update sends it OnClickNo when Escape is pressed
    /// while isOpen_ is true.
    /// </summary>
    MenuCommonDialog dialog_ = null;
    /// <summary>
    /// Set when a dialog is built and cleared by OnClose, ErrorRetry or ConfirmFacebookLoginClose.
    /// It decides whether Escape answers a dialog or opens the quit prompt.
    /// </summary>
    bool isOpen_ = false;

    public GameObject uiRoot;
    public GameObject menuCommonDialogPrefab;

    /// <summary>
    /// CreateUserData sets this, and GoHome then loads StoryLine instead of HomeMenu. Initialize
    /// resets it whenever the scene reloads.
    /// </summary>
    bool userCreate_ = false;
    /// <summary>
    /// Chooses between the MitanexAdManager and AdMobManager calls throughout, and whether
    /// LoginComplete skips the product fetch. Initialize sets it to false.
    /// </summary>
    bool OnAppPass_;//アプリストア判定

    void Start()
    {
        Initialize();
    }
    void Update()
    {
        // With a dialog open, Escape answers No. Otherwise it opens the quit prompt, unless the
        // login chain is running.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isOpen_)
            {
                dialog_.OnClickNo();
            }
            else
            {
                if (isPlaying_)
                {
                    return;
                }
                // Blocks and dims the title behind the quit prompt. OnClose, set as that prompt's
                // close callback, undoes it.
                OnAlphaPanel(true, true);
                BackButtonDialog();
            }
        }
    }

    void Initialize()
    {
        userCreate_ = false;
        // Each scene load, including every BackTitle reload, starts from a fresh Detail.
        detail_ = new MenuCommonDialog.Detail();

        isOpen_ = false;
        TinyAudio.PlayBGMWithIntro(intro, loop, true, true);

        LoadLevelHelper.Clear();

        // Buttons appear only through the Facebook init callback, so they are hidden until init
        // reports back.
        SNSInit();

        OnAppPass_ = false;
        
        if (OnAppPass_)
        {
            MitanexAdManager.Instance.OnHideCommand = false;
        }
        else
        {
            AdMobManager.Instance.OnHideCommand = false;
        }

        // Only the AdMob path shows a banner here. The other path shows its banner in
        // WaitFacebookInitComplete.
        if (!OnAppPass_) AdMobManager.Instance.ShowNendBanner();


        // OnClickStart stops this loading, and GoHome starts it again on the way out.
        FiveAdHelper.StartLoading();

        startButton.gameObject.SetActive(true);
        vertion.text = "Ver." + PackageUtility.version;
        vertion.text += " ";
    }

    void SNSInit()
    {
        GooglePlayController.Instance.Initialize();
        // WaitFacebookInitComplete shows the buttons. FacebookLoginComplete and OnApplicationPause
        // call FacebookInit again with the same callback, so it can run more than once.
        FacebookController.Instance.FacebookInit(WaitFacebookInitComplete);
    }

    void WaitFacebookInitComplete()
    {
        ChangefacebookButton();

        // The Google Play button becomes visible only once Facebook init has finished.
        googlePlayButton.SetActive(true);
        ChangeGooglePlayButton();

        if (OnAppPass_) MitanexAdManager.Instance.ShowBanner();
    }

    void ChangefacebookButton()
    {
        // The button shows only while logged out of Facebook, with the sign-in sprite. Once a
        // login succeeds it is hidden.
        if (!FB.IsLoggedIn)
        {
            facebookButton.SetActive(true);
            facebookUIButton.normalSprite = "btn_sns_facebook";
            facebookUISprite.spriteName = "btn_sns_facebook";
        }
        else
        {
            facebookButton.SetActive(false);
        }
    }

    public void OnClickFacebook()
    {
        if (!FB.IsLoggedIn)
        {
            // Offline taps open the error dialog, and its OK reloads the Login scene through
            // BackTitle.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                retry_ = BackTitle;
                Error();
                return;
            }

            // Disables the Start and Facebook colliders so nothing else starts while the login is
            // in flight. FacebookLoginComplete, and OnApplicationPause while still logged out,
            // turn them back on.
            OnAlphaPanel(true, true);
            startButton.collider.enabled = false;
            facebookButton.collider.enabled = false;

            clickFacebookButtonFlag_ = true;
            FacebookLogin();


            // Ads are hidden during the Facebook login. On the AdMob path they are not destroyed,
            // unlike IndicatorStart.
            if (OnAppPass_)
            {
                MitanexAdManager.Instance.HideContent();
            }
            else
            {
                AdMobManager.Instance.AdHide();
            }
            
        }
        else
        {
            // The logged-in branch logs out and switches the sprite back to the sign-in image.
            FacebookController.Instance.FacebookLogout();
            facebookUIButton.normalSprite = "facebook_in";
            facebookUISprite.spriteName = "facebook_in";
        }
    }

    void FacebookLogin()
    {
        // Success and failure share one callback. FacebookLoginComplete tells them apart by
        // facebookLoginStatus.
        FacebookController.Instance.FacebookLogin(FacebookLoginComplete, FacebookLoginComplete);
    }

    void FacebookLoginComplete()
    {
        // On success the button is refreshed and, if Start has been pressed, the chain goes on to
        // the account check. On failure Facebook is initialized again so the buttons are rebuilt.
        if (FacebookController.Instance.facebookLoginStatus)
        {
            if (FB.IsLoggedIn)
            {
                ChangefacebookButton();
            }

            // A login from the title button alone stops here, unless Start was pressed earlier in
            // this scene.
            if (clickStartButtonFlag_)
            {
                CheckFacebookID();
            }
        }
        else
        {
            FacebookController.Instance.FacebookInit(WaitFacebookInitComplete);
        }

        // Input comes back whatever the outcome. For a Start-chain failure the error dialog that
        // follows blocks input again.
        OnAlphaPanel(false, true);
        startButton.collider.enabled = true;
        facebookButton.collider.enabled = true;

        // A failed login during Start ends the chain through Error, whose OK clears isPlaying_.
        if (!FacebookController.Instance.facebookLoginStatus && clickStartButtonFlag_) Error();
    }

    public void OnClickStart()
    {
        if (isPlaying_)
        {
            return;
        }
        // Set before any check, so each early return below must reach Error, whose OK clears it.
        isPlaying_ = true;

        // The collider blocks touches, but because tweenalpha is false OnAlphaPanel plays the
        // tween in reverse, so the screen is not dimmed while connecting.
        OnAlphaPanel(true, false);


        // Without Facebook init the chain cannot go on. retry_ is null, so OK only makes Start
        // usable again without reloading the scene.
        if (!FB.IsInitialized)
        {
            retry_ = null;

            Error();
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            retry_ = BackTitle;
            Error();
            return;
        }

        FiveAdHelper.StopLoading();

        clickStartButtonFlag_ = true;
        // The chain always opens with the store URL request. Its completion decides between
        // registering and logging in.
        DoGetStoreURL();
    }

    void DoGetStoreURL()
    {
        retry_ = BackTitle;
        getStoreURLController.RequestGetStoreURL(DoGetStoreURLComplete, Error, Maintenance, ApplicationUpdate);
    }

    void DoGetStoreURLComplete()
    {
        // Both ids must be non-empty to log in. For example, a saved platformId with an empty uuId
        // still registers a fresh pair of ids.
        if (string.IsNullOrEmpty(UserData.Instance.platformId) || string.IsNullOrEmpty(UserData.Instance.uuId))
        {
            // IndicatorStart hides the ads, starts the indicator, and then runs the given step at
            // once.
            IndicatorStart(CreateUserData);
        }
        else
        {
            IndicatorStart(GameStart);
        }
    }

    void CreateUserData()
    {
        // Set before the request. If registration fails, BackTitle reloads the scene and
        // Initialize clears it.
        userCreate_ = true;

        // Two independent random GUIDs. The lambda captures them, so the completion persists
        // exactly the pair that was sent.
        string platformId = Guid.NewGuid().ToString();
        string uuId = Guid.NewGuid().ToString();

        postEntryController.RequestPostEntry(platformId, uuId, () => CreateUserDataComplete(platformId, uuId), Error, Maintenance, ApplicationUpdate);
    }

    void CreateUserDataComplete(string platformId, string uuId)
    {
        // The ids are kept and persisted only after the server has accepted the entry. A failed
        // entry therefore leaves none behind, and the retry or the next start registers again.
        UserData.Instance.platformId = platformId;
        UserData.Instance.uuId = uuId;
        SaveData.SaveId();
        // A new user joins the same path that a returning user takes.
        GameStart();
    }

    void GameStart()
    {
        // Each of the eight login steps adds 0.125 to the indicator, so the bar reaches 1.0 (8 ×
        // 0.125) only when the whole chain has run. These steps are GameStart, LoginComplete,
        // CompleteMitanexIAB, GetAssetVersionComplete, the BowlingStages and MasterCard loads,
        // SetMasterDataComplete and DoGetUserDataComplete. Adding or removing a step means
        // changing the shares.
        ConnectingIndicator.Instance.AddProgress(0.125f);
        // Logged in to Facebook with the button: check the account directly. Logged in without it:
        // log in again, which goes on to CheckFacebookID because clickStartButtonFlag_ is set. Not
        // logged in: plain login with the stored ids.
        if (FB.IsLoggedIn)
        {
            if (clickFacebookButtonFlag_)
            {
                CheckFacebookID();
            }
            else
            {
                FacebookLogin();
            }
        }
        else
        {
            DoGameLogin();
        }
    }

    void CheckFacebookID()
    {
        retry_ = BackTitle;
        // The completion checks isLogin: true goes straight to the Facebook re-login, and false
        // asks the player whether to switch users.
        loginCheckFacebookContoller.RequestLoginCheckFacebook
        (
            UserData.Instance.platformId,
            UserData.Instance.uuId,
            CheckFacebookIDComplete,
            Error,
            Maintenance,
            ApplicationUpdate
        );
    }

    void CheckFacebookIDComplete()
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

    void DoGameLogin()
    {
        retry_ = BackTitle;
        // Logs in with only the stored ids. It runs when Facebook is not logged in or when the
        // player declines the switch.
        postLoginController.RequestPostLogin
        (
            UserData.Instance.platformId,
            UserData.Instance.uuId,
            DoGameLoginComplete,
            Error,
            Maintenance,
            ApplicationUpdate
        );
    }

    void DoGameLoginComplete()
    {
        LoginComplete();
    }

    void DoGameAndFacebookLogin()
    {
        retry_ = BackTitle;
        postLoginFacebookController.RequestLoginFacebook
        (
            UserData.Instance.platformId,
            UserData.Instance.uuId,
            FB.UserId,
            DoGameAndFacebookLoginComplete,
            Error,
            Maintenance,
            ApplicationUpdate
        );
    }

    void DoGameAndFacebookLoginComplete()
    {
        LoginComplete();
    }

    void ConfirmFacebookLogin()
    {
        // Cleared first, so only a Yes in this dialog can set it.
        changeUserIdFlag_ = false;

        isOpen_ = true;
        detail_.title = string.Empty;
        // A Yes/No question asking whether to switch to the user that already uses this Facebook
        // account.
        detail_.message = "[000000]このFacebookアカウントは\n別のユーザーに使われているにゃ\n\nこのユーザーに\n切り替えるかにゃ？";
        detail_.type = MenuCommonDialog.ButtonType.YesNo;
        detail_.onClickButtonHandler = new Action<MenuCommonDialog.ClickButton>(ConfirmFacebookLoginCloseHandler);
        detail_.position = -800;
        // ConfirmFacebookLoginClose runs after the dialog closes, by which time the click handler
        // has recorded the choice.
        CreateDialog(detail_, ConfirmFacebookLoginClose);
    }

    void ConfirmFacebookLoginCloseHandler(MenuCommonDialog.ClickButton clickButton)
    {
        if (clickButton == MenuCommonDialog.ClickButton.Yes)
        {
            changeUserIdFlag_ = true;
        }
        return;
    }

    void ConfirmFacebookLoginClose()
    {
        isOpen_ = false;

        // Yes re-logs in with FB.UserId. No logs out of Facebook and keeps the local user through
        // a plain login.
        if (changeUserIdFlag_)
        {
            DoGameAndFacebookReLogin();
        }
        else
        {
            FacebookController.Instance.FacebookLogout();
            DoGameLogin();
        }
    }

    void DoGameAndFacebookReLogin()
    {
        retry_ = BackTitle;
        // Sends the local ids together with the Facebook user id. Its completion joins the shared
        // LoginComplete.
        postReLoginFacebookController.RequestReLoginFacebook
        (
            UserData.Instance.platformId,
            UserData.Instance.uuId,
            FB.UserId,
            DoGameAndFacebookReLoginComplete,
            Error,
            Maintenance,
            ApplicationUpdate
        );
    }

    void DoGameAndFacebookReLoginComplete()
    {
        LoginComplete();
    }

    void LoginComplete()
    {
        //Flurry
        FlurryManager.setUserID(UserData.Instance.userId.ToString());

        ConnectingIndicator.Instance.AddProgress(0.125f);

        // With OnAppPass_ set, the product fetch is skipped and the step is counted as done at
        // once.
        if (OnAppPass_)
        {
            CompleteMitanexIAB();
        }
        else
        {
            StartMitanexIAB();
        }
    }

    void StartMitanexIAB()
    {
        retry_ = BackTitle;
        // The result arrives through the static events subscribed in OnEnable, not through a
        // callback argument.
        MitanexIAB.Instance.GetProducts();
    }

    void GetProductsSuccess(MitanexIAB.Product[] products)
    {
        // If RecoveryFirst returns true, the chain waits for purchase events. Each purchase result
        // calls RecoveryNext, and the chain moves on once that returns false.
        if (!MitanexIAB.Instance.RecoveryFirst())
        {
            CompleteMitanexIAB();
        }
    }

    void GetProductsFailed(MitanexIAB.Result result)
    {
        // Only maintenance and version results stop the login. Any other failure carries on as if
        // no products needed recovery.
        switch (result)
        {
            case MitanexIAB.Result.Maintenance:
                Maintenance();
                break;
            case MitanexIAB.Result.Version:
                ApplicationUpdate();
                break;
            default:
                CompleteMitanexIAB();
                break;
        }
    }
    void PurchaseProductSuccess()
    {
        if (!MitanexIAB.Instance.RecoveryNext())
        {
            CompleteMitanexIAB();
        }
    }

    void PurchaseProductFailed(MitanexIAB.Result result)
    {
        switch (result)
        {
            case MitanexIAB.Result.Maintenance:
                Maintenance();
                break;
            case MitanexIAB.Result.Version:
                ApplicationUpdate();
                break;
            default:
                // A failed purchase still moves on to the next recovery, so one bad item does not
                // block login.
                if (!MitanexIAB.Instance.RecoveryNext())
                {
                    CompleteMitanexIAB();
                }
                break;
        }
    }

    void CompleteMitanexIAB()
    {
        ConnectingIndicator.Instance.AddProgress(0.125f);

        GetAssetVersion();
    }

    void OnEnable()
    {
        // Paired with OnDisable so the static events do not keep calling this component after it
        // is disabled or the scene is unloaded.
        MitanexIAB.getProductsSuccess += GetProductsSuccess;
        MitanexIAB.getProductsFailed += GetProductsFailed;
        MitanexIAB.purchaseProductSuccess += PurchaseProductSuccess;
        MitanexIAB.purchaseProductFailed += PurchaseProductFailed;
    }

    void OnDisable()
    {
        MitanexIAB.getProductsSuccess -= GetProductsSuccess;
        MitanexIAB.getProductsFailed -= GetProductsFailed;
        MitanexIAB.purchaseProductSuccess -= PurchaseProductSuccess;
        MitanexIAB.purchaseProductFailed -= PurchaseProductFailed;
    }

    void GetAssetVersion()
    {
        retry_ = BackTitle;
        getAssetVersionController.RequestGetAssetVersion
        (
            GetAssetVersionComplete,
            Error,
            Maintenance,
            ApplicationUpdate
        );
    }

    void GetAssetVersionComplete()
    {
        // The base URL and the versions must be set before the first Request in SetMasterData.
        AssetBundleLoader.SetServerURL("https://assets.example/bowling/asset/android/");
        AssetBundleLoader.SetVersions(getAssetVersionController.assetVersionData);
        ConnectingIndicator.Instance.AddProgress(0.125f);

        SetMasterData();
    }

    void SetMasterData()
    {
        retry_ = BackTitle;
        // Eleven bundles load one after another, each completion requesting the next. Any invalid
        // entry sends the chain to AssetBundleError.
        AssetBundleLoader.Request("BowlingArea", BowlingAreaLoadComplete);
    }

    void BowlingAreaLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        // The as cast gives null, not an exception, if the main asset is of another type.
        MasterData.area = entry.assetBundle.mainAsset as BowlingArea;
        AssetBundleLoader.Request("BowlingSpecialArea", BowlingSpecialAreaLoadComplete);
    }

    void BowlingSpecialAreaLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.specialarea = entry.assetBundle.mainAsset as BowlingArea;
        AssetBundleLoader.Request("BowlingStages", BowlingStagesLoadComplete);
    }

    void BowlingStagesLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        // Progress is counted at this bundle and at MasterCard. Together they cover the whole
        // bundle sequence as two shares.
        ConnectingIndicator.Instance.AddProgress(0.125f);

        MasterData.stages = entry.assetBundle.mainAsset as BowlingStages;
        AssetBundleLoader.Request("BowlingStagesReward", BowlingStagesRewardLoadComplete);
    }

    void BowlingStagesRewardLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.reward = entry.assetBundle.mainAsset as BowlingStagesReward;
        AssetBundleLoader.Request("BowlingStagesTips", BowlingStagesTipsLoadComplete);
    }

    void BowlingStagesTipsLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.stagetips = entry.assetBundle.mainAsset as BowlingStagesTips;
        AssetBundleLoader.Request("LoadingTips", LoadingTipsLoadComplete);
    }

    void LoadingTipsLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        // This one goes to a field on this component rather than to MasterData, and is then handed
        // to LoadingTipsUtility.
        loadingTips = entry.assetBundle.mainAsset as LoadingTips;
        LoadingTipsUtility.Instance.Initialize(loadingTips);
        AssetBundleLoader.Request("MasterCard", MasterCardLoadComplete);
    }

    void MasterCardLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        ConnectingIndicator.Instance.AddProgress(0.125f);

        MasterData.card = entry.assetBundle.mainAsset as MasterCard;
        AssetBundleLoader.Request("MasterCardStage", MasterCardStageLoadComplete);
    }

    void MasterCardStageLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.cardstage = entry.assetBundle.mainAsset as MasterCardStage;
        AssetBundleLoader.Request("MasterCharacter", MasterCharacterLoadComplete);
    }

    void MasterCharacterLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.character = entry.assetBundle.mainAsset as MasterCharacter;
        AssetBundleLoader.Request("MasterPayment", MasterPaymentLoadComplete);
    }

    void MasterPaymentLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.payment = entry.assetBundle.mainAsset as MasterPayment;
        AssetBundleLoader.Request("MasterScore", MasterScoreLoadComplete);
    }

    void MasterScoreLoadComplete(AssetBundleEntry entry)
    {
        if (!entry.isValid)
        {
            AssetBundleError();
            return;
        }

        MasterData.score = entry.assetBundle.mainAsset as MasterScore;

        SetMasterDataComplete();
    }

    void AssetBundleError()
    {
        // Every loaded field is cleared, so no partly loaded master data survives the failure.
        MasterData.area = null;
        MasterData.specialarea = null;
        MasterData.stages = null;
        MasterData.reward = null;
        MasterData.stagetips = null;
        loadingTips = null;
        MasterData.card = null;
        MasterData.cardstage = null;
        MasterData.character = null;
        MasterData.payment = null;
        MasterData.score = null;

        // Cancels pending loads and unloads the bundles before the error dialog. retry_ is still
        // BackTitle from SetMasterData.
        AssetBundleLoader.Cancel();
        AssetBundleLoader.UnloadAll();
        ConnectingIndicator.Instance.Stop();

        Error();
    }

    void SetMasterDataComplete()
    {
        ConnectingIndicator.Instance.AddProgress(0.125f);

        // Copies the Facebook profile into UserData and resets the current areas to the unlocked
        // ones.
        UserData.Instance.facebookNickname = FacebookController.Instance.facebookMyNickname;
        UserData.Instance.facebookMyPicture = FacebookController.Instance.faceboookMyPicture;

        UserData.Instance.currentArea = UserData.Instance.unlockedArea;
        UserData.Instance.currentSpecialArea = UserData.Instance.unlockedSpecialArea;

        DoGetUserData();
    }

    void DoGetUserData()
    {
        retry_ = BackTitle;
        // Initialize has to come before the request. It passes the user id and key from UserData
        // along with the Facebook id and token.
        getUserDataController.Initialize(
            UserData.Instance.userId,
            UserData.Instance.apiKey,
            FB.UserId,
            FB.AccessToken
        );
        getUserDataController.RequestGetUserData(DoGetUserDataComplete, Error, Maintenance, ApplicationUpdate);
    }

    void DoGetUserDataComplete()
    {
        ConnectingIndicator.Instance.AddProgress(0.125f);
        DoGetLoginBonus();
    }

    void DoGetLoginBonus()
    {
        retry_ = BackTitle;
        // If the bonus dialog flag is already set, the server request is skipped and the chain
        // goes straight to the completion.
        if (!UserData.Instance.openLoginBonusDialogFlag)
        {
            putLoginBonusController.RequestPutLoginBonus(DoGetLoginBonusComplete, Error, Maintenance, ApplicationUpdate);
        }
        else
        {
            DoGetLoginBonusComplete();
        }
    }

    void DoGetLoginBonusComplete()
    {
        // Cleared on every pass, whichever branch ran.
        UserData.Instance.getLoginBonusFlag = false;

        if (!UserData.Instance.openLoginBonusDialogFlag)
        {
            // Only a loginBonusReceive of exactly 1 sets the flag. For example, 0 or 2 give false.
            UserData.Instance.openLoginBonusDialogFlag = UserData.Instance.loginBonusReceive == 1 ? true : false;
        }

        DoGetEventInfo();
    }

    void DoGetEventInfo()
    {
        retry_ = BackTitle;
        getEventListController.RequestGetEventList(DoGetEventInfoComplete, Error, Maintenance, ApplicationUpdate);
    }

    void DoGetEventInfoComplete()
    {
        AllProcessComplete();
    }

    void AllProcessComplete()
    {
        // The indicator stops before the transition. GoHome runs once the tips transition ends.
        ConnectingIndicator.Instance.Stop();
        TransitionStart(GoHome);
    }

    void BackButtonDialog()
    {
        isOpen_ = true;
        detail_.title = string.Empty;
        detail_.message = "[000000]ゲームを終了するかにゃ？";
        detail_.type = MenuCommonDialog.ButtonType.YesNo;
        detail_.onClickButtonHandler = new Action<MenuCommonDialog.ClickButton>(BackButtonHandler);
        // This close callback stays in detail_ for every later dialog that does not replace it.
        detail_.onCloseComplete = OnClose;
        detail_.position = -800;
        CreateDialog(detail_);
    }

    void BackButtonHandler(MenuCommonDialog.ClickButton clickbutton)
    {
        if (clickbutton == MenuCommonDialog.ClickButton.Yes)
        {
            Application.Quit();
        }
    }

    void OnClose()
    {
        isOpen_ = false;
        OnAlphaPanel(false, true);
    }

    void IndicatorStart(Action action = null)
    {
        if (OnAppPass_)
        {
            MitanexAdManager.Instance.HideContent();
        }
        else
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }

        // Plays the Normal indicator. AddProgress calls then fill it in 0.125 shares.
        ConnectingIndicator.Instance.Play(ConnectingIndicator.Type.Normal, true);

        if (action != null)
        {
            action();
        }
    }

    void TransitionStart(Action action = null)
    {
        // Cleared before storing, so a call without an action does not reuse the previous one.
        transitionCompleteDelegate_ = null;
        if (action != null)
        {
            transitionCompleteDelegate_ = action;
        }

        // Two stages: the collider transition first, then the tips transition started from its
        // completion.
        TransitionCollider.Instance.Play(TransitionColliderComplete);
    }

    void TransitionColliderComplete()
    {
        TransitionTips.Instance.Play(TransitonTipsComplete);
    }

    void TransitonTipsComplete()
    {
        transitionCompleteDelegate_();
    }

    void OnAlphaPanel(bool flag, bool tweenalpha = true)
    {
        // The collider follows flag, but the tween goes forward only when both arguments are true.
        // For example, (true, false) blocks input and plays the tween in reverse, and (false,
        // true) unblocks and plays it in reverse.
        panelCollider.collider.enabled = flag;
        if (flag && tweenalpha)
        {
            tweenAlpha.PlayForward();
        }
        else
        {
            tweenAlpha.PlayReverse();
        }
    }

    void GoHome()
    {
        if (OnAppPass_)
        {
            MitanexAdManager.Instance.HideContent();
        }
        else
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }

        FiveAdHelper.StartLoading();

        // The same scene load decides the destination: StoryLine after a registration, HomeMenu
        // otherwise.
        if (userCreate_)
        {
            Application.LoadLevel("StoryLine");
        }
        else
        {
            Application.LoadLevel("HomeMenu");
        }
    }


    void BackTitle()
    {
        OnAlphaPanel(false, true);
        // Clears the dim, overlays the transition, and then GoTitle loads the Login scene, so the
        // state starts again from Initialize.
        TransitionCollider.Instance.PlayOverWrite(GoTitle, 1900);
    }

    void GoTitle()
    {
        if (OnAppPass_)
        {
            MitanexAdManager.Instance.HideContent();
        }
        else
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
        Application.LoadLevel("Login");
    }

    /// <summary>
    /// ダイアログ作成
    /// </summary>
    void CreateDialog(MenuCommonDialog.Detail detail, System.Action onComplete = null)
    {
        // The dialog is instantiated under uiRoot and moved to the root's layer.
        GameObject go = NGUITools.AddChild(uiRoot, menuCommonDialogPrefab);
        NGUITools.SetChildLayer(go.transform, uiRoot.layer);
        dialog_ = go.GetComponent<MenuCommonDialog>();
        dialog_.Initialize(detail_);
        dialog_.Show(onComplete);
    }

    void ApplicationUpdate()
    {
        isOpen_ = true;
        detail_.title = string.Empty;
        detail_.message = "[000000]アプリがバージョンアップ\nされているのにゃ\n最新版にアップデート\nして欲しいのにゃ";
        detail_.type = MenuCommonDialog.ButtonType.OKOnly;
        detail_.position = -800;
        OnAlphaPanel(true, true);
        // OK leads to GoApplicationUpdate, which opens the store URL.
        CreateDialog(detail_, GoApplicationUpdate);
    }


    void GoApplicationUpdate()
    {
        if (OnAppPass_)
        {
            MitanexAdManager.Instance.HideContent();
        }
        else
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
        // Opens GameData.Instance.linkStoreURL and then runs retry_, which is BackTitle for every
        // server step.
        Application.OpenURL(GameData.Instance.linkStoreURL);
        if (retry_ != null) retry_();
    }

    void Error()
    {
        // Used by every failure path. OK runs ErrorRetry.
        isOpen_ = true;
        detail_.title = string.Empty;
        detail_.message = "[000000]通信接続に失敗したのにゃ…\n通信環境の良い場所でリトライ\nしてみてほしいにゃ";
        detail_.type = MenuCommonDialog.ButtonType.OKOnly;
        detail_.position = -800;
        OnAlphaPanel(true, true);
        CreateDialog(detail_, ErrorRetry);
    }

    void ErrorRetry()
    {
        // Clears isPlaying_ and isOpen_ so Start works again, stops the indicator, and then runs
        // retry_ if it is set.
        isPlaying_ = false;
        isOpen_ = false;
        OnAlphaPanel(false, true);
        ConnectingIndicator.Instance.Stop();
        if (retry_ != null) retry_();
    }

    void Maintenance()
    {
        isOpen_ = true;
        detail_.title = string.Empty;
        detail_.message = "[000000]メンテナンス中にゃ";
        detail_.type = MenuCommonDialog.ButtonType.OKOnly;
        detail_.position = -800;
        OnAlphaPanel(true, true);
        // OK leaves for the Maintenance scene. retry_ is not used.
        CreateDialog(detail_, GoMaintenance);
    }

    void GoMaintenance()
    {
        if (OnAppPass_)
        {
            MitanexAdManager.Instance.HideContent();
        }
        else
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
        Application.LoadLevel("Maintenance");
    }

    public void OnClickGooglePlayLogin()
    {
        // Offline taps show the error dialog, and its OK reloads through BackTitle.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            retry_ = BackTitle;
            Error();
            return;
        }

        // Works as a toggle. When signed out it logs in and refreshes the sprite in the callback.
        // When signed in it logs out and refreshes the sprite at once.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            GooglePlayController.Instance.GooglePlayLogin(GooglePlayLoginComplete);

            if (OnAppPass_)
            {
                MitanexAdManager.Instance.HideContent();
            }
            else
            {
                AdMobManager.Instance.AdHide();
            }
        }
        else
        {
            GooglePlayController.Instance.GooglePlayLogout();
            GooglePlayLoginComplete();
        }
    }

    void GooglePlayLoginComplete()
    {
        ChangeGooglePlayButton();
    }

    void ChangeGooglePlayButton()
    {
        // The "google_in" sprite shows while signed out, and "google_out" while signed in.
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            googlePlayUIButton.normalSprite = "google_in";
            googlePlayUISprite.spriteName = "google_in";
        }
        else
        {
            googlePlayUIButton.normalSprite = "google_out";
            googlePlayUISprite.spriteName = "google_out";
        }
    }

    void OnApplicationPause(bool value)
    {
        // On pause while still logged out of Facebook, the title is unblocked and Facebook is
        // initialized again if needed, so the buttons are not left disabled after an interrupted
        // login.
        if (value)
        {
            if (!FB.IsLoggedIn)
            {
                OnAlphaPanel(false, true);
                startButton.collider.enabled = true;
                facebookButton.collider.enabled = true;
                if (!FB.IsInitialized)
                {
                    FacebookController.Instance.FacebookInit(WaitFacebookInitComplete);
                }
            }
        }
    }
}

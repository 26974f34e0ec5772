/*
 * Drives the stage detail screen shown before a bowling stage. On Start it plays the BGM,
 * registers the stage tutorials and fills the labels, stars and card info from UserData for
 * HomeMenuManager.selectStageLevel. If the player is logged in to Facebook it loads the friend
 * ranking, and it reports pending Google Play achievements. The isPlaying_ flag and the
 * full-screen colliderAll object block input while a sound, dialog, request or transition is
 * running, and PlayEnd clears both. Starting a stage chains the stage-start, event-list and
 * optional campaign-cat requests before PlayBowling places the level data and moves to the Bowling
 * scene. Lacking action points leads to recovery, gem-shop and interstitial-ad dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSettingManager : MonoBehaviour
{
    public AudioClip intro;
    public AudioClip loop;
    public AudioClip SEKettei;

    /// <summary>
    /// Re-entry guard: each user action returns at once while this is true and sets it before
    /// opening a dialog, request or transition. PlayEnd sets it back to false, and Update ignores
    /// Escape while it is set.
    /// </summary>
    bool isPlaying_ = false;

    //UI
    public GameObject colliderAll;

    public GameObject stageInfoRoot;
    public UISprite stageBackground; // StageBackground
    public UIButton stageBackgroundButton;
    public UILabel stageDescription;
    public UILabel stageIndexLabel;

    //result star
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;

    //card
    public UILabel score;
    public UILabel getCatCount;
    public UISprite perfectIcon;
    public UILabel extraMissionStatus;
    public UISprite extraMissionIcon;

    public GameObject catShowRoot;
    public GameObject catContents; // キャラ表示領域、及び背景
    public UIPanel catContentsPanel;
    public UILabel catButtonLabel; // キャラボタンの下に表示するやつ
    public GameObject noFBLoginRankingMessage;

    //for request
    public StageSettingController stageSettingController;

    int targetId_ = 0; // CharacterDataのID
    Texture targetTexture_;
    /// <summary>
    /// The ranking entry chosen in OnPresentClick, kept so PutGiveEnergyComplete can tell
    /// RankingManager which friend received the present.
    /// </summary>
    RankingData.RankingDataDetail presentTarget_;

    //for request
    public PutStageStartController putStageStartController;
    public PutEnergyRecoveryController putEnergyRecoveryController;
    public PutGiveEnergyController putGiveEnergyController;
    public GetEventListController getEventListController;
    public GetCampaignCatListController getCampaignCatListController;

    /// <summary>
    /// Rebuilt on every Start from the inspector arrays below; PlayBowling searches it by stageid.
    /// </summary>
    public List<Tutorial> tutorialList;

    /// <summary>
    /// The number in each field name is the stage id it is paired with in GameTutorialInitialize.
    /// </summary>
    public TutorialData[] tutorialDataStage1;
    public TutorialData[] tutorialDataStage3;
    public TutorialData[] tutorialDataStage4;
    public TutorialData[] tutorialDataStage5;
    public TutorialData[] tutorialDataStage6;
    public TutorialData[] tutorialDataStage11;
    public TutorialData[] tutorialDataStage12;
    public TutorialData[] tutorialDataStage13;
    public TutorialData[] tutorialDataStage14;
    public TutorialData[] tutorialDataStage15;
    public TutorialData[] tutorialDataStage21;
    public TutorialData[] tutorialDataStage22;
    public TutorialData[] tutorialDataStage25;
    public TutorialData[] tutorialDataStage27;

    //5ad
    bool OnAppPass_ = false;
    /// <summary>
    /// Set by NoActionPointYes and reset each time the no-action-point dialog opens. On close it
    /// picks PlayEnd (true) or an interstitial ad (false).
    /// </summary>
    bool energyRecoveryFlag_ = false;
    /// <summary>
    /// Set by BuyGemYes and reset only when the combined no-action-point-and-no-gem dialog opens.
    /// OpenNoGemDialogClose reads it to choose PlayEnd or an interstitial ad.
    /// </summary>
    bool buyGemFlag_ = false;
    /// <summary>
    /// Which panel is in front. ChangeDisplay puts the chosen root at z 0 and pushes the other back
    /// to z -50.
    /// </summary>
    private enum settingStatus
    {
        //位置で判断
        home = 0,
        character
    }

    void Start()
    {
        TinyAudio.PlayBGMWithIntro(intro, loop, true, true);
        isPlaying_ = false;

        // Registers UpdateCatAmount as HeaderPost's CatUpdate callback, so HeaderPost can refresh
        // the cat amounts on each character entry in stageSettingController.
        SingletonMonoBehaviour<HeaderPost>.Instance.CatUpdate = UpdateCatAmount;

        GameTutorialInitialize();

        StageSettingInitialize();

        OnAppPass_ = false;
        // Starts preloading the interstitial ad. Loading is stopped before leaving the scene,
        // starting bowling or opening the shop.
        FiveAdHelper.StartLoading();
    }

    void Update()
    {
        // Escape (the Android back key) leaves the scene unless a menu dialog is open or another
        // action is in progress.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isOpen)
            {
                return;
            }

            if (isPlaying_)
            {
                return;
            }
            GoBackScene();
        }
    }

    //通常の戻るのとホームの戻るが混合
    void GoBackScene()
    {
        // A transition already running means a scene change is under way, so a second press must
        // not queue another pop.
        if (SingletonMonoBehaviour<TransitionCollider>.Instance.isPlaying_)
        {
            return;
        }

        SingletonMonoBehaviour<TransitionCollider>.Instance.Play(GoBackSceneEnd);
    }

    /// <summary>
    /// Runs once the transition covers the screen. It hides and destroys the AdMob banner when
    /// OnAppPass_ is false, stops ad loading and pops one level back.
    /// </summary>
    void GoBackSceneEnd()
    {
        if (!OnAppPass_)
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
        FiveAdHelper.StopLoading();
        LoadLevelHelper.PopLevel(1);
    }

    void GameTutorialInitialize()
    {

        // Stage ids here must match the gameTutorial.stageid values checked in PlayBowling; a
        // stage without an entry shows no tutorial.
        tutorialList = new List<Tutorial>();

        tutorialList.Add(new Tutorial(1, tutorialDataStage1));
        tutorialList.Add(new Tutorial(3, tutorialDataStage3));
        tutorialList.Add(new Tutorial(4, tutorialDataStage4));
        tutorialList.Add(new Tutorial(5, tutorialDataStage5));
        tutorialList.Add(new Tutorial(6, tutorialDataStage6));
        tutorialList.Add(new Tutorial(11, tutorialDataStage11));
        tutorialList.Add(new Tutorial(12, tutorialDataStage12));
        tutorialList.Add(new Tutorial(13, tutorialDataStage13));
        tutorialList.Add(new Tutorial(14, tutorialDataStage14));
        tutorialList.Add(new Tutorial(15, tutorialDataStage15));
        tutorialList.Add(new Tutorial(21, tutorialDataStage21));
        tutorialList.Add(new Tutorial(22, tutorialDataStage22));
        tutorialList.Add(new Tutorial(25, tutorialDataStage25));
        tutorialList.Add(new Tutorial(27, tutorialDataStage27));
    }

    void StageSettingInitialize()
    {
        stageSettingController.Initialize();
        SetStageBackground();
        // Starts on the stage info panel. ChangeDisplay also turns the blocking collider off.
        ChangeDisplay(settingStatus.home);

        int stageLevel = 0;
        // Special stages are numbered from the border: with selectStageLevel 105 and
        // specialStageBorder 100 the label reads "すてーじ05". Any other area type leaves stageLevel
        // at 0. The "00" format pads to two digits but prints larger numbers in full.
        switch (HomeMenuManager.currentAreaType)
        {
            case GameData.AreaType.normal:
                stageLevel = HomeMenuManager.selectStageLevel;
                break;
            case GameData.AreaType.special:
                stageLevel = HomeMenuManager.selectStageLevel - GameData.Instance.specialStageBorder;
                break;
        }

        stageIndexLabel.text = "すてーじ" + stageLevel.ToString("00");
        catButtonLabel.text = "ねこをみる";

        //カード情報を反映
        score.text = UserData.Instance.stage[HomeMenuManager.selectStageLevel].hiscore.ToString();
        // Caught pins are shown as caught cats out of the stage total, for example 7/10. The
        // perfect icon appears only when the two are equal, such as 10/10.
        int catCount = UserData.Instance.stage[HomeMenuManager.selectStageLevel].pins;
        int totalPinCount = LevelDataUtility.GetTotalPin(HomeMenuManager.selectStageLevel);
        getCatCount.text = catCount.ToString() + "/" + totalPinCount.ToString();
        perfectIcon.gameObject.SetActive(catCount == totalPinCount);
        if (UserData.Instance.stage[HomeMenuManager.selectStageLevel].extraCleard)
        {
            extraMissionStatus.text = "達成!";
            extraMissionIcon.spriteName = "stamp";
        }
        else
        {
            extraMissionStatus.text = "未達成";
            extraMissionIcon.spriteName = "stamp_blank";
        }
        SetStar(UserData.Instance.stage[HomeMenuManager.selectStageLevel].stars);

        // Without a Facebook login no ranking is requested; a message takes its place.
        if (FB.IsLoggedIn)
        {
            noFBLoginRankingMessage.SetActive(false);

            //ランキング作成
            CreateRanking();
        }
        else
        {
            noFBLoginRankingMessage.SetActive(true);
        }

        GooglePlayAchievement();
        // Setup is finished, so the blocking collider is removed and the screen accepts taps.
        ChangeCollider(false);
    }

    void GooglePlayAchievement()
    {
        // Reads the pending achievement flags left for this screen and reports each one to Google
        // Play. Erase runs after reporting so the same new card or perfect is not sent again on
        // the next visit.
        BowlingAchievement achievement = BowlingAchievement.Find();
        if (achievement != null)
        {
            if (achievement.newCard)
            {
                //カードコンプリート
                SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_CARD_COMPLETE", null);
                //4枚集めた
                SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("ACHIEVEMENT_ID_CARD_4_COLLECT", 1, null);
                //8枚集めた
                SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("ACHIEVEMENT_ID_CARD_8_COLLECT", 1, null);
            }
            if (achievement.newPerfect)
            {
                //4コンプリート
                SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_PERFECT_4", null);
                SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("ACHIEVEMENT_ID_PERFECT_8", 1, null);
                SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayIncrementAchievement("ACHIEVEMENT_ID_PERFECT_12", 1, null);
            }
            achievement.Erase();
        }
    }

    void CreateRanking()
    {
        StartCoroutine("RequestRanking");
    }

    IEnumerator RequestRanking()
    {
        // Starts the ranking load for the selected stage, then polls isLoading once per frame
        // until it finishes before the ranking UI is built.
        RankingData.Instance.Load(HomeMenuManager.selectStageLevel);
        while (RankingData.Instance.isLoading)
        {
            yield return null;
        }

        // OnPresentClick is the handler for the present button on each ranking entry; the
        // completion callback does nothing.
        SingletonMonoBehaviour<RankingManager>.Instance.CreateRanking(OnPresentClick, CreateRankingComplete);
    }

    void CreateRankingComplete()
    {

    }

    void OnPresentClick(RankingData.RankingDataDetail value)
    {
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;
        TinyAudio.PlaySE(SEKettei);
        presentTarget_ = value;

        // Energy is given to one friend per tap, so the request list holds a single entry with
        // that friend's Facebook id.
        NetworkHelper.PutGiveEnergy.PostList[] postList = new NetworkHelper.PutGiveEnergy.PostList[1];
        postList[0] = new NetworkHelper.PutGiveEnergy.PostList();
        postList[0].friend_id = value.facebookId;

        // Turns off escape handling in the dialog manager and shows the connecting indicator while
        // the request runs. The Error, Maintenance and Title callbacks each end in PlayEnd.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
        putGiveEnergyController.RequestPutGiveEnergy(postList, PutGiveEnergyComplete, Error, Maintenance, Title);
    }

    void PutGiveEnergyComplete()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        SingletonMonoBehaviour<RankingManager>.Instance.OnFinishedPresent(presentTarget_.facebookId);
        // Waits half a second before showing the confirmation. PlayEnd is deferred until that
        // dialog closes, so input stays blocked until then.
        StartCoroutine("OpenPresentWindowWait");
    }

    IEnumerator OpenPresentWindowWait()
    {
        yield return new WaitForSeconds(0.5f);
        OpenPresentWindow();
        yield return null;
    }

    void OpenPresentWindow()
    {
        var detail = new MenuCommonDialog.Detail();
        detail.title = string.Empty;
        detail.message = "[000000]行動力を1つ\nプレゼントしたにゃ！";
        detail.type = MenuCommonDialog.ButtonType.OKOnly;
        detail.onCloseComplete = OpenPresentWindowEnd;
        detail.position = -300.0f;
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
    }

    void OpenPresentWindowEnd()
    {
        PlayEnd();
    }

    //***以下はイベントによる挙動***

    public void OnClickStageIndex()
    {
        ChangeCollider(true);
        TinyAudio.PlaySE(SEKettei);
        ChangeDisplay(settingStatus.home);
    }

    public void OnClickCatLook()
    {
        ChangeCollider(true);
        TinyAudio.PlaySE(SEKettei);
        ChangeDisplay(settingStatus.character);
    }

    /// <summary>
    /// Switches panels by depth order as well as position. catContentsPanel depth 100 draws the cat
    /// list above the stage info, and depth 30 puts it back.
    /// </summary>
    void ChangeDisplay(settingStatus status)
    {
        switch (status)
        {
            case settingStatus.home:
                stageInfoRoot.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                catShowRoot.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
                catContents.SetActive(false);
                catContentsPanel.depth = 30;
                break;
            case settingStatus.character:
                stageInfoRoot.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
                catShowRoot.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                catContents.SetActive(true);
                catContentsPanel.depth = 100;
                break;
            default:
                catContents.SetActive(false);
                catContentsPanel.depth = 30;
                break;
        }
        ChangeCollider(false);
    }

    //***情報画面の表示更新***

    public void OnClickScoreButton()
    {
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;

        ChangeCollider(true);
        TinyAudio.PlaySE(SEKettei);

        // Picks ScoreTable.Type 2 when the extra mission of the stage is cleared, otherwise 1, so
        // the dialog shows the matching score table.
        var scoreTableType = (ScoreTable.Type)(UserData.Instance.stage[HomeMenuManager.selectStageLevel].extraCleard ? 2 : 1);
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowScoreTableDialog(HomeMenuManager.selectStageLevel, scoreTableType, CloseScoreTableDialog);
    }

    void CloseScoreTableDialog()
    {
        PlayEnd();
    }

    //ステージ選択へ戻る
    public void OnClickBackButton()
    {
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;
        TinyAudio.PlaySE(SEKettei);
        // Unlike the Escape path, this sets isPlaying_ first. ClickBackButtonEnd therefore calls
        // PlayEnd after popping the level.
        SingletonMonoBehaviour<TransitionCollider>.Instance.Play(ClickBackButtonEnd);
    }

    void ClickBackButtonEnd()
    {
        if (!OnAppPass_)
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
        FiveAdHelper.StopLoading();
        LoadLevelHelper.PopLevel(1);
        PlayEnd();
    }

    public void ClickCharacter(TypeCharacter id)
    {
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;
        TinyAudio.PlaySE(SEKettei);
        // Loads the body texture for the tapped cat and hands it to the character dialog, which
        // calls PlayEnd when it closes.
        targetTexture_ = GetTextureBody(id);

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowCharacterSelectDialog(id, targetTexture_, PlayEnd);

    }

    //ボーリング開始
    public void StartBowling()
    {
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;
        ChangeCollider(true);
        TinyAudio.PlaySE(SEKettei);

        // Ad preloading stops before the stage-start request, because a successful start leaves
        // the scene.
        FiveAdHelper.StopLoading();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
        // On success the chain runs GetEvent, then GetEventCat, then StartBowlingComplete and
        // PlayBowling. NoActionPoint is called instead when the server reports no action points.
        putStageStartController.RequestStageStart(HomeMenuManager.selectStageLevel, GetEvent, NoActionPoint, Error, Maintenance, Title);
    }

    void GetEvent()
    {
        getEventListController.RequestGetEventList(GetEventCat, Error, Maintenance, Title);
    }

    void GetEventCat()
    {
        // The campaign cat list is fetched only while a CatSale event exists; otherwise bowling
        // starts directly.
        var eventDetail = GameData.Instance.eventData.GetEventDataDetail(TypeEvent.CatSale.ToIndex());
        if (eventDetail != null)
        {
            getCampaignCatListController.RequestGetCampaignCatList(StartBowlingComplete, Error, Maintenance, Title);
        }
        else
        {
            StartBowlingComplete();
        }
    }

    void StartBowlingComplete()
    {
        PlayBowling();
    }

    void NoActionPoint()
    {
        // Clears the connecting state but leaves isPlaying_ true, because the recovery dialog flow
        // ends the action itself.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        OpenEnergyRecoveryDialog();
    }

    void OpenEnergyRecoveryDialog()
    {
        energyRecoveryFlag_ = false;
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowNoActionPointDialog(NoActionPointYes, NoActionPointNo, OpenEnergyRecoveryDialogClose);
    }
    void OpenEnergyRecoveryDialogClose()
    {
        // Yes leads through the recovery request to PlayEnd. No or a plain close tries an
        // interstitial ad, which falls back to PlayEnd when none is ready.
        if (energyRecoveryFlag_)
        {
            PlayEnd();
        }
        else
        {
            PlayFiveAd();
        }
    }
    void NoActionPointNo()
    {
        KPIHelper.AddDialog("NoActionPointDialog", "No", "StageDetail");
        KPIHelper.Send();
    }

    void NoActionPointYes()
    {
        energyRecoveryFlag_ = true;
        KPIHelper.AddDialog("NoActionPointDialog", "Yes", "StageDetail");
        KPIHelper.Send();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);

        // OnAppPass_ chooses what appears when the recovery fails for lack of gems: a plain no-gem
        // dialog, or a combined dialog that offers to buy gems.
        if (OnAppPass_)
        {
            putEnergyRecoveryController.RequestPutEnergyRecovery(EnergyRecovery, OpenNoGemDialog, Error, Maintenance, Title);
        }
        else
        {
            putEnergyRecoveryController.RequestPutEnergyRecovery(EnergyRecovery, OpenNoActionPointAndNoGemDialog, Error, Maintenance, Title);
        }
    }

    //行動力回復処理成功
    void EnergyRecovery()
    {
        var detail = new MenuCommonDialog.Detail();
        detail.title = "[E85D86]行動力回復！";
        // The {0:G} placeholder prints actionPointMax, the value the action points were restored
        // to.
        detail.message = string.Format("[E85D86]行動力[000000]を[FF8C00]{0:G}[000000]に回復したにゃ!", UserData.Instance.actionPointMax);
        detail.type = MenuCommonDialog.ButtonType.OKOnly;
        detail.onCloseComplete = EnergyRecoveryComplete;
        detail.position = -300.0f;

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
    }

    void EnergyRecoveryComplete()
    {
        PlayEnd();
    }

    void OpenNoGemDialog()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        // Closes into OpenNoGemDialogClose, which reads buyGemFlag_ even though this dialog does
        // not reset it.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowNoGemDialog(OpenNoGemDialogClose);
    }

    void OpenNoActionPointAndNoGemDialog()
    {
        buyGemFlag_ = false;
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowNoActionPointAndNoGemDialog(BuyGemYes, BuyGemNo, NoActionPointAndNoGemDialog.state.stagesetting, OpenNoGemDialogClose);
    }
    void OpenNoGemDialogClose()
    {
        if (buyGemFlag_)
        {
            PlayEnd();
        }
        else
        {
            PlayFiveAd();
        }
    }
    void BuyGemYes()
    {
        buyGemFlag_ = true;

        KPIHelper.AddDialog("NoActionPointAndNoGemDialog", "Yes", "StageDetail");
        KPIHelper.Send();

        // Opening the shop makes the close handler call PlayEnd rather than showing an ad.
        OpenShopDialog();
    }
    void BuyGemNo()
    {
        KPIHelper.AddDialog("NoActionPointAndNoGemDialog", "No", "StageDetail");
        KPIHelper.Send();
    }

    void OpenShopDialog()
    {
        FiveAdHelper.StopLoading();
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowShopDialog(OpenShopDialogComplete);
    }

    void OpenShopDialogComplete()
    {
        // Refreshes the gem header after the shop closes, ends the blocked state and restarts ad
        // preloading, which was stopped when the shop opened.
        SingletonMonoBehaviour<HeaderGem>.Instance.UpdateGem();
        PlayEnd();

        FiveAdHelper.StartLoading();
    }

    void PlayBowling()
    {
        var data = MasterData.stages.FindByLevel(HomeMenuManager.selectStageLevel);
        var gameTutorial = UserData.Instance.gameTutorial[HomeMenuManager.selectStageLevel];

        // A tutorial is shown only when it is not yet confirmed and belongs to the most recently
        // unlocked stage. The first matching list entry is placed, and confirm is set so it is not
        // shown again.
        if (gameTutorial != null && !gameTutorial.confirm && gameTutorial.stageid == UserData.Instance.confirmedUnlockStageLevel)
        {
            foreach (Tutorial tutorial in tutorialList)
            {
                if (gameTutorial.stageid == tutorial.stageid)
                {
                    SingletonMonoBehaviour<TutorialDialog>.Instance.Place(tutorial.tutorialData);
                    gameTutorial.confirm = true;
                    break;
                }
            }
        }

        //表示準備
        bool isSpecialStage = HomeMenuManager.currentAreaType != GameData.AreaType.normal ? true : false;
        ExtraMission.State extraState = UserData.Instance.stage[HomeMenuManager.selectStageLevel].extraCleard ? ExtraMission.State.Completed : ExtraMission.State.Unlocked;
        // Compares the pins already caught, as returned by the stage-start response, with the
        // stage total to mark a perfect stage.
        bool stageCatchPerfect = (LevelDataUtility.GetTotalPin(HomeMenuManager.selectStageLevel) == putStageStartController.stageStartResponse.getPin) ? true : false;
        // Hands the level data, score table, the two cards from the stage-start response, the
        // selected card id, the extra mission state and the flags to LevelDetailObject for the
        // Bowling scene to use.
        LevelDetailObject.Place(HomeMenuManager.selectStageLevel, data.levelData, data.scoreTable, new []{ putStageStartController.stageStartResponse.card1, putStageStartController.stageStartResponse.card2}, putStageStartController.stageStartResponse.cardId, extraState, isSpecialStage, stageCatchPerfect);

        //プレイ
        if (MasterData.stages.FindByLevel(HomeMenuManager.selectStageLevel) != null)
        {
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
            SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
            // Clears the connecting state and plays the transition. TransionFinish then pushes the
            // Bowling scene; without stage data the screen just unblocks.
            SingletonMonoBehaviour<TransitionCollider>.Instance.Play(TransionFinish);
        }
        else
        {
            PlayEnd();
        }
    }
    void TransionFinish()
    {
        if (!OnAppPass_)
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
        // Pushes rather than pops, so leaving Bowling returns to this screen.
        LoadLevelHelper.PushLevel("Bowling");
    }

    void ChangeCollider(bool flg)
    {
        colliderAll.SetActive(flg);
    }

    void SetStageBackground() // 背景画像変更(必須)
    {
        var data = MasterData.stages.FindByLevel(HomeMenuManager.selectStageLevel);

        // Stage tips are looked up by the stage's id; when none exists a default line is shown.
        var stageTip = MasterData.stagetips[data.id];
        stageDescription.text = stageTip != null ? stageTip.description : "とにかくがんばるにゃ！";

        // For an area type not listed below, type stays null and is assigned to the sprite as is.
        string type = null;
        switch (data.levelData.typeArea)
        {
            case TypeArea.City:
                type = "stageview_street";
                break;
            case TypeArea.Factory:
                type = "stageview_factory";
                break;
            case TypeArea.Island:
                type = "stageview_resort";
                break;
            case TypeArea.IceCave:
                type = "stageview_icecave";
                break;
            case TypeArea.Castle:
                type = "stageview_castle";
                break;
            default:
                break;
        }
        // During the NoActionPointForSpecialStage event, special stages use the "_01" variant of
        // each area background.
        if (HomeMenuManager.currentAreaType == GameData.AreaType.special && GameData.Instance.eventData.IsEvent(TypeEvent.NoActionPointForSpecialStage.ToIndex()))
        {
            switch (data.levelData.typeArea)
            {
                case TypeArea.City:
                    type = "stageview_street_01";
                    break;
                case TypeArea.Factory:
                    type = "stageview_factory_01";
                    break;
                case TypeArea.Island:
                    type = "stageview_resort_01";
                    break;
                case TypeArea.IceCave:
                    type = "stageview_icecave_01";
                    break;
                case TypeArea.Castle:
                    type = "stageview_castle_01";
                    break;
                default:
                    break;
            }
        }
      
        stageBackground.spriteName = type;
        stageBackgroundButton.normalSprite = type;
        // Resizes the sprite to the native size of the newly chosen image.
        stageBackground.MakePixelPerfect();

    }

    Texture GetTextureBody(TypeCharacter id)
    {
        // Builds the resource path from the two-digit character index, so index 7 loads
        // "Character/body/catbody_07_a". The as-cast yields null if the asset is missing or not a
        // Texture.
        string numStr = id.ToIndex().ToString("D2");
        string path = null;

        path = "Character/body/catbody_" + numStr + "_a";

        return Resources.Load(path) as Texture;
    }

    void SetStar(int num = 0)
    {
        //一旦初期化
        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);

        switch (num)
        {
            case 1:
                star1.gameObject.SetActive(true);
                break;
            case 2:

                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                break;
            case 3:
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
                break;
            default:
                break;
        }

    }

    void UpdateCatAmount()
    {
        // Called through HeaderPost's CatUpdate callback; refreshes the amount shown on each
        // character entry.
        foreach (var cat in stageSettingController.stateCharacterList)
        {
            cat.UpdateAmount();
        }
    }

    /// <summary>
    /// Title, Error and Maintenance are the shared failure callbacks for every request here. Each
    /// shows its dialog and then unblocks input through PlayEnd.
    /// </summary>
    void Title()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
        PlayEnd();
    }
    void Error()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
        PlayEnd();
    }
    void Maintenance()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
        PlayEnd();
    }

    void PlayEnd()
    {
        // Every action flow ends here. It restores escape handling, hides the indicator, removes
        // the input-blocking collider and clears isPlaying_.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
        ChangeCollider(false);
        isPlaying_ = false;
    }

    void PlayFiveAd()
    {
        // With no interstitial ready the action ends at once. Otherwise isPlaying_ stays true
        // until OnInterstitialClosed calls PlayEnd, and the ad's sound follows the BGM option.
        if (!FiveAdHelper.IsReadyForInterstitial())
        {
            PlayEnd();
            return;
        }

        isPlaying_ = true;
        FiveAdHelper.EnableSound(UserData.Instance.userOption.enableBGM);
        FiveAdHelper.ShowInterstitial();
    }

    void OnInterstitialClosed(string slotId)
    {
        FiveAdHelper.StartLoading();
        PlayEnd();
    }

    void OnInterstitialTapped(string slotId)
    {
        FiveAdHelper.StartLoading();
        PlayEnd();
    }

    void OnEnable()
    {
        // Subscribes to the interstitial-closed event while enabled. OnDisable removes the handler
        // so the static listener does not call into a disabled manager.
        FiveAdHelper.listener.interstitialClosed += OnInterstitialClosed;
    }

    void OnDisable()
    {
        FiveAdHelper.listener.interstitialClosed -= OnInterstitialClosed;
    }

    /// <summary>
    /// Pairs a stage id with its tutorial pages; both are fixed at construction.
    /// </summary>
    public class Tutorial
    {
        public int stageid { get; private set; }
        public TutorialData[] tutorialData { get; private set; }

        public Tutorial(int id, TutorialData[] data)
        {
            stageid = id;
            tutorialData = data;
        }
    }

}

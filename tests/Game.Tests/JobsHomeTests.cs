// Jobs J7-J15: the maintenance scene, the story comic and the home map, driven through the game's own
// scene scripts on GameObjects built as the scenes would hold them, against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>Builds scene objects and logs a player in through the game's own controllers.</summary>
public static class HomeScene
{
	/// <summary>Engine.Reset plus the game's plain-C# singletons and statics that outlive a scene.</summary>
	public static void Reset()
	{
		Engine.Reset();
		typeof(UserData).GetField("sharedInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(GameData).GetField("sharedInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(TinyAudio).GetField("sharedInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		foreach (FieldInfo f in typeof(MasterData).GetFields(BindingFlags.Public | BindingFlags.Static))
			f.SetValue(null, null);
		LoadLevelHelper.Clear();
		HomeMenuManager.currentAreaType = GameData.AreaType.normal;
		HomeMenuManager.selectStageLevel = 0;
		HomeMenuManager.specialClear = false;
	}

	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	/// <summary>Prefabs live under an inactive holder: never awake, copied by Instantiate as a scene would.</summary>
	static GameObject prefabs;
	public static GameObject Prefab(string name)
	{
		if (prefabs == null) prefabs = Go("Prefabs", null, false);
		return Go(name, prefabs);
	}

	/// <summary>A dialog prefab: T, a collider and HomeMenuDialogBase whose scale tween reports its end to it.</summary>
	public static GameObject Dialog<T>(out T dialog) where T : Component
	{
		GameObject go = Prefab(typeof(T).Name);
		go.AddComponent<BoxCollider>();
		HomeMenuDialogBase db = go.AddComponent<HomeMenuDialogBase>();
		db.tweenScale = go.AddComponent<TweenScale>();
		db.tweenAlpha = go.AddComponent<TweenAlpha>();
		db.tweenScale.duration = db.tweenAlpha.duration = 0.2f;
		db.tweenScale.onFinished.Add(new EventDelegate(db, "OnCompleteScale"));
		dialog = go.AddComponent<T>();
		Set(dialog, "dialogBase", db);
		return go;
	}

	/// <summary>The shared UI of the menu scenes: dialog manager, connecting indicator, transition.</summary>
	public static HomeMenuDialogManager Ui()
	{
		GameObject uiRoot = Go("UI Root");
		uiRoot.AddComponent<UIRoot>();
		GameObject dm = Go("HomeMenuDialogManager", null, false);
		HomeMenuDialogManager manager = dm.AddComponent<HomeMenuDialogManager>();
		manager.uiRoot = uiRoot;
		manager.alphaPanel = Go("AlphaPanel", uiRoot);
		manager.alphaPanel.AddComponent<UIPanel>();
		manager.alphaPanel.AddComponent<TweenAlpha>();
		MenuCommonDialog common;
		manager.prefabMenuCommonDialog = Dialog(out common);
		InformationDialog info;
		manager.prefabInformationDialog = Dialog(out info);
		foreach (string anchor in new[] { "topObject", "bottomObject", "leftObject", "rightObject" })
			Set(info, anchor, Go(anchor, info.gameObject));
		info.banner = Go("banner", info.gameObject);
		info.view = info.gameObject.AddComponent<WebViewObject>();
		dm.SetActive(true);

		ConnectingIndicator indicator = Add<ConnectingIndicator>("ConnectingIndicator");
		foreach (string part in new[] { "rootObject", "maskCollider", "background", "progress" })
			Set(indicator, part, Go(part, indicator.gameObject));
		Set(indicator, "progressBar", indicator.gameObject.AddComponent<UIProgressBar>());

		GameObject tc = Go("TransitionCollider", null, false);
		tc.AddComponent<BoxCollider>();
		TransitionFootStamp stamp = tc.AddComponent<TransitionFootStamp>();
		stamp.RootFootStamp = Go("FootStamp", tc);
		stamp.RootFootStamp.AddComponent<Animation>();
		tc.AddComponent<TransitionCollider>().transition = stamp;
		tc.SetActive(true);
		return manager;
	}

	static readonly string[] bundles = { "BowlingArea", "BowlingSpecialArea", "BowlingStages", "BowlingStagesReward", "BowlingStagesTips",
		"MasterCard", "MasterCardStage", "MasterCharacter", "MasterPayment", "MasterScore" };

	/// <summary>
	/// A new player's login as the title does it: post_entry, post_login, get_asset_version, the master-data
	/// bundles into MasterData, get_user_data into UserData. Returns the server's record of the player.
	/// </summary>
	public static User Login(GameServerHost host)
	{
		GameObject net = Go("Network");
		UserData.Instance.platformId = Guid.NewGuid().ToString();
		UserData.Instance.uuId = Guid.NewGuid().ToString();
		bool done = false, failed = false;
		Action ok = () => done = true, fail = () => failed = true;
		Action<Action<Action>> run = request => {
			done = false;
			request(ok);
			Assert.True(Engine.RunUntil(() => done || failed));
			Assert.False(failed);
		};

		run(k => net.AddComponent<PostEntryContolloer>().RequestPostEntry(UserData.Instance.platformId, UserData.Instance.uuId, k, fail, fail, fail));
		run(k => net.AddComponent<PostLoginController>().RequestPostLogin(UserData.Instance.platformId, UserData.Instance.uuId, k, fail, fail, fail));
		GetAssetVersionController versions = net.AddComponent<GetAssetVersionController>();
		run(k => versions.RequestGetAssetVersion(k, fail, fail, fail));
		AssetBundleLoader.SetServerURL("https://assets.example/bowling/asset/android/");
		AssetBundleLoader.SetVersions(versions.assetVersionData);
		foreach (string name in bundles)
			run(k => AssetBundleLoader.Request(name, entry => {
				Assert.True(entry.isValid, name);
				object asset = entry.assetBundle.mainAsset;
				switch (name) {
				case "BowlingArea": MasterData.area = (BowlingArea)asset; break;
				case "BowlingSpecialArea": MasterData.specialarea = (BowlingArea)asset; break;
				case "BowlingStages": MasterData.stages = (BowlingStages)asset; break;
				case "BowlingStagesReward": MasterData.reward = (BowlingStagesReward)asset; break;
				case "BowlingStagesTips": MasterData.stagetips = (BowlingStagesTips)asset; break;
				case "MasterCard": MasterData.card = (MasterCard)asset; break;
				case "MasterCardStage": MasterData.cardstage = (MasterCardStage)asset; break;
				case "MasterCharacter": MasterData.character = (MasterCharacter)asset; break;
				case "MasterPayment": MasterData.payment = (MasterPayment)asset; break;
				case "MasterScore": MasterData.score = (MasterScore)asset; break;
				}
				k();
			}));
		GetUserDataController userData = net.AddComponent<GetUserDataController>();
		userData.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, null, null);
		run(k => userData.RequestGetUserData(k, fail, fail, fail));
		UnityEngine.Object.Destroy(net);
		Engine.Step();
		return host.Users[(uint)UserData.Instance.userId];
	}

	/// <summary>A stage icon prefab with the parts StageDetailController and its icon controllers set.</summary>
	static GameObject StagePrefab()
	{
		GameObject go = Prefab("StageDetail");
		go.AddComponent<BoxCollider>();
		StageDetailController stage = go.AddComponent<StageDetailController>();
		stage.tweenScale = go.AddComponent<TweenScale>();
		stage.tweenScale.enabled = false;
		stage.scrollView = go.AddComponent<UIDragScrollView>();
		stage.stageTitle = Add<StageTitleController>("Title", go);
		stage.stageTitle.boardSprite = Add<UISprite>("board", stage.stageTitle.gameObject);
		stage.stageTitle.label = Add<UILabel>("label", stage.stageTitle.gameObject);
		AreaIconController icon = stage.areaIconController = Add<AreaIconController>("AreaIcon", go);
		icon.scaleObject = Go("scale", icon.gameObject);
		icon.spriteStage = Add<UISprite>("stage", icon.gameObject);
		icon.spriteBackground = Add<UISprite>("background", icon.gameObject);
		icon.unlockSpecialBoard = Go("unlockSpecialBoard", icon.gameObject);
		icon.cardAmount = Add<UILabel>("cardAmount", icon.unlockSpecialBoard);
		icon.unlockNormalBoard = Go("unlockNormalBoard", icon.gameObject);
		icon.needStar = Add<UILabel>("needStar", icon.unlockNormalBoard);
		stage.stageStar = new AchievementStar[3];
		for (int i = 0; i < 3; i++) {
			stage.stageStar[i] = Add<AchievementStar>("star" + i, go);
			stage.stageStar[i].sprite = stage.stageStar[i].gameObject.AddComponent<UISprite>();
		}
		stage.Road = Go("Road", go);
		stage.RoadSprite = stage.Road.AddComponent<UISprite>();
		stage.UserIconPosition = Go("UserIconPosition", Go("UserIcons", go));
		FriendIconController friend = stage.friendIconController = Add<FriendIconController>("FriendIcon", go);
		friend.userIcon = Add<UISprite>("icon", friend.gameObject);
		friend.framesprite = Add<UISprite>("frame", friend.gameObject);
		friend.framebutton = friend.framesprite.gameObject.AddComponent<UIButton>();
		return go;
	}

	/// <summary>
	/// The HomeMenu scene: HomeMenuManager with its map (Area / Grid / StageController), header, arrows and
	/// the two request controllers, plus the menu UI. Inactive until the caller activates it (Awake, then Start).
	/// </summary>
	public static HomeMenuManager Home(HomeMenuDialogManager ui)
	{
		GameObject go = Go("HomeMenuManager", null, false);
		HomeMenuManager home = go.AddComponent<HomeMenuManager>();
		home.UIRoot = ui.uiRoot;
		home.Area = Go("Area");
		home.Area.AddComponent<UIPanel>();
		home.AreaScrollView = home.Area.AddComponent<UIScrollView>();
		StageController stages = Add<StageController>("Stages", Go("Grid", home.Area));
		stages.Area = home.Area;
		stages.ScrollView = stages.gameObject.AddComponent<UIDragScrollView>();
		stages.Camera = Add<Camera>("MapCamera").gameObject;
		stages.moveTopObject = Go("MoveTop", home.Area);
		stages.StageDetailPrefab = StagePrefab();
		stages.UserIconPrefab = Prefab("UserIcon");
		stages.UserIconPrefab.AddComponent<UserIconController>().icon = stages.UserIconPrefab.AddComponent<UISprite>();
		stages.StoryLinePrefab = Prefab("StoryLine");
		stages.StoryLinePrefab.AddComponent<StoryLineContents>().sprite = stages.StoryLinePrefab.AddComponent<UISprite>();
		home.homeAccessory = Go("homeAccessory");
		home.homeCollider = Go("homeCollider");
		home.headerAreaIndex = Add<UILabel>("headerAreaIndex");
		home.cameraBackGround = Add<Camera>("BackGroundCamera");
		home.NextButton = Go("Next");
		home.NextButton.AddComponent<BoxCollider>();
		home.PrevButton = Go("Prev");
		home.PrevButton.AddComponent<BoxCollider>();
		home.areaTypeChangeButtonSprite = Add<UISprite>("ChangeAreaType");
		home.areaTypeChangeButton = home.areaTypeChangeButtonSprite.gameObject.AddComponent<UIButton>();
		EventBannerManager banner = Add<EventBannerManager>("EventBanner");
		Set(banner, "BannerTop", Go("BannerTop", banner.gameObject));
		Set(banner, "BannerBottom", Go("BannerBottom", banner.gameObject));
		Set(home, "eventBannerManager", banner);
		home.normalAreaBG = Go("normalAreaBG");
		home.specialAreaBG = Go("specialAreaBG");
		home.putCheckEnergyController = Add<PutCheckEnergyController>("PutCheckEnergyController");
		home.putLoginBonusController = Add<PutLoginBonusController>("PutLoginBonusController");
		home.debugUserIDLabel = Add<UILabel>("debugUserID");
		// Placed by the boot scene and kept across scenes.
		GameObject ad = Go("AdMobManager", null, false);
		AdMobManager adMob = ad.AddComponent<AdMobManager>();
		adMob.nendAdBanner = Add<NendAdBanner>("NendAdBanner", ad);
		adMob.adMobData = new AdMobManager.AdMobData[0];
		ad.SetActive(true);
		return home;
	}

	/// <summary>Names of the stage icons on the map, in order.</summary>
	public static string[] StageNames()
	{
		return GameObject.Find("Stages/Contents").transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("Stage")).ToArray();
	}

	public static void NoErrors()
	{
		Assert.DoesNotContain(Engine.Logs, l => l.Contains("Exception"));
	}
}

public class JobsHomeTests : IDisposable
{
	readonly ServerFixture server = new ServerFixture();

	public JobsHomeTests() { HomeScene.Reset(); }

	public void Dispose()
	{
		HomeScene.Reset();
		server.Dispose();
	}

	// ---- Maintenance scene

	MaintenanceManager Maintenance()
	{
		HomeScene.Ui();
		GameObject go = HomeScene.Go("MaintenanceManager", null, false);
		MaintenanceManager manager = go.AddComponent<MaintenanceManager>();
		manager.message = HomeScene.Add<UILabel>("message");
		manager.maintenanceController = HomeScene.Add<MaintenanceController>("MaintenanceController");
		go.SetActive(true);
		return manager;
	}

	[Fact]
	public void J7_MaintenanceNoticeShowsTheServersTextAndRefreshes()
	{
		server.Host.MaintenanceStatus = 1;
		server.Host.MaintenanceBody = "10:00まで";
		MaintenanceManager manager = Maintenance();

		Assert.True(Engine.RunUntil(() => manager.message.text == "10:00まで"));
		Assert.True(manager.maintenanceController.maintenanceStatus);
		Assert.True(HomeMenuDialogManager.Instance.isEscape);

		server.Host.MaintenanceBody = "12:00まで";
		manager.OnClickUpdate();
		Assert.True(Engine.RunUntil(() => manager.message.text == "12:00まで"));
		HomeScene.NoErrors();
	}

	[Fact]
	public void J8_NewsFromMaintenanceOpensTheNoticePage()
	{
		MaintenanceManager manager = Maintenance();
		Engine.Step(2);

		manager.OnClickOpenInfomation();
		WebViewObject view = null;
		Assert.True(Engine.RunUntil(() => (view = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject))) != null && view.url != null, 5f));
		Assert.Equal("http://notice.example/bowling/api/get_page_notice_list.php", view.url);
		Assert.True(HomeMenuDialogManager.Instance.isOpen);

		view.GetComponent<InformationDialog>().OnClickClose();
		Assert.True(Engine.RunUntil(() => !HomeMenuDialogManager.Instance.isOpen, 5f));
		HomeScene.NoErrors();
	}

	[Fact]
	public void J9_BackToTheTitleAfterTheTransition()
	{
		MaintenanceManager manager = Maintenance();
		Engine.Step(2);

		manager.OnClickGoLogin();
		Assert.True(TransitionCollider.Instance.isPlaying_);
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal(new[] { "Login" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	// ---- StoryLine scene

	StoryLineManager Story(int area)
	{
		HomeScene.Ui();
		UserData.Instance.currentArea = area;
		GameObject go = HomeScene.Go("StoryLineManager", null, false);
		StoryLineManager story = go.AddComponent<StoryLineManager>();
		story.storyLine = HomeScene.Add<UITexture>("storyLine");
		story.window = HomeScene.Go("window");
		story.page = HomeScene.Add<UILabel>("page");
		story.omakeLabel = HomeScene.Add<UILabel>("omakeLabel");
		story.typewriter = HomeScene.Prefab("typewriter");
		story.typewriter.AddComponent<UILabel>();
		story.typewriter.AddComponent<TypewriterEffect>();
		go.SetActive(true);
		Engine.Step();
		return story;
	}

	[Fact]
	public void J10_OpeningComicTypesEachPageThenGoesHome()
	{
		StoryLineManager story = Story(0);
		Assert.Equal("opening_01", story.storyLine.mainTexture.name);
		Assert.Equal("1/5", story.page.text);
		UILabel first = story.window.transform.Find("story0").GetComponent<UILabel>();
		Assert.True(first.gameObject.activeSelf);

		// First tap completes the typing, the second turns the page.
		story.OnClickNext();
		Engine.Step();
		Assert.StartsWith("みっちりする事が大好きな", first.text);
		story.OnClickNext();
		Engine.Step(10);
		Assert.Equal("2/5", story.page.text);
		Assert.Equal("opening_02", story.storyLine.mainTexture.name);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(story.window.transform.Find("story1").gameObject.activeSelf);

		for (int page = 2; page <= 5; page++) {
			story.OnClickMessageWindow();
			Engine.Step();
			story.OnClickNext();
			Engine.Step(10);
		}
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal(new[] { "HomeMenu" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	[Fact]
	public void J10_AreaComicHasFourPagesAndSkipGoesHome()
	{
		StoryLineManager story = Story(3);
		Assert.Equal("factory_01", story.storyLine.mainTexture.name);
		Assert.Equal("1/4", story.page.text);
		Assert.True(story.omakeLabel.enabled);
		Assert.Contains("お菓子工場", story.omakeLabel.text);

		story.OnClickNext();
		Assert.Equal("2/4", story.page.text);
		Assert.Equal("factory_02", story.storyLine.mainTexture.name);
		story.OnClickSkip();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal(new[] { "HomeMenu" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	// ---- HomeMenu scene

	/// <summary>A logged-in player (tutorial seen) arrived on the home map, its start-up chain finished.</summary>
	HomeMenuManager Arrived(HomeMenuDialogManager ui = null)
	{
		HomeScene.Login(server.Host);
		UserData.Instance.tutorialHomeMenuFirstPlay = false;
		HomeMenuManager home = HomeScene.Home(ui ?? HomeScene.Ui());
		home.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => !home.homeCollider.activeSelf, 10f));
		return home;
	}

	static StageDetailController Stage(int level)
	{
		return GameObject.Find("Stage" + level).GetComponent<StageDetailController>();
	}

	[Fact]
	public void J11_ArrivingHomeChecksEnergyAndBuildsTheFirstArea()
	{
		User user = HomeScene.Login(server.Host);
		// The tutorial already seen; 2 action points left on the server since the login.
		UserData.Instance.tutorialHomeMenuFirstPlay = false;
		user.Energy = 2;
		user.EnergyChangeDate = DateTime.Now;
		HomeMenuManager home = HomeScene.Home(HomeScene.Ui());
		home.gameObject.SetActive(true);

		Assert.True(Engine.RunUntil(() => !home.homeCollider.activeSelf && UserData.Instance.userActionPoint.Value == 2, 10f));
		Assert.Equal(new[] { "Stage1", "Stage2", "Stage3", "Stage4" }, HomeScene.StageNames());
		Assert.Equal("えりあ1", home.headerAreaIndex.text);
		Assert.Equal(1, UserData.Instance.currentArea);
		Assert.True(Stage(1).collider.enabled);
		Assert.Equal("home_stage_street", Stage(1).areaIconController.spriteStage.spriteName);
		Assert.False(Stage(2).collider.enabled);
		Assert.True(Stage(4).isBlock);
		Assert.Equal("[FF0000]6", Stage(4).areaIconController.needStar.text);
		Assert.NotNull(GameObject.Find("Stage1/UserIcons/UserIconPosition/UserIcon"));
		Assert.True(home.NextButton.activeSelf);
		Assert.False(home.PrevButton.activeSelf);
		Assert.False(TransitionCollider.Instance.isPlaying_);
		HomeScene.NoErrors();
	}

	[Fact]
	public void J12_DailyLoginBonusIsGrantedShownAndClosed()
	{
		User user = HomeScene.Login(server.Host);
		UserData.Instance.tutorialHomeMenuFirstPlay = false;
		UserData.Instance.getLoginBonusFlag = true;
		HomeMenuDialogManager ui = HomeScene.Ui();
		LoginBonusDialog bonus;
		ui.prefabLoginBonusDialog = HomeScene.Dialog(out bonus);
		bonus.bonusTable = HomeScene.Add<UITable>("table", bonus.gameObject);
		bonus.bonusLabel = HomeScene.Add<UILabel>("label", bonus.gameObject);
		bonus.loginBonusContentPrefab = HomeScene.Prefab("LoginBonusContent");
		LoginBonusContent cell = bonus.loginBonusContentPrefab.AddComponent<LoginBonusContent>();
		cell.spriteRewardIcon = bonus.loginBonusContentPrefab.AddComponent<UISprite>();
		cell.spriteReceived = HomeScene.Go("received", bonus.loginBonusContentPrefab, false);
		cell.scale = bonus.loginBonusContentPrefab.AddComponent<TweenScale>();
		cell.scale.enabled = false;
		cell.scale.onFinished.Add(new EventDelegate(cell, "PlayScaleFinish"));
		LoginBonusResultDialog result;
		ui.prefabLoginBonusResultDialog = HomeScene.Dialog(out result);
		result.icon = HomeScene.Add<UISprite>("icon", result.gameObject);
		result.catName = HomeScene.Add<UILabel>("catName", result.gameObject);
		result.valueLabel = HomeScene.Add<UILabel>("value", result.gameObject);
		HeaderCoin header = HomeScene.Add<HeaderCoin>("HeaderCoin");
		header.coin = header.gameObject.AddComponent<UILabel>();
		int money = UserData.Instance.money;
		HomeMenuManager home = HomeScene.Home(ui);
		home.gameObject.SetActive(true);

		// put_login_bonus (day 1: 100 coins) then, at the end of the arrival chain, the stamp and the result.
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(LoginBonusResultDialog)) != null, 10f));
		Engine.Step();
		Assert.Equal(money + 100, UserData.Instance.money);
		Assert.Equal((ulong)(money + 100), user.CatCoin);
		Assert.Equal(7, GameData.Instance.loginBonusList.Length);
		Assert.False(UserData.Instance.getLoginBonusFlag);
		Assert.True(UserData.Instance.openLoginBonusDialogFlag);
		LoginBonusDialog shown = (LoginBonusDialog)UnityEngine.Object.FindObjectOfType(typeof(LoginBonusDialog));
		Assert.Equal("[000000]ログインボーナス 1回目！", shown.bonusLabel.text);
		Assert.Equal(7, shown.bonusTable.transform.childCount);
		Assert.True(shown.bonusTable.transform.Cast<Transform>().First().Find("received").gameObject.activeSelf);
		LoginBonusResultDialog shownResult = (LoginBonusResultDialog)UnityEngine.Object.FindObjectOfType(typeof(LoginBonusResultDialog));
		Assert.Equal("home_coin", shownResult.icon.spriteName);
		Assert.Equal("100", shownResult.valueLabel.text);

		Engine.Step(20);
		shownResult.OnClickOK();
		Assert.Equal((money + 100).ToString(), header.coin.text);
		Assert.True(Engine.RunUntil(() => shownResult == null, 5f));
		shown.OnClickOK();
		Assert.True(Engine.RunUntil(() => shown == null, 5f));
		Assert.False(UserData.Instance.openLoginBonusDialogFlag);
		// The news follows the bonus.
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(InformationDialog)) != null, 5f));
		HomeScene.NoErrors();
	}

	[Fact]
	public void J13_NextAndPrevPageBetweenAreas()
	{
		HomeMenuManager home = Arrived();

		home.OnClickNext();
		Assert.Equal(2, UserData.Instance.currentArea);
		Assert.True(Engine.RunUntil(() => !home.IsMoveTween, 5f));
		Assert.Equal(new[] { "Stage5", "Stage6", "Stage7", "Stage8" }, HomeScene.StageNames());
		Assert.Equal("えりあ2", home.headerAreaIndex.text);
		Assert.False(home.NextButton.activeSelf);
		Assert.True(home.PrevButton.activeSelf);
		Assert.False(Stage(5).collider.enabled);
		Assert.Equal("home_stage_unlock", Stage(5).areaIconController.spriteStage.spriteName);
		Assert.Equal(0f, home.Area.transform.localPosition.x);

		home.OnClickPrev();
		Assert.True(Engine.RunUntil(() => !home.IsMoveTween, 5f));
		Assert.Equal(1, UserData.Instance.currentArea);
		Assert.Equal(new[] { "Stage1", "Stage2", "Stage3", "Stage4" }, HomeScene.StageNames());
		Assert.Equal("えりあ1", home.headerAreaIndex.text);
		Assert.True(Stage(1).collider.enabled);
		HomeScene.NoErrors();
	}

	[Fact]
	public void J14_ChangeAreaTypeSwitchesToTheSpecialMapAndBack()
	{
		HomeMenuManager home = Arrived();

		home.OnClickChangeAreaType();
		Assert.True(Engine.RunUntil(() => HomeMenuManager.currentAreaType == GameData.AreaType.special && !home.homeCollider.activeSelf, 10f));
		Assert.Equal(new[] { "Stage10001", "Stage10002" }, HomeScene.StageNames());
		Assert.Equal("すぺしゃる1", home.headerAreaIndex.text);
		Assert.Equal("home_menu_normalStage", home.areaTypeChangeButtonSprite.spriteName);
		Assert.True(home.specialAreaBG.activeSelf);
		Assert.False(home.normalAreaBG.activeSelf);
		// The first special stage waits for 1 card; the player has none.
		Assert.True(Stage(10001).areaIconController.unlockSpecialBoard.activeSelf);
		Assert.Equal("[FF0000]1", Stage(10001).areaIconController.cardAmount.text);
		Assert.Equal("すてーじ 02", Stage(10002).stageTitle.label.text);

		home.OnClickChangeAreaType();
		Assert.True(Engine.RunUntil(() => HomeMenuManager.currentAreaType == GameData.AreaType.normal && !home.homeCollider.activeSelf, 10f));
		Engine.Step();
		Assert.Equal(new[] { "Stage1", "Stage2", "Stage3", "Stage4" }, HomeScene.StageNames());
		Assert.Equal("えりあ1", home.headerAreaIndex.text);
		Assert.Equal("home_menu_specialStage", home.areaTypeChangeButtonSprite.spriteName);
		HomeScene.NoErrors();
	}

	[Fact]
	public void J15_UnlockedStageGoesToStageSetting()
	{
		HomeMenuManager home = Arrived();

		Stage(1).OnStageClick();
		Assert.Equal(1, HomeMenuManager.selectStageLevel);
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal(new[] { "StageSetting" }, Engine.LoadedLevels);
		// The stack remembers the scene it left (this test's scene has no name).
		LoadLevelHelper.PopLevel();
		Engine.Step();
		Assert.Equal(new[] { "StageSetting", "" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	[Fact]
	public void J36_BackKeyAtHomeAsksAndYesGoesToTheTitle()
	{
		HomeMenuDialogManager ui = HomeScene.Ui();
		MenuCommonDialog common = ui.prefabMenuCommonDialog.GetComponent<MenuCommonDialog>();
		common.titleLabel = HomeScene.Add<UILabel>("Title", common.gameObject);
		common.messageLabel = HomeScene.Add<UILabel>("Message", common.gameObject);
		common.buttonGroupOKOnly = HomeScene.Go("OKOnly", common.gameObject);
		common.buttonGroupOKCancel = HomeScene.Go("OKCancel", common.gameObject);
		common.buttonGroupYesNo = HomeScene.Go("YesNo", common.gameObject);
		common.buttonGroupDeleteClose = HomeScene.Go("DeleteClose", common.gameObject);
		HomeMenuManager home = Arrived(ui);

		Engine.PressKey(KeyCode.Escape);
		Engine.Step(30);
		MenuCommonDialog dialog = UnityEngine.Object.FindObjectOfType(typeof(MenuCommonDialog)) as MenuCommonDialog;
		Assert.Equal("[000000]タイトルに戻るかにゃ？", dialog.messageLabel.text);
		Assert.Empty(Engine.LoadedLevels);

		dialog.OnClickYes();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 10f));
		Assert.Equal(new[] { "Login" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	[Fact]
	public void J15_BarricadedStageOpensTheUnlockDialog()
	{
		HomeMenuDialogManager ui = HomeScene.Ui();
		StageUnlockDialog unlock;
		ui.prefabStageUnlockDialog = HomeScene.Dialog(out unlock);
		unlock.moneyButton = HomeScene.Go("money", unlock.gameObject);
		unlock.maneyUnlockMessage = HomeScene.Add<UILabel>("moneyMessage", unlock.gameObject);
		unlock.starButton = HomeScene.Go("star", unlock.gameObject);
		unlock.starUnlockMessage = HomeScene.Add<UILabel>("starMessage", unlock.gameObject);
		unlock.UnlockCharacter = HomeScene.Go("character", unlock.gameObject);
		HomeMenuManager home = Arrived(ui);

		Stage(4).OnStageClick();
		Assert.Equal(4, HomeMenuManager.selectStageLevel);
		Engine.Step();
		StageUnlockDialog shown = (StageUnlockDialog)UnityEngine.Object.FindObjectOfType(typeof(StageUnlockDialog));
		Assert.NotNull(shown);
		Assert.True(ui.isOpen);
		Assert.Equal(string.Format("{0:G}でアンロックする", MasterData.payment.barricade.price), shown.maneyUnlockMessage.text);
		Assert.True(shown.moneyButton.activeSelf);
		Assert.False(shown.UnlockCharacter.activeSelf);

		Engine.Step(20);
		shown.dialogBase.OnClickClose();
		Assert.True(Engine.RunUntil(() => !ui.isOpen && shown == null, 5f));
		Assert.Empty(Engine.LoadedLevels);
		HomeScene.NoErrors();
	}
}

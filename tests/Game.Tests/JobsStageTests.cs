// Jobs J37-J42, J49, J50: the card collection, the stage-setting scene (stage info, ranking, starting a
// stage, running out of action points, going back), the KPI log of dialog choices and the reminder
// notifications, driven through the game's own scripts on GameObjects built as the scenes would hold them,
// against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>Builds the scene objects of these jobs and logs a player in through the game's own controllers.</summary>
static class StageScene
{
	const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;

	/// <summary>Engine.Reset plus the game's plain-C# singletons and statics that outlive a scene.</summary>
	public static void Reset()
	{
		Engine.Reset();
		foreach (Type t in new[] { typeof(UserData), typeof(GameData), typeof(TinyAudio), typeof(RankingData) })
			t.GetField("sharedInstance", Statics).SetValue(null, null);
		typeof(UserCard).GetField("instance", Statics).SetValue(null, null);
		foreach (FieldInfo f in typeof(MasterData).GetFields(BindingFlags.Public | BindingFlags.Static))
			f.SetValue(null, null);
		LoadLevelHelper.Clear();
		HomeMenuManager.currentAreaType = GameData.AreaType.normal;
		HomeMenuManager.selectStageLevel = 1;
		BowlingManager.playId = null;
		TinyLocalNotification.Scheduled.Clear();
		RestartKpiHelper();
	}

	/// <summary>
	/// KPIHelper's static constructor opens its database in the PERSISTENT_DATA_PATH of that moment and makes
	/// its helper object, which Engine.Reset destroys. This does the constructor's work again, as a fresh start
	/// of the game would, always in the same folder (a test fixture deletes its own).
	/// </summary>
	static void RestartKpiHelper()
	{
		string old = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "stage-tests-kpi"));
		typeof(KPIHelper).GetField("database", Statics).SetValue(null, new SqliteDatabase((string)typeof(KPIHelper).GetField("db_", Statics).GetValue(null)));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", old);
		GameObject go = new GameObject("KPIHelperObject");
		KPIHelperObject helper = go.AddComponent<KPIHelperObject>();
		UnityEngine.Object.DontDestroyOnLoad(go);
		helper.onFinish += (Action<KPIHelper.DialogData[]>)Delegate.CreateDelegate(typeof(Action<KPIHelper.DialogData[]>), typeof(KPIHelper).GetMethod("Sent", Statics));
		typeof(KPIHelper).GetField("helperObject", Statics).SetValue(null, helper);
		Kpi("DELETE FROM ");
	}

	/// <summary>Runs "<verb> <KPIHelper's table>" on KPIHelper's own database.</summary>
	public static DataTable Kpi(string verb)
	{
		SqliteDatabase database = (SqliteDatabase)typeof(KPIHelper).GetField("database", Statics).GetValue(null);
		return database.ExecuteQuery(verb + typeof(KPIHelper).GetField("table_", Statics).GetValue(null));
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

	/// <summary>Fills every listed field of target with a new child object's T (or the GameObject itself).</summary>
	public static void Wire<T>(object target, GameObject parent, params string[] fields) where T : Component
	{
		foreach (string f in fields)
			Set(target, f, typeof(T) == typeof(Transform) ? (object)Go(f, parent) : Add<T>(f, parent));
	}

	/// <summary>Prefabs live under an inactive holder: never awake, copied by Instantiate as a scene would.</summary>
	public static GameObject Prefab(string name)
	{
		GameObject holder = GameObject.Find("Prefabs") ?? Go("Prefabs", null, false);
		return Go(name, holder);
	}

	/// <summary>A dialog prefab: T, a collider and HomeMenuDialogBase whose scale tween reports its end to it.</summary>
	public static GameObject Dialog<T>(params string[] labels) where T : Component
	{
		GameObject go = Prefab(typeof(T).Name);
		go.AddComponent<BoxCollider>();
		HomeMenuDialogBase db = go.AddComponent<HomeMenuDialogBase>();
		db.tweenScale = go.AddComponent<TweenScale>();
		db.tweenAlpha = go.AddComponent<TweenAlpha>();
		db.tweenScale.duration = db.tweenAlpha.duration = 0.2f;
		db.tweenScale.onFinished.Add(new EventDelegate(db, "OnCompleteScale"));
		T dialog = go.AddComponent<T>();
		Set(dialog, "dialogBase", db);
		Wire<UILabel>(dialog, go, labels);
		return go;
	}

	/// <summary>The shared UI of the menu scenes: dialogs, connecting indicator, transition, headers, ads.</summary>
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
		manager.prefabMenuCommonDialog = Dialog<MenuCommonDialog>("titleLabel", "messageLabel");
		Wire<Transform>(manager.prefabMenuCommonDialog.GetComponent<MenuCommonDialog>(), manager.prefabMenuCommonDialog,
			"buttonGroupOKOnly", "buttonGroupOKCancel", "buttonGroupYesNo", "buttonGroupDeleteClose");
		string[] apLabels = { "noActionPointLabel1", "noActionPointLabel2", "noActionPointLabel3", "needGemLabel" };
		manager.prefabNoActionPointDialog = Dialog<NoActionPointDialog>(apLabels);
		manager.prefabNoActionPointAndNoGemDialog = Dialog<NoActionPointAndNoGemDialog>(apLabels);
		dm.SetActive(true);

		ConnectingIndicator indicator = Add<ConnectingIndicator>("ConnectingIndicator");
		Wire<Transform>(indicator, indicator.gameObject, "rootObject", "maskCollider", "background", "progress");
		Set(indicator, "progressBar", indicator.gameObject.AddComponent<UIProgressBar>());

		GameObject tc = Go("TransitionCollider", null, false);
		tc.AddComponent<BoxCollider>();
		TransitionFootStamp stamp = tc.AddComponent<TransitionFootStamp>();
		stamp.RootFootStamp = Go("FootStamp", tc);
		stamp.RootFootStamp.AddComponent<Animation>();
		tc.AddComponent<TransitionCollider>().transition = stamp;
		tc.SetActive(true);

		Add<HeaderGem>("HeaderGem").gem = Add<UILabel>("gem");
		Add<HeaderCoin>("HeaderCoin").coin = Add<UILabel>("coin");
		PostNoticeCount notice = Add<PostNoticeCount>("PostNoticeCount");
		notice.label = Add<UILabel>("count");
		notice.badge = Go("badge");
		Add<HeaderPost>("HeaderPost").noticeCount = notice;

		GameObject ads = Go("AdMobManager", null, false);
		AdMobManager adMob = ads.AddComponent<AdMobManager>();
		adMob.nendAdBanner = Add<NendAdBanner>("NendAdBanner", ads);
		adMob.adMobData = new[] { new AdMobManager.AdMobData { target = AdMobManager.AdMobData.Target.menu } };
		ads.SetActive(true);
		return manager;
	}

	static readonly string[] bundles = { "BowlingArea", "BowlingSpecialArea", "BowlingStages", "BowlingStagesReward", "BowlingStagesTips",
		"MasterCard", "MasterCardStage", "MasterCharacter", "MasterPayment", "MasterScore" };

	/// <summary>Runs one request of the game's own controllers to its success callback.</summary>
	public static void Run(Action<Action, Action> request)
	{
		bool done = false, failed = false;
		request(() => done = true, () => failed = true);
		Assert.True(Engine.RunUntil(() => done || failed));
		Assert.False(failed);
	}

	/// <summary>
	/// A new player's login as the title does it: post_entry, post_login, get_asset_version, the master-data
	/// bundles into MasterData, get_user_data into UserData. Returns the server's record of the player.
	/// </summary>
	public static User Login(GameServerHost host)
	{
		GameObject net = Go("Network");
		string pid = UserData.Instance.platformId = Guid.NewGuid().ToString();
		string uuid = UserData.Instance.uuId = Guid.NewGuid().ToString();
		Run((ok, fail) => net.AddComponent<PostEntryContolloer>().RequestPostEntry(pid, uuid, ok, fail, fail, fail));
		Run((ok, fail) => net.AddComponent<PostLoginController>().RequestPostLogin(pid, uuid, ok, fail, fail, fail));
		GetAssetVersionController versions = net.AddComponent<GetAssetVersionController>();
		Run((ok, fail) => versions.RequestGetAssetVersion(ok, fail, fail, fail));
		AssetBundleLoader.SetServerURL("https://assets.example/bowling/asset/android/");
		AssetBundleLoader.SetVersions(versions.assetVersionData);
		foreach (string name in bundles)
			Run((ok, fail) => AssetBundleLoader.Request(name, entry => {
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
				ok();
			}));
		GetUserDataController userData = net.AddComponent<GetUserDataController>();
		userData.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, null, null);
		Run((ok, fail) => userData.RequestGetUserData(ok, fail, fail, fail));
		UnityEngine.Object.Destroy(net);
		Engine.Step();
		return host.Users[(uint)UserData.Instance.userId];
	}

	public static void NoErrors()
	{
		string errors = string.Join("\n", Engine.Logs.Where(l => l.Contains("Exception")));
		Assert.True(errors.Length == 0, errors);
	}
}

public class JobsStageTests : IDisposable
{
	readonly ServerFixture server = new ServerFixture();
	readonly User user;

	public JobsStageTests()
	{
		StageScene.Reset();
		user = StageScene.Login(server.Host);
	}

	public void Dispose()
	{
		StageScene.Reset();
		server.Dispose();
	}

	/// <summary>get_user_data again after the test changed the server's record.</summary>
	static void Reload()
	{
		GetUserDataController reload = StageScene.Add<GetUserDataController>("Net");
		reload.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, null, null);
		StageScene.Run((ok, fail) => reload.RequestGetUserData(ok, fail, fail, fail));
	}

	// ---- StageSetting scene

	/// <summary>The StageSetting scene's objects with the inspector fields its jobs read.</summary>
	static StageSettingManager StageSetting()
	{
		StageScene.Ui();
		// The character list's Start makes the list that the manager's Start fills: it comes first.
		StageSettingController list = StageScene.Add<StageSettingController>("StageSettingController");
		list.table = StageScene.Add<UITable>("Table");
		list.scrollView = StageScene.Add<UIScrollView>("ScrollView");
		GameObject row = StageScene.Prefab("CharacterContent");
		StageCharacterController character = row.AddComponent<StageCharacterController>();
		character.ballTexture = StageScene.Add<UISprite>("ball", row);
		character.ballNum = StageScene.Add<UILabel>("num", row);
		character.dragScrollView = StageScene.Add<UIDragScrollView>("drag", row);
		list.characterContentPrefab = row;

		ScoreTable table = StageScene.Add<ScoreTable>("ScoreTable");
		table.contents = StageScene.Go("contents", table.gameObject);
		TweenScale open = table.contents.AddComponent<TweenScale>();
		open.duration = 0.2f;
		open.onFinished.Add(new EventDelegate(table, "OnFinished"));
		table.extraContents = StageScene.Go("extraContents", table.gameObject);
		table.listener = table.contents.AddComponent<UIEventListener>();
		table.labels = new[] { StageScene.Add<UILabel>("star1"), StageScene.Add<UILabel>("star2"), StageScene.Add<UILabel>("star3") };
		table.border = StageScene.Add<UISprite>("border");
		table.extra = new ScoreTable.Extra { description = StageScene.Add<UILabel>("description"), reward = StageScene.Add<UILabel>("reward"), stamp = StageScene.Add<UISprite>("stamp") };
		table.clip = new ScoreTable.Clip();

		// The first stages' tutorial pages are handed on to the bowling scene in this dialog.
		TutorialDialog tutorial = StageScene.Add<TutorialDialog>("TutorialDialog");
		tutorial.contents = StageScene.Go("contents", tutorial.gameObject);
		StageScene.Wire<UIEventListener>(tutorial, tutorial.gameObject, "prev", "next", "close");

		GameObject go = StageScene.Go("StageSettingManager", null, false);
		StageSettingManager manager = go.AddComponent<StageSettingManager>();
		list.manager = manager;
		manager.stageSettingController = list;
		StageScene.Wire<UILabel>(manager, go, "stageDescription", "stageIndexLabel", "score", "getCatCount", "extraMissionStatus", "catButtonLabel");
		StageScene.Wire<UISprite>(manager, go, "stageBackground", "star1", "star2", "star3", "perfectIcon", "extraMissionIcon");
		StageScene.Wire<Transform>(manager, go, "colliderAll", "stageInfoRoot", "catShowRoot", "catContents", "noFBLoginRankingMessage");
		manager.stageBackgroundButton = StageScene.Add<UIButton>("stageBackgroundButton", go);
		manager.catContentsPanel = StageScene.Add<UIPanel>("catContentsPanel", go);
		manager.putStageStartController = go.AddComponent<PutStageStartController>();
		manager.putEnergyRecoveryController = go.AddComponent<PutEnergyRecoveryController>();
		manager.putGiveEnergyController = go.AddComponent<PutGiveEnergyController>();
		manager.getEventListController = go.AddComponent<GetEventListController>();
		manager.getCampaignCatListController = go.AddComponent<GetCampaignCatListController>();
		manager.tutorialDataStage1 = new[] { ScriptableObject.CreateInstance<TutorialData>() };
		go.SetActive(true);
		Engine.Step();
		return manager;
	}

	[Fact]
	public void J38_StageSettingShowsTheStagesRecordTipAndScoreTable()
	{
		StageRow row = user.Stages[1];
		row.Score = 450;
		row.Achievement = 2;
		row.PinCount = 2;
		row.ExtraMissionClear = 1;
		Reload();

		StageSettingManager manager = StageSetting();

		Assert.Equal("すてーじ01", manager.stageIndexLabel.text);
		Assert.Equal("450", manager.score.text);
		// Stage 1 has 3 pins and 1 bonus pin, plus the strike.
		Assert.Equal("2/" + LevelDataUtility.GetTotalPin(1), manager.getCatCount.text);
		Assert.False(manager.perfectIcon.gameObject.activeSelf);
		Assert.Equal("達成!", manager.extraMissionStatus.text);
		Assert.Equal("stamp", manager.extraMissionIcon.spriteName);
		Assert.True(manager.star2.gameObject.activeSelf);
		Assert.False(manager.star3.gameObject.activeSelf);
		Assert.Equal(MasterData.stagetips["stage00001"].description, manager.stageDescription.text);
		Assert.Equal("stageview_street", manager.stageBackground.spriteName);
		Assert.Equal(MasterData.character.details.Length, manager.stageSettingController.stateCharacterList.Count);

		manager.OnClickScoreButton();
		ScoreTable table = ScoreTable.Instance;
		Assert.Equal(new[] { "100 以上", "300 以上", "600 以上" }, table.labels.Select(l => l.text));
		Assert.Equal("stamp", table.extra.stamp.spriteName);
		Assert.True(manager.colliderAll.activeSelf);
		// The table closes with its button once opened; the screen takes input again.
		Engine.Step(20);
		table.listener.OnClick();
		Assert.True(Engine.RunUntil(() => !manager.colliderAll.activeSelf, 5f));
		Assert.False(table.isActive);
		StageScene.NoErrors();
	}

	[Fact]
	public void J42_BackButtonAndEscapeLeaveStageSettingForTheMapBelowIt()
	{
		LoadLevelHelper.PushLevel("HomeMenu");
		Engine.Step();
		LoadLevelHelper.PushLevel("StageSetting");
		Engine.Step();
		StageSettingManager manager = StageSetting();

		manager.OnClickBackButton();
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "HomeMenu", 5f));

		// Escape on a freshly opened stage setting does the same.
		LoadLevelHelper.PushLevel("StageSetting");
		Engine.Step();
		StageSetting();
		Engine.PressKey(KeyCode.Escape);
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count == 5, 5f));
		Assert.Equal(new[] { "HomeMenu", "StageSetting", "HomeMenu", "StageSetting", "HomeMenu" }, Engine.LoadedLevels);
		StageScene.NoErrors();
	}

	[Fact]
	public void J40_StartBowlingSpendsAnActionPointAndOpensTheBowlingScene()
	{
		StageSettingManager manager = StageSetting();
		ulong energy = user.Energy;

		manager.StartBowling();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Contains("Bowling"), 10f));

		Assert.Equal(energy - 1, user.Energy);
		Assert.Equal((int)user.Energy, UserData.Instance.userActionPoint.Value);
		Assert.True(user.Plays.ContainsKey(BowlingManager.playId));
		LevelDetailObject level = LevelDetailObject.Find();
		Assert.Equal(1, level.stageId);
		Assert.Same(MasterData.stages.FindByLevel(1).levelData, level.levelData);
		// The server offers the stage's first missing card.
		Assert.Equal(1, level.cardId);
		Assert.Equal(new[] { true, true }, level.cardAppear);
		// A new player's first stage brings its tutorial along, once.
		Assert.Same(manager.tutorialDataStage1, TutorialDialog.Instance.data);
		Assert.True(UserData.Instance.gameTutorial[1].confirm);
		StageScene.NoErrors();
	}

	/// <summary>A start with no action points left: the NoActionPointDialog opens; Yes is pressed once it is up.</summary>
	NoActionPointDialog StartWithoutActionPoints(StageSettingManager manager)
	{
		user.Energy = 0;
		user.EnergyChangeDate = DateTime.Now;
		manager.StartBowling();
		NoActionPointDialog dialog = null;
		Assert.True(Engine.RunUntil(() => (dialog = (NoActionPointDialog)UnityEngine.Object.FindObjectOfType(typeof(NoActionPointDialog))) != null, 10f));
		Engine.Step(30);
		Assert.Equal("[FF8C00]3", dialog.needGemLabel.text);
		dialog.OnClickOK();
		return dialog;
	}

	[Fact]
	public void J41_OutOfActionPointsYesRefillsThemWithGems()
	{
		StageSettingManager manager = StageSetting();
		uint tuna = user.Tuna;
		StartWithoutActionPoints(manager);

		Assert.True(Engine.RunUntil(() => (MenuCommonDialog)UnityEngine.Object.FindObjectOfType(typeof(MenuCommonDialog)) != null, 10f));
		Assert.Equal(user.EnergyMax, user.Energy);
		Assert.Equal(tuna - 3, user.Tuna);
		Assert.Equal(UserData.Instance.actionPointMax, UserData.Instance.userActionPoint.Value);
		Assert.Equal((int)user.Tuna, UserData.Instance.gem);
		Assert.False(Engine.LoadedLevels.Contains("Bowling"));
		// The choice reached the server's KPI log.
		Assert.True(Engine.RunUntil(() => user.KpiDialogs.Any(), 5f), string.Join("\n", Engine.Logs));
		Assert.EndsWith("NoActionPointDialog StageDetail Yes", user.KpiDialogs.Last());
		StageScene.NoErrors();
	}

	[Fact]
	public void J41_OutOfActionPointsAndGemsOffersTheShopAndLogsTheAnswer()
	{
		user.GoldTunaFree = 0;
		StageSettingManager manager = StageSetting();
		StartWithoutActionPoints(manager);

		NoActionPointAndNoGemDialog noGem = null;
		Assert.True(Engine.RunUntil(() => (noGem = (NoActionPointAndNoGemDialog)UnityEngine.Object.FindObjectOfType(typeof(NoActionPointAndNoGemDialog))) != null, 10f));
		Assert.Equal(0ul, user.Energy);
		Engine.Step(30);
		noGem.OnClickNG();
		Assert.True(Engine.RunUntil(() => user.KpiDialogs.Count == 2, 5f));
		Assert.EndsWith("NoActionPointDialog StageDetail Yes", user.KpiDialogs[0]);
		Assert.EndsWith("NoActionPointAndNoGemDialog StageDetail No", user.KpiDialogs[1]);
		// The screen takes input again.
		Assert.True(Engine.RunUntil(() => !manager.colliderAll.activeSelf, 5f));
		StageScene.NoErrors();
	}

	[Fact]
	public void J39_WithoutFacebookLoginTheRankingIsNotAskedForAndItsNoticeShows()
	{
		user.Stages[1].Score = 720;
		StageSettingManager manager = StageSetting();

		Assert.True(manager.noFBLoginRankingMessage.activeSelf);
		RankingData.Instance.Load(1);
		Engine.Step(5);
		Assert.False(RankingData.Instance.isLoading);
		Assert.Empty(RankingData.Instance.rankingList);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(StageRankingController)));

		// The request Load makes once logged in: get_stage_ranking into RankingData.
		StageScene.Run((ok, fail) => StageRankingController.Instance.RequestStageRanking(1, ok, fail, fail, fail));
		RankingData.RankingDataDetail mine = RankingData.Instance.rankingList.Single();
		Assert.Equal(720, mine.score);
		Assert.Equal(1, mine.rank);
		Assert.Same(mine, RankingData.Instance.GetRankingDataDetail(1));
		StageScene.NoErrors();
	}

	// ---- Collection scene

	[Fact]
	public void J37_CollectionShowsOwnedCardsAndOpeningANewOneClearsItsBadge()
	{
		user.Cards[2] = 1;
		user.Cards[3] = 1;
		// Cards won in a stage are marked new.
		UserCard.Instance.Add(2);
		UserCard.Instance.Add(3);
		StageScene.Ui();

		GameObject go = StageScene.Go("CollectionManager", null, false);
		CollectionManager manager = go.AddComponent<CollectionManager>();
		go.AddComponent<GetCollectionListController>();
		manager.tweenAlpha = go.AddComponent<TweenAlpha>();
		BoxCollider lockCollider = go.AddComponent<BoxCollider>();
		StageScene.Set(manager, "lockCollider", lockCollider);

		CardController card = StageScene.Add<CardController>("CardController");
		card.contents = StageScene.Go("contents", card.gameObject);
		TweenScale open = card.contents.AddComponent<TweenScale>();
		open.duration = 0.2f;
		open.onFinished.Add(new EventDelegate(card, "OnFinishedTween"));
		StageScene.Wire<UILabel>(card, card.gameObject, "characterName", "introduce", "location", "number");
		StageScene.Wire<UITexture>(card, card.gameObject, "figure", "background");
		card.listener = StageScene.Add<UIEventListener>("close", card.gameObject);
		card.clip = new CardController.Clip();
		StageScene.Set(manager, "cardController", card);

		CollectionController collection = StageScene.Add<CollectionController>("CollectionController");
		CollectionCardObject[] slots = new CollectionCardObject[3];
		for (int i = 0; i < slots.Length; i++) {
			GameObject slot = StageScene.Go("card" + (i + 1));
			slot.AddComponent<UISprite>();
			slot.AddComponent<UIButton>();
			slot.AddComponent<BoxCollider>();
			slots[i] = slot.AddComponent<CollectionCardObject>();
			StageScene.Wire<UILabel>(slots[i], slot, "mNameLabel", "mNumberLabel");
			StageScene.Wire<Transform>(slots[i], slot, "mNewObject", "mHatenaObject");
			StageScene.Set(slots[i], "mBackgroundSprite", StageScene.Add<UISprite>("bg", slot));
			StageScene.Set(slots[i], "mCharacterTexture", StageScene.Add<UITexture>("chara", slot));
			StageScene.Set(slots[i], "collectionManager", manager);
			StageScene.Set(slots[i], "collectionController", collection);
			StageScene.Set(slots[i], "mCardAryOfsNo", i + 1);
		}
		StageScene.Set(collection, "mCardObject", slots);
		StageScene.Wire<UILabel>(collection, collection.gameObject, "mPageView");
		StageScene.Wire<Transform>(collection, collection.gameObject, "mPagePrevArrow", "mPageNextArrow");
		StageScene.Set(manager, "collectionControler", collection);
		go.SetActive(true);

		Func<int, GameObject> badge = i => (GameObject)slots[i].GetType().GetField("mNewObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(slots[i]);
		Engine.Step();
		Assert.True(Engine.RunUntil(() => !go.GetComponent<GetCollectionListController>().isProcessing, 10f));
		Engine.Step();
		Assert.True(badge(1).activeSelf);
		Assert.Equal(2, UserData.Instance.cardList[0].id);
		Assert.Equal(3, UserData.Instance.cardList[1].id);
		Assert.False(slots[0].GetComponent<BoxCollider>().enabled);
		Assert.Equal("pictureBook_card_board0", slots[1].GetComponent<UISprite>().spriteName);
		Assert.Equal("1/" + ((MasterData.card.details.Length + 8) / 9), collection.GetType().GetField("mPageView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collection) is UILabel l ? l.text : null);

		slots[1].OnClick_CardObject();
		Assert.True(Engine.RunUntil(() => card.contents.activeSelf, 5f));
		Assert.False(badge(1).activeSelf);
		Assert.False(UserCard.Instance.IsNew(2));
		Assert.Equal(MasterData.card[2].name, card.characterName.text);
		Assert.Equal("No.0002", card.number.text);

		manager.OnClickBackButton();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Contains("HomeMenu"), 5f));
		// Card 3, still unseen, stays new after a restart; card 2 does not.
		typeof(UserCard).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		SaveData.LoadAll();
		Assert.True(UserCard.Instance.IsNew(3));
		Assert.False(UserCard.Instance.IsNew(2));
		StageScene.NoErrors();
	}

	// ---- App-wide jobs

	[Fact]
	public void J49_DialogChoicesAreSentToTheServerAndThenDropped()
	{
		KPIHelper.AddDialog("ReviewDialog", "Yes", "Home");
		KPIHelper.AddDialog("ReviewDialog", "No", "Home");
		Assert.Equal(2, StageScene.Kpi("SELECT * FROM ").Rows.Count);

		KPIHelper.Send();
		Assert.True(Engine.RunUntil(() => StageScene.Kpi("SELECT * FROM ").Rows.Count == 0, 5f));
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		Assert.Equal(new[] { today + " ReviewDialog Home Yes", today + " ReviewDialog Home No" }, user.KpiDialogs);
		StageScene.NoErrors();
	}

	[Fact]
	public void J50_GoingToTheBackgroundSchedulesTheRemindersOnlyWhenEnabled()
	{
		// An action point short of full: the "full again" reminder has a time.
		user.Energy = user.EnergyMax - 1;
		user.EnergyChangeDate = DateTime.Now;
		Reload();
		// (The header's action-point counter works out the time left each frame.)
		UserData.Instance.userActionPoint.UpdateSpontaneousRecovery();
		LocalNotificationManager notifications = StageScene.Add<LocalNotificationManager>("LocalNotificationManager");
		MethodInfo pause = typeof(LocalNotificationManager).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic);

		UserData.Instance.userOption.enableLocalNotification = false;
		pause.Invoke(notifications, new object[] { true });
		Assert.Empty(TinyLocalNotification.Scheduled);

		UserData.Instance.userOption.enableLocalNotification = true;
		pause.Invoke(notifications, new object[] { true });
		Assert.Equal(new[] { 1, 2, 3 }, TinyLocalNotification.Scheduled.Select(n => n.id));
		Assert.True(TinyLocalNotification.Scheduled[0].delaySeconds > 0);
		Assert.Equal(3 * 24 * 3600, TinyLocalNotification.Scheduled[2].delaySeconds);
	}
}

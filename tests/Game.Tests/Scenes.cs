// The setup the job tests share: the game's statics put back to a fresh start, the scene objects the menu
// scenes hold (built as the scenes would hold them), and a new player logged in through the game's own
// controllers against the server stand-in, with the master data loaded.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>Builds scene objects and logs a player in through the game's own controllers.</summary>
public static class HomeScene
{
	const BindingFlags Statics = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;

	/// <summary>Engine.Reset plus the game's plain-C# singletons, caches and statics that outlive a scene.</summary>
	public static void Reset()
	{
		Engine.Reset();
		FB.Logout();
		foreach (Type t in new[] { typeof(UserData), typeof(GameData), typeof(UserCard), typeof(LoadingTipsUtility), typeof(TinyAudio),
			typeof(RankingData), typeof(TextureCache), typeof(AdMobManager) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
				if (f.FieldType == t) f.SetValue(null, null);
		foreach (FieldInfo f in typeof(MasterData).GetFields(BindingFlags.Public | BindingFlags.Static))
			f.SetValue(null, null);
		LoadLevelHelper.Clear();
		HomeMenuManager.currentAreaType = GameData.AreaType.normal;
		HomeMenuManager.selectStageLevel = 0;
		HomeMenuManager.specialClear = false;
		BowlingManager.playId = null;
		TinyLocalNotification.Scheduled.Clear();
		typeof(PostDialog).GetField("getTime_", Statics).SetValue(null, default(DateTime));
		FieldInfo products = typeof(MitanexIAB).GetField("productList", Statics);
		products.SetValue(null, Activator.CreateInstance(products.FieldType, true));
		RestartKpiHelper();
		RestartFiveAdHelper();
	}

	/// <summary>
	/// FiveAdHelper's static constructor makes the object the SDK shows its ads through, with the helper that
	/// mutes the music, and Engine.Reset destroys it. This makes it again as the constructor does, as a fresh
	/// start of the game would (its listener, a plain object, stays).
	/// </summary>
	static void RestartFiveAdHelper()
	{
		FieldInfo helperObject = typeof(FiveAdHelper).GetField("helperObject", Statics);
		if ((FiveAdHelperObject)helperObject.GetValue(null) != null) return;
		GameObject adObject = new GameObject(typeof(FiveAdObject).ToString());
		adObject.AddComponent<FiveAdObject>();
		UnityEngine.Object.DontDestroyOnLoad(adObject);
		FiveAdHelperObject helper = adObject.AddComponent<FiveAdHelperObject>();
		helper.onFinish += (Action)Delegate.CreateDelegate(typeof(Action), typeof(FiveAdHelper).GetMethod("ShowInterstitialWithVolume", Statics));
		helperObject.SetValue(null, helper);
		typeof(FiveAdHelper).GetProperty("isPerform").SetValue(null, false);
		FiveAd.Initialize(null, adObject);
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
	static GameObject prefabs;
	public static Transform Prefabs { get { return (prefabs != null ? prefabs : prefabs = Go("Prefabs", null, false)).transform; } }

	public static GameObject Prefab(string name)
	{
		return Go(name, Prefabs.gameObject);
	}

	/// <summary>
	/// A dialog prefab: T, a collider and HomeMenuDialogBase whose scale tween reports its end to it, and
	/// the listed label fields of T wired.
	/// </summary>
	public static GameObject Dialog<T>(out T dialog, params string[] labels) where T : Component
	{
		GameObject go = Prefab(typeof(T).Name);
		go.AddComponent<BoxCollider>();
		HomeMenuDialogBase db = go.AddComponent<HomeMenuDialogBase>();
		db.tweenScale = go.AddComponent<TweenScale>();
		db.tweenAlpha = go.AddComponent<TweenAlpha>();
		db.tweenScale.duration = db.tweenAlpha.duration = 0.1f;
		db.tweenScale.onFinished.Add(new EventDelegate(db, "OnCompleteScale"));
		dialog = go.AddComponent<T>();
		Set(dialog, "dialogBase", db);
		Wire<UILabel>(dialog, go, labels);
		return go;
	}

	/// <summary>The common dialog prefab (title, message and its four button groups).</summary>
	public static GameObject CommonDialog()
	{
		MenuCommonDialog common;
		GameObject go = Dialog(out common, "titleLabel", "messageLabel");
		Wire<Transform>(common, go, "buttonGroupOKOnly", "buttonGroupOKCancel", "buttonGroupYesNo", "buttonGroupDeleteClose");
		return go;
	}

	public static ConnectingIndicator Indicator()
	{
		GameObject go = Go("ConnectingIndicator", null, false);
		ConnectingIndicator indicator = go.AddComponent<ConnectingIndicator>();
		Wire<Transform>(indicator, go, "rootObject", "maskCollider", "background", "progress");
		Set(indicator, "progressBar", go.AddComponent<UIProgressBar>());
		go.SetActive(true);
		return indicator;
	}

	public static TransitionCollider Transition()
	{
		GameObject tc = Go("TransitionCollider", null, false);
		tc.AddComponent<BoxCollider>();
		tc.AddComponent<UIPanel>();
		TransitionFootStamp stamp = tc.AddComponent<TransitionFootStamp>();
		stamp.RootFootStamp = Go("FootStamp", tc);
		stamp.RootFootStamp.AddComponent<Animation>();
		stamp.MaskUISprite = Add<UISprite>("Mask", tc);
		TransitionCollider transition = tc.AddComponent<TransitionCollider>();
		transition.transition = stamp;
		tc.SetActive(true);
		return transition;
	}

	/// <summary>
	/// The ad manager the boot scene places and keeps across scenes, with its targets as the scene holds them
	/// (the menu dialogs' i-mobile banner; the result's nend interstitial on every third result), and the ad
	/// SDKs as the boot scene sets them up (PreLoginManager.AdSettings).
	/// </summary>
	public static AdMobManager AdMob()
	{
		GameObject ads = Go("AdMobManager", null, false);
		AdMobManager adMob = ads.AddComponent<AdMobManager>();
		adMob.nendAdBanner = Add<NendAdBanner>("NendAdBanner", ads);
		adMob.adMobData = new[] {
			new AdMobManager.AdMobData { target = AdMobManager.AdMobData.Target.menu, iMobileSpotID_Android = "YOUR_IMOBILE_SPOT_ID" },
			new AdMobManager.AdMobData { target = AdMobManager.AdMobData.Target.result, type = AdMobManager.AdMobData.Type.interstitial,
				impressions = true, nendSpotID_Android = "YOUR_NEND_SPOT_ID" } };
		ads.SetActive(true);
		PreLoginManager boot = Go("PreLoginManager", null, false).AddComponent<PreLoginManager>();
		typeof(PreLoginManager).GetMethod("AdSettings", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boot, null);
		return adMob;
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
		manager.prefabMenuCommonDialog = CommonDialog();
		string[] apLabels = { "noActionPointLabel1", "noActionPointLabel2", "noActionPointLabel3", "needGemLabel" };
		NoActionPointDialog noActionPoint;
		manager.prefabNoActionPointDialog = Dialog(out noActionPoint, apLabels);
		NoActionPointAndNoGemDialog noGem;
		manager.prefabNoActionPointAndNoGemDialog = Dialog(out noGem, apLabels);
		InformationDialog info;
		manager.prefabInformationDialog = Dialog(out info);
		Wire<Transform>(info, info.gameObject, "topObject", "bottomObject", "leftObject", "rightObject", "banner");
		info.view = info.gameObject.AddComponent<WebViewObject>();
		dm.SetActive(true);

		Indicator();
		Transition();
		Add<HeaderGem>("HeaderGem").gem = Add<UILabel>("gem");
		Add<HeaderCoin>("HeaderCoin").coin = Add<UILabel>("coin");
		PostNoticeCount notice = Add<PostNoticeCount>("PostNoticeCount");
		notice.label = Add<UILabel>("count");
		notice.badge = Go("badge");
		Add<HeaderPost>("HeaderPost").noticeCount = notice;
		AdMob();
		return manager;
	}

	/// <summary>Runs one request of the game's own controllers to its success callback.</summary>
	public static void Run(Action<Action, Action> request)
	{
		bool done = false, failed = false;
		request(() => done = true, () => failed = true);
		Assert.True(Engine.RunUntil(() => done || failed));
		Assert.False(failed);
	}

	public static readonly string[] Bundles = { "BowlingArea", "BowlingSpecialArea", "BowlingStages", "BowlingStagesReward", "BowlingStagesTips",
		"LoadingTips", "MasterCard", "MasterCardStage", "MasterCharacter", "MasterPayment", "MasterScore" };

	/// <summary>
	/// TitleManager.GetAssetVersionComplete and SetMasterData: the hard-coded bundle URL, the versions as
	/// get_asset_version gives them, then each bundle requested, its mainAsset cast and put into MasterData.
	/// Returns the LoadingTips, which TitleManager keeps itself.
	/// </summary>
	public static LoadingTips LoadMasterData(Dictionary<string, int> versions = null)
	{
		AssetBundleLoader.SetServerURL("https://assets.example/bowling/asset/android/");
		// Not asked for: version 1 of each, as the server stand-in's get_asset_version gives them.
		AssetBundleLoader.SetVersions(versions ?? Bundles.ToDictionary(name => name, name => 1));
		LoadingTips tips = null;
		foreach (string name in Bundles)
			Run((ok, fail) => AssetBundleLoader.Request(name, entry => {
				Assert.True(entry.isValid, name + ": " + entry.error);
				object asset = entry.assetBundle.mainAsset;
				switch (name) {
				case "BowlingArea": MasterData.area = (BowlingArea)asset; break;
				case "BowlingSpecialArea": MasterData.specialarea = (BowlingArea)asset; break;
				case "BowlingStages": MasterData.stages = (BowlingStages)asset; break;
				case "BowlingStagesReward": MasterData.reward = (BowlingStagesReward)asset; break;
				case "BowlingStagesTips": MasterData.stagetips = (BowlingStagesTips)asset; break;
				case "LoadingTips": tips = (LoadingTips)asset; break;
				case "MasterCard": MasterData.card = (MasterCard)asset; break;
				case "MasterCardStage": MasterData.cardstage = (MasterCardStage)asset; break;
				case "MasterCharacter": MasterData.character = (MasterCharacter)asset; break;
				case "MasterPayment": MasterData.payment = (MasterPayment)asset; break;
				case "MasterScore": MasterData.score = (MasterScore)asset; break;
				}
				ok();
			}));
		return tips;
	}

	/// <summary>
	/// A new player's login as the title does it: get_store_url, a new device (NewDevice) logged in (LogIn, as
	/// facebookUser if given), get_asset_version, the master-data bundles into MasterData, get_user_data into
	/// UserData. Returns the server's record of the player.
	/// </summary>
	public static User Login(GameServerHost host, string facebookUser = null)
	{
		GameObject net = Go("Network");
		Run((ok, fail) => net.AddComponent<GetStoreURLController>().RequestGetStoreURL(ok, fail, fail, fail));
		NewDevice(facebookUser);
		GetAssetVersionController versions = net.AddComponent<GetAssetVersionController>();
		Run((ok, fail) => versions.RequestGetAssetVersion(ok, fail, fail, fail));
		LoadMasterData(versions.assetVersionData);
		Reload();
		UnityEngine.Object.Destroy(net);
		Engine.Step();
		return host.Users[(uint)UserData.Instance.userId];
	}

	/// <summary>The accounts of friends who play: each a new device logged in as its own Facebook user.</summary>
	public static void Friends(params string[] facebookUsers)
	{
		foreach (string id in facebookUsers)
			NewDevice(id);
	}

	/// <summary>A new device: new ids in UserData, their account made by post_entry, then logged in (LogIn).</summary>
	static void NewDevice(string facebookUser)
	{
		string pid = UserData.Instance.platformId = Guid.NewGuid().ToString();
		string uuid = UserData.Instance.uuId = Guid.NewGuid().ToString();
		GameObject net = Go("PostEntry");
		Run((ok, fail) => net.AddComponent<PostEntryContolloer>().RequestPostEntry(pid, uuid, ok, fail, fail, fail));
		UnityEngine.Object.Destroy(net);
		LogIn(facebookUser);
	}

	/// <summary>
	/// This device (UserData's ids) logs in as the title does. With a Facebook user (set as FACEBOOK_USER): the
	/// Facebook login, post_login_check_facebook (the id free or this device's own) and post_relogin_facebook,
	/// the user's name and picture into UserData. Without one: post_login.
	/// </summary>
	public static void LogIn(string facebookUser)
	{
		string pid = UserData.Instance.platformId, uuid = UserData.Instance.uuId;
		GameObject net = Go("LogIn");
		FacebookController.Instance.FacebookLogout();
		Environment.SetEnvironmentVariable("FACEBOOK_USER", facebookUser);
		if (facebookUser == null)
			Run((ok, fail) => net.AddComponent<PostLoginController>().RequestPostLogin(pid, uuid, ok, fail, fail, fail));
		else {
			Run((ok, fail) => FacebookController.Instance.FacebookLogin(ok, fail));
			LoginCheckFacebookContoller check = net.AddComponent<LoginCheckFacebookContoller>();
			Run((ok, fail) => check.RequestLoginCheckFacebook(pid, uuid, ok, fail, fail, fail));
			Assert.True(check.isLogin);
			Run((ok, fail) => net.AddComponent<PostReLoginFacebookController>().RequestReLoginFacebook(pid, uuid, FB.UserId, ok, fail, fail, fail));
			UserData.Instance.facebookNickname = FacebookController.Instance.facebookMyNickname;
			UserData.Instance.facebookMyPicture = FacebookController.Instance.faceboookMyPicture;
		}
		UnityEngine.Object.Destroy(net);
	}

	/// <summary>get_user_data into UserData, with the Facebook id and token while logged in, as the title asks for it.</summary>
	public static void Reload()
	{
		GetUserDataController reload = Add<GetUserDataController>("GetUserData");
		reload.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId, FB.AccessToken);
		Run((ok, fail) => reload.RequestGetUserData(ok, fail, fail, fail));
		UnityEngine.Object.Destroy(reload.gameObject);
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
		// The unlock effect: its root shown while its tweens play; the last tween's end reports to it.
		Effect_UnlockControl effect = icon.effectUnlock = Add<Effect_UnlockControl>("UnlockEffect", icon.gameObject);
		effect.positionRoot = Go("positionRoot", effect.gameObject, false);
		effect.tweenControls = new[] { Add<Effect_UnlockTweenControl>("tween", effect.positionRoot) };
		TweenScale tween = effect.tweenControls[0].gameObject.AddComponent<TweenScale>();
		tween.enabled = false;
		tween.duration = 0.5f;
		tween.onFinished.Add(new EventDelegate(effect, "OnFinished"));
		effect.tunaControls = new Effect_UnlockTunaControl[0];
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
		home.avatarAtlasManager = go.AddComponent<AvatarAtlasManager>();
		return home;
	}

	/// <summary>A logged-in player (tutorial seen) arriving on the home map: waits out its start-up chain.</summary>
	public static HomeMenuManager Arrive(HomeMenuDialogManager ui)
	{
		UserData.Instance.tutorialHomeMenuFirstPlay = false;
		HomeMenuManager home = Home(ui);
		home.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => !home.homeCollider.activeSelf, 10f));
		return home;
	}

	public static StageDetailController Stage(int level)
	{
		return GameObject.Find("Stage" + level).GetComponent<StageDetailController>();
	}

	/// <summary>The home scene's unlock dialog of a barricaded stage, with its money and star choices.</summary>
	public static void StageUnlockDialog(HomeMenuDialogManager ui)
	{
		StageUnlockDialog unlock;
		ui.prefabStageUnlockDialog = Dialog(out unlock);
		unlock.moneyButton = Go("money", unlock.gameObject);
		unlock.maneyUnlockMessage = Add<UILabel>("moneyMessage", unlock.gameObject);
		unlock.starButton = Go("star", unlock.gameObject);
		unlock.starUnlockMessage = Add<UILabel>("starMessage", unlock.gameObject);
		unlock.UnlockCharacter = Go("character", unlock.gameObject);
		unlock.putBarricadeUnlockController = unlock.gameObject.AddComponent<PutBarricadeUnlockController>();
	}

	/// <summary>Names of the stage icons on the map, in order.</summary>
	public static string[] StageNames()
	{
		return GameObject.Find("Stages/Contents").transform.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("Stage")).ToArray();
	}

	public static string Errors()
	{
		return string.Join("\n", Engine.Logs.Where(l => l.Contains("Exception")));
	}

	public static void NoErrors()
	{
		Assert.True(Errors() == "", Errors());
	}
}

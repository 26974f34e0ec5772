// Jobs of the first scene and the title and the silent re-login, driven through the
// game's own entries on objects built as the scenes would hold them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JobsBootLoginTests : IDisposable
{
	/// <summary>
	/// Static and instance, public and non-public, so Message and the lookup of the private random_
	/// field both find their members.
	/// </summary>
	const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	readonly ServerFixture server = new ServerFixture ();

	public JobsBootLoginTests ()
	{
		// Reset at both ends keeps each test from inheriting the engine's static world, which
		// AssemblyInfo runs one test at a time.
		HomeScene.Reset ();
	}

	public void Dispose ()
	{
		HomeScene.Reset ();
		server.Dispose ();
	}

	/// A message the player sends (as Unity calls it by name on the behaviour).
	static void Message (Component target, string name, params object[] args)
	{
		// GetMethod returns null for an unknown name, so a misspelled message fails here with a
		// NullReferenceException. An overloaded name throws AmbiguousMatchException.
		target.GetType ().GetMethod (name, Any).Invoke (target, args);
	}

	/// A scene object whose fields are wired before its Awake runs, as a scene file would hold it.
	static T Place<T> (string name, Action<T> wire = null, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.parent = parent;
		// Deactivating before AddComponent holds back Awake and OnEnable until SetActive(true),
		// after wire has filled the fields.
		go.SetActive (false);
		T c = go.AddComponent<T> ();
		if (wire != null) wire (c);
		go.SetActive (true);
		return c;
	}

	static GameObject Child (Transform parent, string name, bool withCollider = false)
	{
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		// The buttons take a BoxCollider because the tests read collider.enabled to see whether a
		// tap would reach them.
		if (withCollider) go.AddComponent<BoxCollider> ();
		return go;
	}

	/// The Login scene: TitleManager with its controllers, buttons and panels, the ad manager kept from
	/// the first scene, and the indicator and transitions the chain plays.
	static TitleManager BuildTitle ()
	{
		// The kept managers, indicator, transitions and tips exist before TitleManager, which
		// Place activates last.
		HomeScene.AdMob ();
		new GameObject ("Vault").AddComponent<Vault> ();
		HomeScene.Indicator ();
		HomeScene.Transition ();
		Place<TransitionTips> ("TransitionTips", c => {
			c.tipsEffect = Child (c.transform, "Effect");
			c.tipsTitle = Child (c.transform, "TipsTitle").AddComponent<UILabel> ();
			c.tipsLabel = Child (c.transform, "TipsLabel").AddComponent<UILabel> ();
		});
		// The buttons and panels hang under this root, and the tests look for the title's dialogs
		// under it with GetComponentInChildren.
		GameObject uiRoot = new GameObject ("UI Root");
		uiRoot.AddComponent<UIRoot> ();
		return Place<TitleManager> ("TitleManager", m => {
			Transform t = m.transform;
			// Every controller sits on the manager's own GameObject, wired before its Awake.
			m.postEntryController = t.gameObject.AddComponent<PostEntryContolloer> ();
			m.loginCheckFacebookContoller = t.gameObject.AddComponent<LoginCheckFacebookContoller> ();
			m.postLoginController = t.gameObject.AddComponent<PostLoginController> ();
			m.postLoginFacebookController = t.gameObject.AddComponent<PostLoginFacebookController> ();
			m.postReLoginFacebookController = t.gameObject.AddComponent<PostReLoginFacebookController> ();
			m.getUserDataController = t.gameObject.AddComponent<GetUserDataController> ();
			m.putLoginBonusController = t.gameObject.AddComponent<PutLoginBonusController> ();
			m.getAssetVersionController = t.gameObject.AddComponent<GetAssetVersionController> ();
			m.getStoreURLController = t.gameObject.AddComponent<GetStoreURLController> ();
			m.getEventListController = t.gameObject.AddComponent<GetEventListController> ();
			m.startButton = Child (uiRoot.transform, "Start", true);
			m.vertion = Child (uiRoot.transform, "Version").AddComponent<UILabel> ();
			// The chained assignment makes the same child both the panel collider and the host of
			// tweenAlpha.
			GameObject panel = m.panelCollider = Child (uiRoot.transform, "AlphaPanel", true);
			m.tweenAlpha = panel.AddComponent<TweenAlpha> ();
			m.facebookButton = Child (uiRoot.transform, "Facebook", true);
			m.facebookUIButton = m.facebookButton.AddComponent<UIButton> ();
			m.facebookUISprite = m.facebookButton.AddComponent<UISprite> ();
			m.googlePlayButton = Child (uiRoot.transform, "GooglePlay", true);
			m.googlePlayUIButton = m.googlePlayButton.AddComponent<UIButton> ();
			m.googlePlayUISprite = m.googlePlayButton.AddComponent<UISprite> ();
			m.uiRoot = uiRoot;
			m.menuCommonDialogPrefab = HomeScene.CommonDialog ();
		});
	}

	[Fact]
	public void StartLoadsTheSavedIdsAndGoesToLogin ()
	{
		UserData.Instance.uuId = "uu-1";
		UserData.Instance.platformId = "pf-1";
		// The ids reach the boot only through what SaveId stored, because the reset comes between
		// them; the uu-1 and pf-1 checks below show that Start loaded them back.
		SaveData.SaveId ();
		HomeScene.Reset ();

		AdMobManager adMob = HomeScene.AdMob ();
		// FlurryManager is wired in before PreLoginManager's Awake runs.
		Place<PreLoginManager> ("PreLoginManager", m => m.flurryManager = new GameObject ("FlurryManager").AddComponent<FlurryManager> ());
		// RunUntil steps frames until the condition holds or 5 seconds of engine time pass, and
		// returns whether it held.
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 5f));

		Assert.Equal (new[] { "Login" }, Engine.LoadedLevels);
		Assert.Equal ("uu-1", UserData.Instance.uuId);
		Assert.Equal ("pf-1", UserData.Instance.platformId);
		Assert.True (UserData.Instance.userOption.enableLocalNotification);
		// The ad manager outlives the first scene for the title to use.
		Assert.Same (adMob, AdMobManager.Instance);
		Assert.True (adMob.nendAdBanner.gameObject.activeSelf);

		// Later, going to the background schedules the reminders under the ids the start gave their texts.
		LocalNotificationManager notifications = new GameObject ("LocalNotificationManager").AddComponent<LocalNotificationManager> ();
		// Unity would send this message by name when the app goes to the background; here it is
		// invoked the same way.
		Message (notifications, "OnApplicationPause", true);
		Assert.Equal (new[] { 2, 3 }, TinyLocalNotification.Scheduled.Select (n => n.id));
		Assert.Equal ("ログインボーナスを受け取ったかにゃ？", TinyLocalNotification.Scheduled [0].message);
		// 259200 seconds is 3 × 86400, three days.
		Assert.Equal (259200, TinyLocalNotification.Scheduled [1].delaySeconds);
		Assert.Equal ("久しぶりに遊んで欲しいのにゃ！", TinyLocalNotification.Scheduled [1].message);
	}
	[Fact]
	public void StartAtTheTitleMakesAnAccountLoadsTheMasterDataAndOpensTheStory ()
	{
		TitleManager title = BuildTitle ();
		TransitionTips tips = TransitionTips.Instance;
		// One frame runs the title's start-up before the tap.
		Engine.Step ();
		title.OnClickStart ();
		// On a timeout the failure message lists the engine's log lines.
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 30f), string.Join ("\n", Engine.Logs));

		Assert.Equal (new[] { "StoryLine" }, Engine.LoadedLevels);
		// Assert.Single fails unless exactly one account was made, and it returns that account.
		ServerStandIn.User user = Assert.Single (server.Host.Users.Values);
		Assert.Equal (user.Pid, UserData.Instance.platformId);
		Assert.Equal (user.Uuid, UserData.Instance.uuId);
		// The game's signed userId and money are cast to the server's unsigned types for the
		// comparison.
		Assert.Equal (user.UserId, (uint)UserData.Instance.userId);
		Assert.Equal (user.ApiKey, UserData.Instance.apiKey);
		Assert.Equal (user.CatCoin, (ulong)UserData.Instance.money);
		Assert.NotNull (MasterData.stages);
		Assert.NotNull (MasterData.score);
		Assert.NotEmpty (MasterData.area.stages);
		Assert.Equal (server.Host.StoreUrl, GameData.Instance.linkStoreURL);
		// The way to the story showed a tip from the downloaded tips.
		Assert.Contains (title.loadingTips.details, d => d.description == tips.tipsLabel.text);

		// The next start logs in with the saved ids: no new account, on to the home menu.
		HomeScene.Reset ();
		// LoadAll after the reset brings back only what was saved, as a relaunch would.
		SaveData.LoadAll ();
		title = BuildTitle ();
		Engine.Step ();
		title.OnClickStart ();
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 30f));
		Assert.Equal (new[] { "HomeMenu" }, Engine.LoadedLevels);
		// Still one account: the second start logged in rather than registering again.
		Assert.Single (server.Host.Users);
		Assert.Equal (user.ApiKey, UserData.Instance.apiKey);
	}
	[Fact]
	public void AFirstEntryThatFailsIsRegisteredAfreshWhenTheTitleReloads ()
	{
		TitleManager title = BuildTitle ();
		Engine.Step ();
		title.OnClickStart ();
		// The store URL comes; the entry that follows finds the server gone.
		Assert.True (Engine.RunUntil (() => GameData.Instance.linkStoreURL == server.Host.StoreUrl, 10f));
		ServerStandIn.GameServerHost down = ServerStandIn.GameServerHost.Start (0);
		down.Stop ();
		// The address of a host that was started and then stopped gives the next request nowhere
		// to connect.
		Environment.SetEnvironmentVariable ("GAME_SERVER_URL", down.BaseUrl);
		ConfirmTheErrorBackToTheTitle (title);
		// The real server is restored before the retry, which must register a new account.
		Environment.SetEnvironmentVariable ("GAME_SERVER_URL", server.Host.BaseUrl);

		title = BuildTitle ();
		Engine.Step ();
		title.OnClickStart ();
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 1, 30f), string.Join ("\n", Engine.Logs));
		// Login comes from the error's OK and StoryLine from the retry that succeeded.
		Assert.Equal (new[] { "Login", "StoryLine" }, Engine.LoadedLevels);
		ServerStandIn.User user = Assert.Single (server.Host.Users.Values);
		Assert.Equal (user.Pid, UserData.Instance.platformId);
	}

	[Fact]
	public void StartWhenTheFacebookSessionCannotBeRenewedShowsTheErrorAndOkReturnsToTheTitle ()
	{
		// An account on this device, and a Facebook session the SDK kept from the last run.
		HomeScene.Login (server.Host);
		SaveData.SaveId ();
		HomeScene.Reset ();
		SaveData.LoadAll ();
		// FACEBOOK_USER is set only around FB.Login, so the title starts with a kept session and
		// no user to log in again.
		Environment.SetEnvironmentVariable ("FACEBOOK_USER", "1001");
		FB.Login (null, null);
		Environment.SetEnvironmentVariable ("FACEBOOK_USER", null);
		TitleManager title = BuildTitle ();
		Engine.Step ();
		title.OnClickStart ();
		// The log-in chain's first step starts the Facebook re-login; the session then lapses.
		Assert.True (Engine.RunUntil (() => ConnectingIndicator.Instance.GetComponent<UIProgressBar> ().value == 0.125f, 10f));
		FB.Logout ();
		ConfirmTheErrorBackToTheTitle (title);
	}

	/// The title's connection error: its OK (the BackTitle retry) reloads the Login scene.
	static void ConfirmTheErrorBackToTheTitle (TitleManager title)
	{
		MenuCommonDialog dialog = null;
		// The assignment inside the lambda keeps the dialog once it appears, for the checks that
		// follow.
		Assert.True (Engine.RunUntil (() => (dialog = title.uiRoot.GetComponentInChildren<MenuCommonDialog> ()) != null, 10f));
		Assert.StartsWith ("[000000]通信接続に失敗したのにゃ", dialog.messageLabel.text);
		// Thirty frames let the dialog finish opening before OK is pressed.
		Engine.Step (30);
		dialog.OnClickOK ();
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 10f));
		Assert.Equal (new[] { "Login" }, Engine.LoadedLevels);
	}

	[Fact]
	public void FacebookAtTheTitleCancelledLeavesTheButtonLoggedOut ()
	{
		TitleManager title = BuildTitle ();
		Engine.Step ();
		title.OnClickFacebook ();
		// While Facebook is busy, the start button's collider is off and the panel collider blocks
		// taps.
		Assert.False (title.startButton.collider.enabled);
		Assert.True (title.panelCollider.collider.enabled);
		// The Facebook button's collider coming back marks the end of the attempt.
		Assert.True (Engine.RunUntil (() => title.facebookButton.collider.enabled, 5f));

		Assert.False (FB.IsLoggedIn);
		Assert.False (FacebookController.Instance.facebookLoginStatus);
		Assert.True (title.startButton.collider.enabled);
		Assert.False (title.panelCollider.collider.enabled);
		Assert.True (title.facebookButton.activeSelf);
		Assert.Equal ("btn_sns_facebook", title.facebookUISprite.spriteName);
		// A cancelled Facebook login registers no account.
		Assert.Empty (server.Host.Users);
	}

	/// A new device at the title: Facebook first (as FACEBOOK_USER), then Start makes the account and links the id.
	static TitleManager StartWithFacebook (string facebookUser)
	{
		// The variable is still set when Start runs after this helper returns, not only during the
		// Facebook tap.
		Environment.SetEnvironmentVariable ("FACEBOOK_USER", facebookUser);
		TitleManager title = BuildTitle ();
		Engine.Step ();
		title.OnClickFacebook ();
		Assert.True (Engine.RunUntil (() => title.facebookButton.collider.enabled, 5f));
		Assert.True (FB.IsLoggedIn);
		Assert.False (title.facebookButton.activeSelf);
		title.OnClickStart ();
		return title;
	}

	[Fact]
	public void FacebookAtTheTitleLinksTheNewAccountAndAnotherDeviceSwitchesToIt ()
	{
		HomeScene.Friends ("1002", "1003");
		HomeScene.Reset ();
		StartWithFacebook ("1001");
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 30f), string.Join ("\n", Engine.Logs));

		// The server's users are keyed by the userId the game received.
		ServerStandIn.User user = server.Host.Users [(uint)UserData.Instance.userId];
		Assert.Equal ("1001", user.FacebookId);
		Assert.Equal (user.Pid, UserData.Instance.platformId);
		Assert.Equal ("Tama", UserData.Instance.facebookNickname);
		// The friend names are expected in this order.
		Assert.Equal (new[] { "Mike", "Kuro" }, UserData.Instance.friendData.friendList.Select (f => f.facebookFriendName));

		// Another device: the id is the first account's, so the title asks, and Yes moves this device to it.
		HomeScene.Reset ();
		// A fresh world with the same Facebook id stands for the second device.
		TitleManager title = StartWithFacebook ("1001");
		MenuCommonDialog dialog = null;
		Assert.True (Engine.RunUntil (() => (dialog = title.uiRoot.GetComponentInChildren<MenuCommonDialog> ()) != null, 10f));
		Assert.StartsWith ("[000000]このFacebookアカウントは\n別のユーザーに使われているにゃ", dialog.messageLabel.text);
		Engine.Step (30);
		dialog.OnClickYes ();
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 30f));
		Assert.Equal (user.UserId, (uint)UserData.Instance.userId);
		Assert.Equal (user.Pid, UserData.Instance.platformId);
		Assert.Equal (4, server.Host.Users.Count);
	}

	[Fact]
	public void GooglePlaySignInFailsAndTheButtonShowsSignIn ()
	{
		TitleManager title = BuildTitle ();
		Engine.Step ();
		// The sprite names are cleared first, so the checks below show that the failed sign-in
		// wrote google_in.
		title.googlePlayUISprite.spriteName = title.googlePlayUIButton.normalSprite = null;
		title.OnClickGooglePlayLogin ();
		Assert.True (Engine.RunUntil (() => !GooglePlayController.Instance.isProcessing, 5f));

		Assert.False (GooglePlayController.Instance.googlePlayLoginStatus);
		Assert.Equal ("google_in", title.googlePlayUISprite.spriteName);
		Assert.Equal ("google_in", title.googlePlayUIButton.normalSprite);
	}

	[Fact]
	public void BackKeyAtTheTitleAsksAndYesQuits ()
	{
		TitleManager title = BuildTitle ();
		Engine.Step ();
		Engine.PressKey (KeyCode.Escape);
		// Thirty frames let the quit dialog open.
		Engine.Step (30);
		MenuCommonDialog dialog = title.uiRoot.GetComponentInChildren<MenuCommonDialog> ();
		Assert.Equal ("[000000]ゲームを終了するかにゃ？", dialog.messageLabel.text);
		Assert.True (dialog.buttonGroupYesNo.activeSelf);
		Assert.True (title.panelCollider.collider.enabled);
		Assert.DoesNotContain ("Application.Quit", Engine.Logs);

		dialog.OnClickYes ();
		// !dialog uses the bool conversion of UnityEngine.Object, which turns true once the dialog
		// has been destroyed.
		Assert.True (Engine.RunUntil (() => !dialog, 5f));
		Assert.Contains ("Application.Quit", Engine.Logs);
		Assert.False (title.panelCollider.collider.enabled);
	}

	[Fact]
	public void TappingATitleCatPlaysItsTweenAndTheNextTapSendsItBack ()
	{
		TitleActionController cats = Place<TitleActionController> ("TitleAction", c => {
			c.logoLast = Child (c.transform, "Logo");
			// Each public UITweener field gets a child holding a tween of that field's exact type,
			// disabled, lasting 0.5 s.
			foreach (FieldInfo f in typeof (TitleActionController).GetFields ().Where (f => typeof (UITweener).IsAssignableFrom (f.FieldType))) {
				// AddComponent<T> is closed over the field's type at run time through
				// MakeGenericMethod.
				UITweener tween = (UITweener)typeof (GameObject).GetMethod ("AddComponent", Type.EmptyTypes).MakeGenericMethod (f.FieldType).Invoke (Child (c.transform, f.Name), null);
				tween.enabled = false;
				tween.duration = 0.5f;
				f.SetValue (c, tween);
			}
			// The tapped cat's finished tween hands the title back to the random play.
			c.positionCat1.onFinished.Add (new EventDelegate (c, "PlayRandom"));
			c.positionCat1.to = new Vector3 (0f, 120f, 0f);
		});
		// A seeded pick: the random plays are cats 5 then 8, never cat 1.
		typeof (TitleActionController).GetField ("random_", Any).SetValue (cats, new System.Random (SeedPicking (4, 7)));
		// The logo stays inactive before the first frame.
		Assert.False (cats.logoLast.activeSelf);
		Engine.Step ();
		Assert.True (cats.positionCat5.enabled);
		Engine.RunUntil (() => !cats.positionCat5.enabled, 5f);

		// The first tap plays cat 1's tweens; the second tap comes while they are still running.
		cats.OnClickCat1 ();
		// A second tap waits until the first cat's play is over.
		cats.OnClickCat2 ();
		Assert.True (cats.positionCat1.enabled);
		Assert.True (cats.rotationCat1.enabled);
		Assert.False (cats.positionCat2.enabled);
		Assert.True (Engine.RunUntil (() => !cats.positionCat1.enabled, 5f));
		// The position tween ends at its "to" value, y = 120.
		Assert.Equal (120f, cats.positionCat1.transform.localPosition.y, 3);
		Engine.Step ();
		Assert.True (cats.positionCat8.enabled);

		cats.OnClickCat1 ();
		Assert.True (Engine.RunUntil (() => !cats.positionCat1.enabled, 5f));
		// The next tap sends cat 1 back from 120 to 0.
		Assert.Equal (0f, cats.positionCat1.transform.localPosition.y, 3);
	}

	static int SeedPicking (int first, int second)
	{
		// Seeds are tried from 0 upward until the first two Next(9) draws equal first and second.
		// Next(9) gives 0 to 8, so the draws 4 then 7 mean cats 5 then 8. The loop never ends for
		// a value outside 0 to 8.
		for (int seed = 0; ; seed++) {
			System.Random r = new System.Random (seed);
			if (r.Next (9) == first && r.Next (9) == second) return seed;
		}
	}
	[Fact]
	public void AReLoginTheServerRefusesShowsTheHomeErrorAndTheRequestWaits ()
	{
		// (The re-login that succeeds and retries: NetworkTests.ExpiredApiKeyLogsInAgainAndRetries.)
		UserData.Instance.userId = 7;
		UserData.Instance.platformId = "pf-unknown";
		UserData.Instance.uuId = "uu-unknown";
		UserData.Instance.apiKey = "expired";
		// The HomeMenu scene's dialog manager (the re-login's error handlers) and re-login controller.
		HomeMenuDialogManager dialogs = HomeScene.Ui ();
		GameObject uiRoot = dialogs.uiRoot;
		// PostLoginController is wired into ReLoginController before its Awake.
		Place<ReLoginController> ("ReLoginController", r => r.postLoginController = r.gameObject.AddComponent<PostLoginController> ());
		GetEventListController events = new GameObject ("GetEventListController").AddComponent<GetEventListController> ();
		bool answered = false;
		Engine.Step ();
		// All four callbacks set answered, so answered staying false shows that none of them ran.
		events.RequestGetEventList (() => answered = true, () => answered = true, () => answered = true, () => answered = true);
		MenuCommonDialog dialog = null;
		Assert.True (Engine.RunUntil (() => (dialog = uiRoot.GetComponentInChildren<MenuCommonDialog> ()) != null, 10f));

		Assert.StartsWith ("[000000]通信接続に失敗したのにゃ", dialog.messageLabel.text);
		Assert.True (dialogs.isOpen);
		// The refused re-login leaves the old key and the login-bonus flag untouched.
		Assert.Equal ("expired", UserData.Instance.apiKey);
		Assert.False (UserData.Instance.getLoginBonusFlag);
		Engine.Step (30);
		Assert.False (answered);
		// The request stays in progress, waiting behind the error.
		Assert.True (events.isProcessing);
	}

	[Fact]
	public void DuringMaintenanceTheTitleShowsTheNoticeAndOkGoesToMaintenance ()
	{
		// The maintenance status is set before the title is built, so the first request already
		// sees it.
		server.Host.MaintenanceStatus = 1;
		TitleManager title = BuildTitle ();
		Engine.Step ();
		title.OnClickStart ();
		MenuCommonDialog dialog = null;
		Assert.True (Engine.RunUntil (() => (dialog = title.uiRoot.GetComponentInChildren<MenuCommonDialog> ()) != null, 10f));
		Assert.Equal ("[000000]メンテナンス中にゃ", dialog.messageLabel.text);
		// The maintenance notice comes before any account is registered.
		Assert.Empty (server.Host.Users);

		Engine.Step (30);
		dialog.OnClickOK ();
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal (new[] { "Maintenance" }, Engine.LoadedLevels);
	}
}

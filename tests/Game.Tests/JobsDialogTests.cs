// Jobs of the HomeMenu dialogs, each from its entry through the game's own dialogs and request
// controllers against the server stand-in, with a user logged in and the master data loaded by the
// game's controllers (HomeScene.Login of Scenes.cs). Prefabs are GameObjects kept under an inactive holder (as a prefab asset is
// outside the scene); their inspector fields are wired by Wire() below.
using System;
using System.Linq;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class JobsDialogTests : IDisposable
{
	/// <summary>
	/// DeclaredOnly keeps each GetFields call to the fields declared on that one type, so Wire
	/// walks the base types itself and sees each field once; the NonPublic flag also lets Label and
	/// the score-record code read private fields by name.
	/// </summary>
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	readonly ServerFixture server;
	readonly HomeMenuDialogManager dialogs;
	/// <summary>
	/// Not readonly: LogInWithFriends replaces it with the account logged in as 1001, and later
	/// assertions read that account's server-side state.
	/// </summary>
	User user;

	public JobsDialogTests()
	{
		// The scene is reset before the server fixture and the UI are made; the no-gem dialog
		// prefab is registered before login, so every test has it in place.
		HomeScene.Reset();
		server = new ServerFixture();
		dialogs = HomeScene.Ui();
		dialogs.prefabNoGemDialog = Prefab<NoGemDialog>();
		user = HomeScene.Login(server.Host);
	}

	public void Dispose()
	{
		// xUnit builds a new instance for each test and calls Dispose after it, so the engine and
		// the server fixture are torn down once per test, in that order.
		Engine.Reset();
		server.Dispose();
	}

	/// A prefab: an object outside the scene with T (and its collider), fields wired.
	static T PrefabOf<T>(out GameObject go) where T : Component
	{
		// The holder object is inactive, so neither the prefab nor its components are found by
		// Open; only an instantiated copy is.
		go = HomeScene.Prefab(typeof(T).Name);
		// The collider is added before T, so it is already on the object when T is added.
		go.AddComponent<BoxCollider>();
		T c = go.AddComponent<T>();
		Wire(c);
		return c;
	}

	/// <summary>
	/// Returns the GameObject rather than the component, which is what the dialog manager's prefab
	/// fields hold.
	/// </summary>
	static GameObject Prefab<T>() where T : Component
	{
		GameObject go;
		PrefabOf<T>(out go);
		return go;
	}

	/// Wires a component's empty inspector fields as its prefab holds them: GameObject fields get a
	/// child object, NGUI widgets and the game's request controllers a child with that component,
	/// the dialog base sits on the dialog itself with its open/close tweens calling OnCompleteScale.
	static void Wire(Component c, int depth = 0)
	{
		// The walk stops before MonoBehaviour, so fields from the game's own base classes are
		// wired and Unity's are not.
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(All))
			{
				// Only serialized fields (public or [SerializeField]) that are still null are
				// filled. A field set before Wire runs is kept, and a second Wire over the same
				// component adds nothing to fields it already filled.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !ReferenceEquals(f.GetValue(c), null)) continue;
				Type ft = f.FieldType;
				object value = null;
				// GameObject fields get a new child named after the field. A HomeMenuDialogBase
				// field reuses one already on the same object, or else adds one there. Other
				// concrete components get a child carrying that type only if they are NGUI types
				// (global namespace in UILabel's assembly), *Controller types from the game's
				// assembly, or one of the three named types. Any other field stays null and is
				// skipped at the next check.
				if (ft == typeof(GameObject))
					value = Child(c, f.Name);
				else if (ft == typeof(HomeMenuDialogBase))
					value = c.gameObject.GetComponent<HomeMenuDialogBase>() ?? c.gameObject.AddComponent<HomeMenuDialogBase>();
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract
					&& ((ft.Assembly == typeof(UILabel).Assembly && ft.Namespace == null) || (ft.Name.EndsWith("Controller") && ft.Assembly == typeof(UserData).Assembly) || ft == typeof(PostNoticeCount) || ft == typeof(PlayerRecord) || ft == typeof(AvatarAtlasManager)))
					value = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(ft).Invoke(Child(c, f.Name), null);
				if (value == null) continue;
				f.SetValue(c, value);
				// Recursion happens only from depth 0, so a component added here is wired one
				// level deep and no further. This also bounds the case where the dialog base sits
				// on the same object as the dialog.
				if (value is HomeMenuDialogBase && depth == 0)
				{
					HomeMenuDialogBase dialogBase = (HomeMenuDialogBase)value;
					Wire(dialogBase, depth + 1);
					// Both open/close tweens are cut to 0.1 s so a dialog finishes opening or
					// closing within a few engine steps.
					dialogBase.tweenScale.duration = dialogBase.tweenAlpha.duration = 0.1f;
					// EventDelegate resolves OnCompleteScale by name on the dialog base, so the
					// end of the scale tween calls it as the prefab's inspector hook would.
					dialogBase.tweenScale.onFinished.Add(new EventDelegate(dialogBase, "OnCompleteScale"));
				}
				else if (value is Component && depth == 0)
					Wire((Component)value, depth + 1);
			}
	}

	static GameObject Child(Component parent, string name)
	{
		// The child is parented under the component's transform, so it is copied and destroyed
		// together with the dialog. Each child gets a collider because the game's code reads
		// .collider on buttons.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// The open dialog of type T in the scene, or null.
	static T Open<T>() where T : Component
	{
		// FindObjectOfType skips inactive objects, so prefabs under the inactive holder never
		// match. Only a live, instantiated dialog does.
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static bool Step(Func<bool> done)
	{
		// Ten is the time limit passed to RunUntil. On a timeout the assertion message carries the
		// whole engine log, so a stuck flow shows where it stopped.
		bool ok = Engine.RunUntil(done, 10f);
		Assert.True(ok, "timed out; log:\n" + string.Join("\n", Engine.Logs));
		return ok;
	}

	/// Runs until the one open MenuCommonDialog shows, returns its message.
	static MenuCommonDialog Common()
	{
		Assert.True(Step(() => Open<MenuCommonDialog>() != null), "no common dialog");
		// Runs ten further steps after the dialog appears, so its short open tween has played
		// before the caller taps a button.
		Engine.Step(10);
		return Open<MenuCommonDialog>();
	}

	/// Runs until a MenuCommonDialog showing `text` is open, returns it.
	internal static MenuCommonDialog Common(string text)
	{
		MenuCommonDialog found = null;
		// The lambda stores the dialog it found in found, so the caller gets the same instance
		// whose message matched. The wait ends only once an open common dialog's message contains
		// text.
		Step(() => (found = Open<MenuCommonDialog>()) != null && found.messageLabel.text.Contains(text));
		Engine.Step(10);
		return found;
	}

	// ---- unlock a barricaded stage with gems

	HomeMenuManager home;

	/// The home map after its start-up chain, the barricaded stage tapped: its unlock dialog.
	StageUnlockDialog OpenStageUnlock(int stage)
	{
		// The stage-unlock prefab is registered before arriving at the map. The map manager is
		// kept in home because the test later watches its homeCollider and homeAccessory.
		HomeScene.StageUnlockDialog(dialogs);
		home = HomeScene.Arrive(dialogs);
		HomeScene.Stage(stage).OnStageClick();
		Engine.Step(10);
		return Open<StageUnlockDialog>();
	}

	/// <summary>
	/// With the starting balance of 5 gems and a barricade price p, the client and server should
	/// both end at 5 − p; for example, p = 3 leaves 2.
	/// </summary>
	[Fact]
	public void UnlockingABarricadeWithGemsSpendsThemOnTheServer()
	{
		// The first barricade in master data, holding both its lock id (used to index barricade
		// state) and the id of the stage it blocks.
		BowlingArea.StageLock stageLock = MasterData.area.stageLocks[0];
		StageUnlockDialog dialog = OpenStageUnlock(stageLock.stageId);
		StageDetailController stage = HomeScene.Stage(stageLock.stageId);
		Assert.False(UserData.Instance.barricade[stageLock.id].unlockStatus);
		Assert.Equal("home_stage_lock", stage.areaIconController.spriteStage.spriteName);
		Assert.True(stage.collider.enabled);

		dialog.OnClickUnlockMoney();
		// Success closes the dialog, whose close plays the map's unlock effect (DoUnlockBarricade) to its end.
		Step(() => home.homeCollider.activeSelf);
		Step(() => !home.homeCollider.activeSelf);

		Assert.True(UserData.Instance.barricade[stageLock.id].unlockStatus);
		// The server records the unlocked barricade as 1 under the lock id, cast to the uint key
		// its dictionary uses.
		Assert.Equal(1u, user.Barricades[(uint)stageLock.id]);
		Assert.Equal(5 - MasterData.payment.barricade.price, UserData.Instance.gem);
		Assert.Equal((uint)UserData.Instance.gem, user.Tuna);
		Assert.Equal(UserData.Instance.gem.ToString(), HeaderGem.Instance.gem.text);
		// The barricade is gone from the map: stage 4 is drawn as a plain locked stage, its star board hidden,
		// and no longer tappable until stage 3 is cleared.
		Assert.Equal("home_stage_unlock", stage.areaIconController.spriteStage.spriteName);
		Assert.False(stage.areaIconController.unlockNormalBoard.activeSelf);
		Assert.False(stage.collider.enabled);
		Assert.True(home.homeAccessory.activeSelf);
		HomeScene.NoErrors();
	}

	/// <summary>
	/// Free gems on the server are zeroed before the dialog opens, so the unlock request fails for
	/// lack of gems.
	/// </summary>
	[Fact]
	public void UnlockingWithoutGemsOpensTheNoGemDialogAndKeepsTheBarricade()
	{
		user.GoldTunaFree = 0;
		BowlingArea.StageLock stageLock = MasterData.area.stageLocks[0];
		StageUnlockDialog dialog = OpenStageUnlock(stageLock.stageId);

		dialog.OnClickUnlockMoney();
		Assert.True(Step(() => Open<NoActionPointAndNoGemDialog>() != null));

		// Unity's overloaded != treats a destroyed component as null, so this asserts that the
		// unlock dialog was not closed.
		Assert.True(dialog != null);
		Assert.False(UserData.Instance.barricade[stageLock.id].unlockStatus);
		Assert.Equal(0u, user.Barricades[(uint)stageLock.id]);
		HomeScene.NoErrors();
	}

	// ---- refill action points with gems; share for action points

	ActionPointDialog OpenActionPoint()
	{
		// The prefab is registered on each call, so each test that opens the dialog gets a freshly
		// wired one.
		dialogs.prefabActionPointDialog = Prefab<ActionPointDialog>();
		dialogs.ShowActionPointDialog();
		Engine.Step(10);
		return Open<ActionPointDialog>();
	}

	void SpendActionPoints(ulong left)
	{
		// Server and client are given the same action-point count, so both sides agree before the
		// dialog opens.
		user.Energy = left;
		user.EnergyChangeDate = DateTime.Now;
		UserData.Instance.userActionPoint.Value = (int)left;
	}

	/// <summary>
	/// Both sides must reach the maximum: the client's actionPointMax and the server's
	/// ActionPointMax constant. The gem balance drops from 5 by the action-point price.
	/// </summary>
	[Fact]
	public void RefillingActionPointsSpendsGemsAndFillsToTheMax()
	{
		SpendActionPoints(1);
		ActionPointDialog dialog = OpenActionPoint();

		dialog.OnClickMaxRecoveryButton();
		Common("回復するかにゃ").OnClickYes();
		Common("に回復したにゃ");

		Assert.Equal(UserData.Instance.actionPointMax, UserData.Instance.userActionPoint.Value);
		Assert.Equal(GameServerHost.ActionPointMax, user.Energy);
		Assert.Equal(5 - MasterData.payment.actionPoint.price, UserData.Instance.gem);
		Assert.Equal((uint)UserData.Instance.gem, user.Tuna);
		// The KPI record of the confirm dialog and its Yes answer is awaited rather than read at
		// once, since it is sent alongside the refill flow rather than before the result dialog.
		Assert.True(Step(() => user.KpiDialogs.Any(k => k.Contains("StaminaMaxRecoveryDialog") && k.EndsWith("Yes"))));
		HomeScene.NoErrors();
	}

	[Fact]
	public void RefillingWithoutGemsOpensTheNoGemDialog()
	{
		SpendActionPoints(1);
		user.GoldTunaFree = 0;
		ActionPointDialog dialog = OpenActionPoint();

		dialog.OnClickMaxRecoveryButton();
		Common("回復するかにゃ").OnClickYes();
		Step(() => Open<NoActionPointAndNoGemDialog>() != null);

		// The count set by SpendActionPoints is unchanged on both sides, and the server's gem
		// total stays 0.
		Assert.Equal(1, UserData.Instance.userActionPoint.Value);
		Assert.Equal(1ul, user.Energy);
		Assert.Equal(0u, user.Tuna);
		HomeScene.NoErrors();
	}

	[Fact]
	public void SharingGivesActionPointsOnceADayAndOpensTheIntentUrl()
	{
		ActionPointDialog dialog = OpenActionPoint();

		dialog.OnClickShareLINE();
		Common("シェアしてくれて").OnClickOK();
		// The LINE share opens LINEURL followed by the URL-escaped share text; the reward arrives
		// as a second post (after the welcome present) worth 3.
		Assert.Contains("OpenURL: " + GameData.Instance.LINEURL + WWW.EscapeURL("みっちり"), string.Join("\n", Engine.Logs));
		Assert.Equal(2, user.Posts.Count);
		Assert.Equal(3u, user.Posts[1].ItemQunantity);
		Assert.Equal(2, UserData.Instance.message.allCount);
		Assert.Equal(2, HeaderPost.Instance.noticeCount.value);
		Assert.True(HeaderPost.Instance.isGet);

		// Waiting for the first result dialog to close keeps Common from matching it again for the
		// second share.
		Step(() => Open<MenuCommonDialog>() == null);
		dialog.OnClickShareTwitter();
		Common("シェアしてくれて");
		Assert.Contains(Engine.Logs, l => l.StartsWith("OpenURL: " + GameData.Instance.TwitterURL));
		// The Twitter share still opens its URL, but the post count stays 2: no second reward on
		// the same day.
		Assert.Equal(2, user.Posts.Count);
		Assert.Equal(2, UserData.Instance.message.allCount);
		HomeScene.NoErrors();
	}

	// ---- the post box

	/// The server's welcome present (made at post_entry) and a news post added here.
	void AddNews()
	{
		// The post-increment gives a fresh id, used as both Id and PostId. Type 2 is the type the
		// tests treat as news, shown with the "ひらく" button rather than the present's "もらう".
		uint id = user.NextPostId++;
		user.Posts.Add(new Post { Id = id, PostId = id, PostType = 2, Title = "おしらせ", Message = "メンテナンスのおしらせ" });
	}

	internal static PostDialog OpenPostBox(HomeMenuDialogManager dialogs, User user)
	{
		GameObject go;
		PostDialog prefab = PrefabOf<PostDialog>(out go);
		// The all-receive button gets a UISprite besides the collider Wire gave its object.
		prefab.allReceiveButton.gameObject.AddComponent<UISprite>();
		prefab.postContentPrefab = Prefab<PostContent>();
		dialogs.prefabPostDialog = go;
		dialogs.prefabPostInviteCodeDialog = Prefab<PostInviteCodeDialog>();
		// The header's counts come from get_user_data, made before the news post: refresh them.
		UserData.Instance.message.SetCount((int)user.PostCount);
		HeaderPost.Instance.ShowPostDialog();
		PostDialog dialog = null;
		// The rows are built after the message list arrives, so the wait needs a row for every
		// message and at least one row. A list that loaded empty would never satisfy it.
		Step(() => (dialog = Open<PostDialog>()) != null && Rows(dialog).Length == UserData.Instance.message.details.Count && Rows(dialog).Length > 0);
		Engine.Step(5);
		return dialog;
	}

	static PostContent[] Rows(PostDialog dialog)
	{
		// GetComponentsInChildren without includeInactive sees only active rows, so a destroyed
		// row drops out of the result.
		return dialog.uiGrid.GetComponentsInChildren<PostContent>();
	}

	internal static PostContent Row(PostDialog dialog, int postType)
	{
		// Single throws unless exactly one row has the post type, which also asserts there are no
		// duplicates.
		return Rows(dialog).Single(r => r.message_.postType == postType);
	}

	[Fact]
	public void OpeningThePostBoxListsThePostsFromTheServer()
	{
		AddNews();
		PostDialog dialog = OpenPostBox(dialogs, user);

		Assert.Equal(new[] { "ようこそ", "おしらせ" }, UserData.Instance.message.details.Select(d => d.title));
		Assert.Equal(2, UserData.Instance.message.unreadCount);
		Assert.Equal(2, HeaderPost.Instance.noticeCount.value);
		Assert.Equal("2", HeaderPost.Instance.noticeCount.label.text);
		Assert.Equal(new[] { "ようこそ", "おしらせ" }, Rows(dialog).Select(r => r.messageLabel.text));
		Assert.Equal(new[] { "もらう", "ひらく" }, Rows(dialog).Select(r => r.buttonLabel.text));
		HomeScene.NoErrors();
	}

	[Fact]
	public void AnEmptyPostBoxOnlySaysThereAreNoMessages()
	{
		// Both the server's posts and the client's message list are emptied, so neither side has
		// anything to show.
		user.Posts.Clear();
		UserData.Instance.message.Import(new NetworkHelper.MessageDetail[0]);
		dialogs.prefabPostDialog = Prefab<PostDialog>();

		HeaderPost.Instance.ShowPostDialog();
		Common("メッセージはないにゃ").OnClickOK();
		Step(() => Open<MenuCommonDialog>() == null);

		Assert.Null(Open<PostDialog>());
		// After the message is dismissed, the header is no longer marked as playing and no post
		// dialog was opened.
		Assert.False(HeaderPost.Instance.isPlaying_);
		HomeScene.NoErrors();
	}

	[Fact]
	public void ClaimingAPresentCreditsItsItemAndRemovesIt()
	{
		PostDialog dialog = OpenPostBox(dialogs, user);
		PostContent present = Row(dialog, 1);
		int actionPoints = UserData.Instance.userActionPoint.Value;

		// A tap while the escape animation plays is ignored, and the row still takes the next.
		dialogs.playingEscape = true;
		present.OnClickContents();
		dialogs.playingEscape = false;
		present.OnClickContents();
		Common("はじめてのプレゼント").OnClickOK();
		// Unity's overloaded == makes this true once the row's object is destroyed.
		Step(() => present == null);

		// The welcome present is one action point, added on both the client and the server.
		Assert.Equal(actionPoints + 1, UserData.Instance.userActionPoint.Value);
		Assert.Equal((ulong)actionPoints + 1, user.Energy);
		Assert.Equal(1, user.Posts[0].PostRead);
		Assert.True(UserData.Instance.message.details[0].postRead);
		Assert.Equal(0, HeaderPost.Instance.noticeCount.value);
		Assert.Empty(Rows(dialog));
		HomeScene.NoErrors();
	}

	[Fact]
	public void DeletingAPostRemovesItOnTheServerAndInTheList()
	{
		AddNews();
		PostDialog dialog = OpenPostBox(dialogs, user);
		PostContent news = Row(dialog, 2);

		news.OnClickContents();
		// Delete is chosen on the news message's common dialog; a second common dialog confirms
		// the deletion.
		Common("メンテナンスのおしらせ").OnClickDelete();
		Common("削除したにゃ").OnClickOK();
		Step(() => news == null);

		Assert.DoesNotContain(user.Posts, p => p.PostType == 2);
		Assert.Equal(new[] { "ようこそ" }, UserData.Instance.message.details.Select(d => d.title));
		// Only the welcome present remains, so the header count falls from 2 to 1.
		Assert.Equal(1, HeaderPost.Instance.noticeCount.value);
		Assert.Single(Rows(dialog));
		HomeScene.NoErrors();
	}

	// ---- with Facebook: this player is 1001, the friends who play log in on their own devices

	/// The friends' accounts, then this player's: a new device logged in as 1001 at the title.
	void LogInWithFriends(params string[] friends)
	{
		// The friends are registered before the login, so the login as 1001 already sees them.
		HomeScene.Friends(friends);
		user = HomeScene.Login(server.Host, "1001");
	}

	[Fact]
	public void ReceivingAllCollectsTheGiftsAndLeavesTheCampaignReward()
	{
		LogInWithFriends();
		// The player account is kept because the next steps log in on Mike's side.
		User player = user;
		// On Mike's device, an action point for this player.
		HomeScene.Friends("1002");
		NetworkHelper.PutGiveEnergy.PostList[] to = { new NetworkHelper.PutGiveEnergy.PostList { friend_id = "1001" } };
		// The ok and fail callbacks are passed to the request's success and error slots;
		// HomeScene.Run drives the engine until one of them is called.
		HomeScene.Run((ok, fail) => HomeScene.Add<PutGiveEnergyController>("Give").RequestPutGiveEnergy(to, ok, fail, fail, fail));
		// Back on this device.
		UserData.Instance.platformId = player.Pid;
		UserData.Instance.uuId = player.Uuid;
		HomeScene.LogIn("1001");
		HomeScene.Run((ok, fail) => HomeScene.Add<PutCampaignCodeController>("Campaign").RequestPutCampaignCode(1, "WELCOME", ok, fail, fail, fail));
		// Reload fetches user data again, so the gift and the campaign post appear in the client's
		// counts.
		HomeScene.Reload();
		AddNews();
		PostDialog dialog = OpenPostBox(dialogs, user);
		Assert.Equal(new[] { "ようこそ", "Mike", server.Host.Campaigns[0].CampaignName, "おしらせ" }, Rows(dialog).Select(r => r.messageLabel.text));
		Assert.True(dialog.allReceiveButton.gameObject.collider.enabled);
		int actionPoints = UserData.Instance.userActionPoint.Value;
		int tuna = UserData.Instance.gem;

		dialog.OnClickAllReceive();
		Common("全て受け取るかにゃ").OnClickYes();
		Common("受け取ったにゃ");

		// The two action points are the welcome present (1) and Mike's gift (1). The campaign
		// reward and the news stay in the box, so the gem balance is unchanged.
		Assert.Equal(actionPoints + 2, UserData.Instance.userActionPoint.Value);
		Assert.Equal((ulong)actionPoints + 2, user.Energy);
		Assert.Equal(tuna, UserData.Instance.gem);
		Assert.Equal((uint)tuna, user.Tuna);
		Assert.Equal(new ushort[] { 3, 2 }, user.Posts.Select(p => p.PostType));
		Assert.Equal(new[] { server.Host.Campaigns[0].CampaignName, "おしらせ" }, UserData.Instance.message.details.Select(d => d.title));
		Assert.Equal(new[] { 3, 2 }, Rows(dialog).Select(r => r.message_.postType));
		HomeScene.NoErrors();
	}

	/// The footer's friend button: the friend list, its rows built from a row prefab, once its first page is shown.
	FriendListDialog OpenFriendList()
	{
		// The footer is built and wired by hand, since its friend button is the entry to the list.
		HomeFooter footer = new GameObject("HomeFooter").AddComponent<HomeFooter>();
		Wire(footer);
		GameObject go;
		FriendListDialog prefab = PrefabOf<FriendListDialog>(out go);
		// The atlas manager goes on the dialog object itself, not on a child as Wire would place
		// it.
		prefab.avatarAtlasManager = go.AddComponent<AvatarAtlasManager>();
		// The out argument stores the row prefab's GameObject directly in the dialog's row-prefab
		// field.
		FriendListContent row = PrefabOf<FriendListContent>(out prefab.prefabFriendListContent);
		row.button.gameObject.AddComponent<UISprite>();
		dialogs.prefabFriendListDialog = go;

		footer.OnClickFriendButton();
		FriendListDialog dialog = null;
		// The wait ends once rows exist and the dialog's Collider object has been turned off.
		Step(() => (dialog = Open<FriendListDialog>()) != null && FriendRows(dialog).Length > 0 && !dialog.Collider.activeSelf);
		return dialog;
	}

	static FriendListContent[] FriendRows(FriendListDialog dialog)
	{
		return dialog.grid.GetComponentsInChildren<FriendListContent>();
	}

	[Fact]
	public void TheFriendListShowsTheFriendsWhoPlayTenAPageWithTheirPictures()
	{
		// Eleven friends, 1002 through 1012, fill one page of ten and leave one for the second
		// page.
		string[] friends = Enumerable.Range(1002, 11).Select(id => id.ToString()).ToArray();
		LogInWithFriends(friends);
		FriendListDialog dialog = OpenFriendList();

		FriendListContent[] rows = FriendRows(dialog);
		Assert.Equal(new[] { "Mike", "Kuro" }, rows.Take(2).Select(r => r.friendName.text));
		Assert.Equal(10, rows.Length);
		Assert.Equal("すてーじ 1", rows[0].unlockedLevel.text);
		Assert.True(dialog.nextButton.activeSelf);
		Assert.False(dialog.prevButton.activeSelf);
		// Icons load after the rows are shown, so the last row's sprite is awaited before the
		// sprite names are compared.
		Step(() => rows[9].icon.spriteName != null);
		Assert.Equal(friends.Take(10), rows.Select(r => r.icon.spriteName));
		// The tenth friend is 1002 + 9 = 1011, so its picture must be in the avatar atlas.
		Assert.NotNull(rows[9].icon.atlas.GetSprite("1011"));

		dialog.OnClickNextPage();
		Step(() => FriendRows(dialog).Length == 1);
		Assert.Equal("Kotetsu", FriendRows(dialog)[0].friendName.text);
		Assert.False(dialog.nextButton.activeSelf);
		Assert.True(dialog.prevButton.activeSelf);

		dialog.OnClickPrevPage();
		Step(() => FriendRows(dialog).Length == 10);
		Assert.Equal("Mike", FriendRows(dialog)[0].friendName.text);
		Assert.True(dialog.nextButton.activeSelf);
		HomeScene.NoErrors();
	}

	[Fact]
	public void GivingAFriendAnActionPointFromItsRowSendsAPresentAndGreysTheButton()
	{
		LogInWithFriends("1002", "1003");
		FriendListDialog dialog = OpenFriendList();
		FriendListContent mike = FriendRows(dialog).Single(r => r.friendName.text == "Mike");
		Assert.True(mike.button.gameObject.collider.enabled);

		mike.OnClickRequestActionPoint();
		Common("プレゼントしたにゃ").OnClickOK();
		// The present flag is set on the client only after the server answers, so it is awaited.
		Step(() => UserData.Instance.friendData.GetFriendDataDetail("1002").presentFlag);

		Post gift = server.Host.Users.Values.Single(u => u.FacebookId == "1002").Posts.Last();
		// The gift on Mike's account is post type 1, item type 2, quantity 1, and its title is
		// this player's name.
		Assert.Equal(new object[] { (ushort)1, (ushort)2, 1u, "Tama" }, new object[] { gift.PostType, gift.ItemType, gift.ItemQunantity, gift.Title });
		Assert.False(mike.button.gameObject.collider.enabled);
		Assert.True(FriendRows(dialog).Single(r => r.friendName.text == "Kuro").button.gameObject.collider.enabled);
		// The server keeps today's gift: a new get_user_data still marks Mike as given.
		HomeScene.Reload();
		// After a fresh get_user_data, Mike remains flagged as given and Kuro does not.
		Assert.Equal(1, UserData.Instance.pesterCount);
		Assert.True(UserData.Instance.friendData.GetFriendDataDetail("1002").presentFlag);
		Assert.False(UserData.Instance.friendData.GetFriendDataDetail("1003").presentFlag);
		HomeScene.NoErrors();
	}

	[Fact]
	public void InvitingFacebookFriendsSendsTheInviteAndRecordsTheFriends()
	{
		LogInWithFriends("1002");
		dialogs.prefabInviteInputDialog = Prefab<InviteInputDialog>();
		dialogs.ShowInviteInputDialog();
		Engine.Step(10);

		Open<InviteInputDialog>().OnClickFB();
		Common("招待メッセージを送ったにゃ");

		Assert.True(FacebookController.Instance.facebookInviteStatus);
		// The invited list must hold every id in FacebookUsers but the first. Each entry is split
		// at ':' to take its id.
		Assert.Equal(ServerFixture.FacebookUsers.Split(',').Select(u => u.Split(':')[0]).Skip(1), user.Invited);
		HomeScene.NoErrors();
	}

	// ---- a score record

	/// The score record dialog prefab: its first row, copied into a page of rows.
	void ScoreRecordPrefab()
	{
		GameObject go;
		ScoreRecordDialog prefab = PrefabOf<ScoreRecordDialog>(out go);
		go.AddComponent<GetReportCardController>();
		// The row template is the GameObject that Wire made for mEriaRecordObject. It is turned
		// off, so it is counted only when inactive rows are included.
		GameObject rowObject = (GameObject)typeof(ScoreRecordDialog).GetField("mEriaRecordObject", All).GetValue(prefab);
		rowObject.SetActive(false);
		// The first row stands on the page with the rows copied from it.
		rowObject.transform.parent = ((GameObject)typeof(ScoreRecordDialog).GetField("mPageObject", All).GetValue(prefab)).transform;
		rowObject.AddComponent<UISprite>();
		// The StageRecord is wired separately, since the row object is only a child the dialog's
		// Wire made.
		StageRecord stageRecord = rowObject.AddComponent<StageRecord>();
		Wire(stageRecord);
		// The three star sprites are set by hand because Wire leaves array fields empty.
		typeof(StageRecord).GetField("mStageStar", All).SetValue(stageRecord, new[] { 1, 2, 3 }.Select(i => new GameObject("star" + i).AddComponent<UISprite>()).ToArray());
		dialogs.prefabScoreRecordDialog = go;
	}

	static string Label(Component c, string field)
	{
		// GetType().GetField with DeclaredOnly finds only fields declared on the component's
		// concrete type.
		return ((UILabel)c.GetType().GetField(field, All).GetValue(c)).text;
	}

	[Fact]
	public void TheOwnScoreRecordShowsTheReportCardFromTheServer()
	{
		// Stage 1 on the server gets score 1234 and achievement 2, which the record must show as
		// 1234 and 2 stars.
		user.Stages[1].Score = 1234;
		user.Stages[1].Achievement = 2;
		ScoreRecordPrefab();
		UserIconController icon = new GameObject("UserIcon").AddComponent<UserIconController>();
		Wire(icon);
		// One engine step lets the icon start before it is clicked.
		Engine.Step();

		icon.OnClickIcon();
		ScoreRecordDialog dialog = null;
		// Inactive rows are included in the count, so the page is complete once it holds
		// RecordPageMaxNum rows, template included.
		Step(() => (dialog = Open<ScoreRecordDialog>()) != null && dialog.GetComponentsInChildren<StageRecord>(true).Length == GameData.Instance.RecordPageMaxNum);

		PlayerRecordData record = dialog.playerRecordData;
		Assert.True(record.isPlayerMine);
		Assert.Equal(1234, record.stage[1].hiscore);
		Assert.Equal(2, record.stage[1].stars);
		Assert.True(record.stage[1].unlock);
		Assert.False(record.stage[2].unlock);
		StageRecord first = dialog.GetComponentsInChildren<StageRecord>(true).Single(r => r.CheckRecordNo(1));
		Assert.Equal("1234", Label(first, "mStageScore"));
		PlayerRecord player = (PlayerRecord)typeof(ScoreRecordDialog).GetField("mPlayerRecord", All).GetValue(dialog);
		Assert.Equal("あなた", Label(player, "mPlayerName"));
		HomeScene.NoErrors();
	}

	[Fact]
	public void AFriendsRecordPagesThroughTheMapsAreasEachWithItsStagesAndRate()
	{
		// Mike reached stage 22, scored ten points a stage number and took every pin of stages 1-4, 21 and 22.
		LogInWithFriends("1002");
		User mike = server.Host.Users.Values.Single(u => u.FacebookId == "1002");
		for (ulong id = 1; id <= 22; id++)
		{
			mike.Stages[id].Unlock = 1;
			mike.Stages[id].Score = id * 10;
			// The full pin count of stages 1–4 and 21–22 sets the rates checked below: 4 of the 20
			// stages in area 1 is 20.0%, and 2 of the 4 stages in area 2 is 50.0%.
			mike.Stages[id].PinCount = id <= 4 || id > 20 ? (uint)LevelDataUtility.GetTotalPin((int)id) : 0;
		}
		HomeScene.Reload();
		ScoreRecordPrefab();
		HomeMenuManager map = HomeScene.Arrive(dialogs);
		// The map moves to its next area; the wait lets the move tween finish before stage 22's
		// friend icon is tapped.
		map.OnClickNext();
		Step(() => !map.IsMoveTween);

		HomeScene.Stage(22).friendIconController.OnClickIcon();
		ScoreRecordDialog dialog = null;
		Step(() => (dialog = Open<ScoreRecordDialog>()) != null && dialog.GetComponentsInChildren<StageRecord>(true).Length == GameData.Instance.RecordPageMaxNum);
		PlayerRecord player = (PlayerRecord)typeof(ScoreRecordDialog).GetField("mPlayerRecord", All).GetValue(dialog);
		// Only active rows are read, ordered by record number, so the hidden template and unused
		// rows are left out.
		Func<string[]> page = () => new[] { Label(player, "mEriaName"), Label(player, "mEriaPerfectRate") }.Concat(dialog.GetComponentsInChildren<StageRecord>()
			.OrderBy(r => r.GetRecordNo()).Select(r => Label(r, "mStageName") + " " + Label(r, "mStageScore"))).ToArray();

		Assert.False(dialog.playerRecordData.isPlayerMine);
		Assert.Equal(new[] { "えりあ01", "20.0%" }.Concat(Enumerable.Range(1, 20).Select(id => "すてーじ  " + id.ToString("00") + " " + id * 10)), page());
		dialog.OnClick_NextEria();
		Assert.Equal(new[] { "えりあ02", "50.0%", "すてーじ  21 210", "すてーじ  22 220", "すてーじ  23 －", "すてーじ  24 －" }, page());
		dialog.OnClick_NextEria();
		// The special area is reached after the last map area; Mike played none of it, so both its
		// stages show no score and the rate is 0.0%.
		Assert.Equal(new[] { "すぺしゃる", "0.0%", "すてーじ  01 －", "すてーじ  02 －" }, page());
		HomeScene.NoErrors();
	}

	[Fact]
	public void AFriendsReportWithoutTheStagesNotReachedStillFillsTheSpecialStages()
	{
		// Mike reached stage 2 and played the first special stage; the server sends no row for the stages not reached.
		LogInWithFriends("1002");
		User mike = server.Host.Users.Values.Single(u => u.FacebookId == "1002");
		// Stages 3–24 are removed from Mike's account, so the server sends no row for them.
		for (ulong id = 3; id <= 24; id++) mike.Stages.Remove(id);
		mike.Stages[2].Unlock = mike.Stages[10001].Unlock = 1;
		mike.Stages[10001].Score = 500;
		HomeScene.Reload();
		ScoreRecordPrefab();
		HomeScene.Arrive(dialogs);

		HomeScene.Stage(2).friendIconController.OnClickIcon();
		ScoreRecordDialog dialog = null;
		Step(() => (dialog = Open<ScoreRecordDialog>()) != null && dialog.GetComponentsInChildren<StageRecord>(true).Length == GameData.Instance.RecordPageMaxNum);
		// Two area steps reach the special stages, where the first shows 500 and the second no
		// score.
		dialog.OnClick_NextEria();
		dialog.OnClick_NextEria();
		Assert.Equal(new[] { "すてーじ  01 500", "すてーじ  02 －" }, dialog.GetComponentsInChildren<StageRecord>()
			.OrderBy(r => r.GetRecordNo()).Select(r => Label(r, "mStageName") + " " + Label(r, "mStageScore")));
		HomeScene.NoErrors();
	}
}

// Jobs of the card collection, the stage-setting scene (stage info, ranking, starting a
// stage, running out of action points, going back), the KPI log of dialog choices and the reminder
// notifications, driven through the game's own scripts on GameObjects built as the scenes would hold them,
// against the server stand-in.
using System;
using System.Linq;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance of this class for each test and calls Dispose after it, so every test
/// gets its own server and its own login.
/// </summary>
public class JobsStageTests : IDisposable
{
	/// <summary>
	/// Field initializers run before the constructor body, so the server already exists when the
	/// constructor logs in through server.Host.
	/// </summary>
	readonly ServerFixture server = new ServerFixture();
	/// <summary>
	/// The player's rows on the server; tests change them directly and then either call
	/// HomeScene.Reload or build the scene, so the client reads the new values.
	/// </summary>
	readonly User user;

	public JobsStageTests()
	{
		// Clearing static scene state before the stage level is set and the login happens keeps a
		// previous test's levels, dialogs or user data from leaking in.
		HomeScene.Reset();
		// Stage 1 is the stage that StageSetting shows and that StartBowling starts; the tests
		// assert "すてーじ01" and a stageId of 1.
		HomeMenuManager.selectStageLevel = 1;
		user = HomeScene.Login(server.Host);
	}

	public void Dispose()
	{
		// Static state is cleared before the server goes away, so nothing left in the scene keeps
		// using a disposed host.
		HomeScene.Reset();
		server.Dispose();
	}

	// ---- StageSetting scene

	/// <summary>The StageSetting scene's objects with the inspector fields its jobs read.</summary>
	internal static StageSettingManager StageSetting()
	{
		HomeScene.Ui();
		// The character list's Start makes the list that the manager's Start fills: it comes first.
		StageSettingController list = HomeScene.Add<StageSettingController>("StageSettingController");
		list.table = HomeScene.Add<UITable>("Table");
		list.scrollView = HomeScene.Add<UIScrollView>("ScrollView");
		GameObject row = HomeScene.Prefab("CharacterContent");
		StageCharacterController character = row.AddComponent<StageCharacterController>();
		character.ballTexture = HomeScene.Add<UISprite>("ball", row);
		character.ballNum = HomeScene.Add<UILabel>("num", row);
		character.dragScrollView = HomeScene.Add<UIDragScrollView>("drag", row);
		// The row prefab carries its own ball sprite, count label and drag component, so every row
		// the list clones from it has these already wired.
		list.characterContentPrefab = row;

		ScoreTable table = HomeScene.Add<ScoreTable>("ScoreTable");
		table.contents = HomeScene.Go("contents", table.gameObject);
		TweenScale open = table.contents.AddComponent<TweenScale>();
		open.duration = 0.2f;
		// When the 0.2 s open scale finishes, the ScoreTable's OnFinished method is called by
		// name; the score test steps 20 frames before it clicks close so this can happen first.
		open.onFinished.Add(new EventDelegate(table, "OnFinished"));
		table.extraContents = HomeScene.Go("extraContents", table.gameObject);
		table.listener = table.contents.AddComponent<UIEventListener>();
		// There is one label per star threshold, in order; for stage 1 the test expects "100 以上",
		// "300 以上" and "680 以上".
		table.labels = new[] { HomeScene.Add<UILabel>("star1"), HomeScene.Add<UILabel>("star2"), HomeScene.Add<UILabel>("star3") };
		table.border = HomeScene.Add<UISprite>("border");
		table.extra = new ScoreTable.Extra { description = HomeScene.Add<UILabel>("description"), reward = HomeScene.Add<UILabel>("reward"), stamp = HomeScene.Add<UISprite>("stamp") };
		// The inspector fields listed below are all set while the object is still inactive; it is
		// only activated at the end, so the manager's Awake and Start see every field.
		table.clip = new ScoreTable.Clip();

		// The first stages' tutorial pages are handed on to the bowling scene in this dialog.
		TutorialDialog tutorial = HomeScene.Add<TutorialDialog>("TutorialDialog");
		tutorial.contents = HomeScene.Go("contents", tutorial.gameObject);
		HomeScene.Wire<UIEventListener>(tutorial, tutorial.gameObject, "prev", "next", "close");

		// The manager and the list reference each other, and both links are set before activation.
		GameObject go = HomeScene.Go("StageSettingManager", null, false);
		StageSettingManager manager = go.AddComponent<StageSettingManager>();
		list.manager = manager;
		manager.stageSettingController = list;
		HomeScene.Wire<UILabel>(manager, go, "stageDescription", "stageIndexLabel", "score", "getCatCount", "extraMissionStatus", "catButtonLabel");
		HomeScene.Wire<UISprite>(manager, go, "stageBackground", "star1", "star2", "star3", "perfectIcon", "extraMissionIcon");
		HomeScene.Wire<Transform>(manager, go, "colliderAll", "stageInfoRoot", "catShowRoot", "catContents", "noFBLoginRankingMessage");
		manager.stageBackgroundButton = HomeScene.Add<UIButton>("stageBackgroundButton", go);
		manager.catContentsPanel = HomeScene.Add<UIPanel>("catContentsPanel", go);
		manager.putStageStartController = go.AddComponent<PutStageStartController>();
		manager.putEnergyRecoveryController = go.AddComponent<PutEnergyRecoveryController>();
		manager.putGiveEnergyController = go.AddComponent<PutGiveEnergyController>();
		manager.getEventListController = go.AddComponent<GetEventListController>();
		manager.getCampaignCatListController = go.AddComponent<GetCampaignCatListController>();
		// This is a single empty TutorialData; the start test checks that this same array reaches
		// TutorialDialog.Instance.data.
		manager.tutorialDataStage1 = new[] { ScriptableObject.CreateInstance<TutorialData>() };
		go.SetActive(true);
		// Stepping one frame lets the Start methods run, so the caller gets a scene that has
		// already been filled in.
		Engine.Step();
		return manager;
	}

	[Fact]
	public void StageSettingShowsTheStagesRecordTipAndScoreTable()
	{
		StageRow row = user.Stages[1];
		// These values drive the asserts below: an Achievement of 2 shows star2 and hides star3,
		// and an ExtraMissionClear of 1 gives "達成!" and the stamp sprite.
		row.Score = 450;
		row.Achievement = 2;
		row.PinCount = 2;
		row.ExtraMissionClear = 1;
		// The rows were changed on the server, so the client reloads them before the scene reads
		// them.
		HomeScene.Reload();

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
		// The list holds one entry for each character detail in the master data.
		Assert.Equal(MasterData.character.details.Length, manager.stageSettingController.stateCharacterList.Count);

		manager.OnClickScoreButton();
		ScoreTable table = ScoreTable.Instance;
		Assert.Equal(new[] { "100 以上", "300 以上", "680 以上" }, table.labels.Select(l => l.text));
		Assert.Equal("stamp", table.extra.stamp.spriteName);
		// Opening the table turns colliderAll on, which blocks input to the screen beneath it
		// until the table is closed.
		Assert.True(manager.colliderAll.activeSelf);
		// The table closes with its button once opened; the screen takes input again.
		Engine.Step(20);
		table.listener.OnClick();
		// RunUntil returns false if the condition does not hold within the 5 s limit, which fails
		// the assert and does not hang the test.
		Assert.True(Engine.RunUntil(() => !manager.colliderAll.activeSelf, 5f));
		Assert.False(table.isActive);
		HomeScene.NoErrors();
	}

	[Fact]
	public void BackButtonAndEscapeLeaveStageSettingForTheMapBelowIt()
	{
		// A HomeMenu-then-StageSetting level stack gives the back button a level to return to.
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
		// Waiting for exactly five loads covers this sequence: HomeMenu, StageSetting, back to
		// HomeMenu, StageSetting again, and Escape back to HomeMenu.
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count == 5, 5f));
		Assert.Equal(new[] { "HomeMenu", "StageSetting", "HomeMenu", "StageSetting", "HomeMenu" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	[Fact]
	public void StartBowlingSpendsAnActionPointAndOpensTheBowlingScene()
	{
		StageSettingManager manager = StageSetting();
		// This is the energy before the start, so the test can check that exactly one point was
		// spent, on the server and in the client's userActionPoint.
		ulong energy = user.Energy;

		manager.StartBowling();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Contains("Bowling"), 10f));

		Assert.Equal(energy - 1, user.Energy);
		Assert.Equal((int)user.Energy, UserData.Instance.userActionPoint.Value);
		// The server recorded a play under the play id that the bowling manager holds.
		Assert.True(user.Plays.ContainsKey(BowlingManager.playId));
		// LevelDetailObject carries the chosen stage, its layout and the offered card into the
		// Bowling scene.
		LevelDetailObject level = LevelDetailObject.Find();
		Assert.Equal(1, level.stageId);
		Assert.Same(MasterData.stages.FindByLevel(1).levelData, level.levelData);
		// The server offers the stage's first missing card.
		Assert.Equal(1, level.cardId);
		Assert.Equal(new[] { true, true }, level.cardAppear);
		// A new player's first stage brings its tutorial along, once.
		Assert.Same(manager.tutorialDataStage1, TutorialDialog.Instance.data);
		// The tutorial is marked as confirmed, which is what keeps it from coming along a second
		// time.
		Assert.True(UserData.Instance.gameTutorial[1].confirm);
		HomeScene.NoErrors();
	}

	/// <summary>A start with no action points left: the NoActionPointDialog opens and is up.</summary>
	NoActionPointDialog StartWithoutActionPoints(StageSettingManager manager)
	{
		// Energy 0 with a change date of now means no recovery time has passed, so the start finds
		// no points.
		user.Energy = 0;
		user.EnergyChangeDate = DateTime.Now;
		manager.StartBowling();
		NoActionPointDialog dialog = null;
		// The lambda assigns the dialog it finds, so the object found by polling is the one
		// returned.
		Assert.True(Engine.RunUntil(() => (dialog = (NoActionPointDialog)UnityEngine.Object.FindObjectOfType(typeof(NoActionPointDialog))) != null, 10f));
		// The dialog stays up for 30 frames before its label is read or its buttons are pressed.
		Engine.Step(30);
		// The label carries NGUI colour markup before the count; the refill test expects exactly
		// these 3 gems to be taken from Tuna.
		Assert.Equal("[FF8C00]3", dialog.needGemLabel.text);
		return dialog;
	}

	[Fact]
	public void OutOfActionPointsYesRefillsThemWithGems()
	{
		StageSettingManager manager = StageSetting();
		uint tuna = user.Tuna;
		StartWithoutActionPoints(manager).OnClickOK();

		// The common dialog appearing marks the end of the refill exchange.
		Assert.True(Engine.RunUntil(() => (MenuCommonDialog)UnityEngine.Object.FindObjectOfType(typeof(MenuCommonDialog)) != null, 10f));
		Assert.Equal(user.EnergyMax, user.Energy);
		Assert.Equal(tuna - 3, user.Tuna);
		Assert.Equal(UserData.Instance.actionPointMax, UserData.Instance.userActionPoint.Value);
		Assert.Equal((int)user.Tuna, UserData.Instance.gem);
		// A refill only restores action points; it does not go on into the stage.
		Assert.False(Engine.LoadedLevels.Contains("Bowling"));
		// The choice reached the server's KPI log.
		Assert.True(Engine.RunUntil(() => user.KpiDialogs.Any(), 5f), string.Join("\n", Engine.Logs));
		Assert.EndsWith("NoActionPointDialog StageDetail Yes", user.KpiDialogs.Last());
		HomeScene.NoErrors();
	}

	[Fact]
	public void OutOfActionPointsNoShowsTheAd()
	{
		StageSettingManager manager = StageSetting();
		StartWithoutActionPoints(manager).OnClickNG();

		// Once the dialog has closed, the interstitial the screen loaded on its start shows over the locked
		// screen, then closes and gives the screen back.
		Assert.True(Engine.RunUntil(() => FiveAdHelper.isPerform, 5f));
		Assert.True(manager.colliderAll.activeSelf);
		Assert.True(Engine.RunUntil(() => !FiveAdHelper.isPerform && !manager.colliderAll.activeSelf, 5f));
		// Declining leaves the energy at 0 on the server.
		Assert.Equal(0ul, user.Energy);
		Assert.True(Engine.RunUntil(() => user.KpiDialogs.Any(), 5f));
		Assert.EndsWith("NoActionPointDialog StageDetail No", user.KpiDialogs.Last());
		HomeScene.NoErrors();
	}

	[Fact]
	public void OutOfActionPointsAndGemsOffersTheShopAndLogsTheAnswer()
	{
		// With GoldTunaFree at 0, OK on the first dialog leads to NoActionPointAndNoGemDialog and
		// not to a refill.
		user.GoldTunaFree = 0;
		StageSettingManager manager = StageSetting();
		StartWithoutActionPoints(manager).OnClickOK();

		NoActionPointAndNoGemDialog noGem = null;
		Assert.True(Engine.RunUntil(() => (noGem = (NoActionPointAndNoGemDialog)UnityEngine.Object.FindObjectOfType(typeof(NoActionPointAndNoGemDialog))) != null, 10f));
		// Nothing was refilled, because the gems were not there.
		Assert.Equal(0ul, user.Energy);
		Engine.Step(30);
		noGem.OnClickNG();
		// Both answers are logged in order: Yes on the first dialog, then No on the shop offer.
		Assert.True(Engine.RunUntil(() => user.KpiDialogs.Count == 2, 5f));
		Assert.EndsWith("NoActionPointDialog StageDetail Yes", user.KpiDialogs[0]);
		Assert.EndsWith("NoActionPointAndNoGemDialog StageDetail No", user.KpiDialogs[1]);
		// The screen takes input again.
		Assert.True(Engine.RunUntil(() => !manager.colliderAll.activeSelf, 5f));
		HomeScene.NoErrors();
	}

	/// <summary>The StageSetting scene's ranking strip, with its row prefab and the atlas of the players' pictures.</summary>
	static RankingManager Ranking()
	{
		GameObject row = HomeScene.Prefab("RankingContent");
		RankingContent content = row.AddComponent<RankingContent>();
		content.dragScrollView = row.AddComponent<UIDragScrollView>();
		content.dragScrollViewActionButton = row.AddComponent<UIDragScrollView>();
		// The present button needs a sprite and a BoxCollider, because the ranking test reads
		// collider.enabled to tell whether a gift can still be sent from that row.
		content.button = HomeScene.Add<UIButton>("present", row);
		content.button.gameObject.AddComponent<UISprite>();
		content.button.gameObject.AddComponent<BoxCollider>();
		HomeScene.Wire<UISprite>(content, row, "icon", "rank");
		HomeScene.Wire<UILabel>(content, row, "score", "rakningName");

		RankingManager ranking = HomeScene.Add<RankingManager>("RankingManager");
		ranking.prefabRankingContent = row;
		ranking.scrollView = HomeScene.Add<UIScrollView>("ScrollView", ranking.gameObject);
		ranking.scrollView.gameObject.AddComponent<UIPanel>();
		ranking.grid = HomeScene.Add<UIGrid>("Grid", ranking.scrollView.gameObject);
		ranking.center = ranking.grid.gameObject.AddComponent<UICenterOnChild>();
		HomeScene.Wire<UISprite>(ranking, ranking.gameObject, "arrowLeft", "arrowRight");
		// The avatar atlas gathers the players' pictures; the test checks that it holds a sprite
		// named after the player's id.
		ranking.avatarAtlasManager = ranking.gameObject.AddComponent<AvatarAtlasManager>();
		return ranking;
	}

	[Fact]
	public void TheRankingListsThePlayerAndTheFriendsByScoreAndARowGivesAFriendAnActionPoint()
	{
		// The friend ids are declared before logging in as 1001, so the ranking request can
		// include them.
		HomeScene.Friends("1002", "1003", "1004");
		User me = HomeScene.Login(server.Host, "1001");
		// This finds the server row of a player by Facebook id, to set scores and read posts.
		Func<string, User> player = id => server.Host.Users.Values.Single(u => u.FacebookId == id);
		me.Stages[1].Score = 720;
		player("1002").Stages[1].Score = 900;
		player("1003").Stages[1].Score = 720;
		RankingManager ranking = Ranking();
		StageSettingManager manager = StageSetting();

		// Shiro (1004) has no score on the stage; equal scores share a rank.
		Assert.False(manager.noFBLoginRankingMessage.activeSelf);
		RankingContent[] rows = null;
		// Only three rows appear, because 1004 has no score on the stage.
		Assert.True(Engine.RunUntil(() => (rows = ranking.grid.GetComponentsInChildren<RankingContent>()).Length == 3, 5f));
		Assert.Equal(new[] { "Mike", "Tama", "Kuro" }, rows.Select(r => r.rakningName.text));
		Assert.Equal(new[] { "900", "720", "720" }, rows.Select(r => r.score.text));
		// The two players on 720 both get rank 2, so the ranks read 1, 2, 2.
		Assert.Equal(new[] { "rank_number_1", "rank_number_2", "rank_number_2" }, rows.Select(r => r.rank.spriteName));
		// Pictures arrive later than the rows, so the test waits for the first icon's sprite.
		Assert.True(Engine.RunUntil(() => rows[0].icon.spriteName == "1002", 5f));
		Assert.NotNull(rows[0].icon.atlas.GetSprite("1001"));
		// Row 1 is the player, whose name "Tama" is the title of the gift below, so its present
		// button is off; row 2 is friend 1003.
		Assert.False(rows[1].button.gameObject.collider.enabled);
		Assert.True(rows[2].button.gameObject.collider.enabled);

		rows[2].OnClickPresent();
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(MenuCommonDialog)) != null, 5f));
		// After a gift the button turns off, and the friend's presentFlag stays set in the client.
		Assert.False(rows[2].button.gameObject.collider.enabled);
		Assert.True(UserData.Instance.friendData.GetFriendDataDetail("1003").presentFlag);
		Post gift = player("1003").Posts.Last();
		// The post that 1003 receives has post type 1, item type 2 and the sender's name as its
		// title.
		Assert.Equal(new object[] { (ushort)1, (ushort)2, "Tama" }, new object[] { gift.PostType, gift.ItemType, gift.Title });
		// Player 1002 still has exactly one post after the gift to 1003.
		Assert.Single(player("1002").Posts);
		HomeScene.NoErrors();
	}

	// ---- Collection scene

	[Fact]
	public void CollectionShowsOwnedCardsAndOpeningANewOneClearsItsBadge()
	{
		// The server owns cards 2 and 3, and the client also marks them as new, so the scene has
		// badges to show.
		user.Cards[2] = 1;
		user.Cards[3] = 1;
		// Cards won in a stage are marked new.
		UserCard.Instance.Add(2);
		UserCard.Instance.Add(3);
		HomeScene.Ui();

		GameObject go = HomeScene.Go("CollectionManager", null, false);
		CollectionManager manager = go.AddComponent<CollectionManager>();
		go.AddComponent<GetCollectionListController>();
		manager.tweenAlpha = go.AddComponent<TweenAlpha>();
		BoxCollider lockCollider = go.AddComponent<BoxCollider>();
		HomeScene.Set(manager, "lockCollider", lockCollider);

		CardController card = HomeScene.Add<CardController>("CardController");
		card.contents = HomeScene.Go("contents", card.gameObject);
		TweenScale open = card.contents.AddComponent<TweenScale>();
		open.duration = 0.2f;
		open.onFinished.Add(new EventDelegate(card, "OnFinishedTween"));
		HomeScene.Wire<UILabel>(card, card.gameObject, "characterName", "introduce", "location", "number");
		HomeScene.Wire<UITexture>(card, card.gameObject, "figure", "background");
		card.listener = HomeScene.Add<UIEventListener>("close", card.gameObject);
		card.clip = new CardController.Clip();
		HomeScene.Set(manager, "cardController", card);

		CollectionController collection = HomeScene.Add<CollectionController>("CollectionController");
		CollectionCardObject[] slots = new CollectionCardObject[3];
		for (int i = 0; i < slots.Length; i++) {
			GameObject slot = HomeScene.Go("card" + (i + 1));
			slot.AddComponent<UISprite>();
			slot.AddComponent<UIButton>();
			slot.AddComponent<BoxCollider>();
			slots[i] = slot.AddComponent<CollectionCardObject>();
			HomeScene.Wire<UILabel>(slots[i], slot, "mNameLabel", "mNumberLabel");
			HomeScene.Wire<Transform>(slots[i], slot, "mNewObject", "mHatenaObject");
			HomeScene.Set(slots[i], "mBackgroundSprite", HomeScene.Add<UISprite>("bg", slot));
			HomeScene.Set(slots[i], "mCharacterTexture", HomeScene.Add<UITexture>("chara", slot));
			HomeScene.Set(slots[i], "collectionManager", manager);
			HomeScene.Set(slots[i], "collectionController", collection);
			// Slots are numbered from 1, and card ids 2 and 3 show up in slots 1 and 2
			// (zero-based), since card 1 is not owned.
			HomeScene.Set(slots[i], "mCardAryOfsNo", i + 1);
		}
		HomeScene.Set(collection, "mCardObject", slots);
		HomeScene.Wire<UILabel>(collection, collection.gameObject, "mPageView");
		HomeScene.Wire<Transform>(collection, collection.gameObject, "mPagePrevArrow", "mPageNextArrow");
		HomeScene.Set(manager, "collectionControler", collection);
		go.SetActive(true);

		// The badge is read through reflection, because mNewObject is not a public field.
		Func<int, GameObject> badge = i => (GameObject)slots[i].GetType().GetField("mNewObject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(slots[i]);
		Engine.Step();
		// The test waits until the collection request finishes, then steps one more frame so the
		// slots show the fetched list.
		Assert.True(Engine.RunUntil(() => !go.GetComponent<GetCollectionListController>().isProcessing, 10f));
		Engine.Step();
		Assert.True(badge(1).activeSelf);
		Assert.Equal(2, UserData.Instance.cardList[0].id);
		Assert.Equal(3, UserData.Instance.cardList[1].id);
		// Slot 0 holds an unowned card, so its collider is off and it cannot be opened.
		Assert.False(slots[0].GetComponent<BoxCollider>().enabled);
		Assert.Equal("pictureBook_card_board0", slots[1].GetComponent<UISprite>().spriteName);
		// The page count is the card count divided by 9, rounded up; for example 20 cards gives
		// (20 + 8) / 9 = 3 pages.
		Assert.Equal("1/" + ((MasterData.card.details.Length + 8) / 9), collection.GetType().GetField("mPageView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collection) is UILabel l ? l.text : null);

		slots[1].OnClick_CardObject();
		Assert.True(Engine.RunUntil(() => card.contents.activeSelf, 5f));
		// Opening the card clears both its badge and its new mark in UserCard.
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
		HomeScene.NoErrors();
	}

	// ---- App-wide jobs

	[Fact]
	public void DialogChoicesAreSentToTheServerAndThenDropped()
	{
		KPIHelper.AddDialog("ReviewDialog", "Yes", "Home");
		KPIHelper.AddDialog("ReviewDialog", "No", "Home");
		// The choices are held in a local table first, and HomeScene.Kpi queries that table.
		Assert.Equal(2, HomeScene.Kpi("SELECT * FROM ").Rows.Count);

		KPIHelper.Send();
		// A successful send deletes the local rows, so the same choice is not sent twice.
		Assert.True(Engine.RunUntil(() => HomeScene.Kpi("SELECT * FROM ").Rows.Count == 0, 5f));
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		// Each server line reads date, dialog, place and answer, which is a different order from
		// AddDialog's arguments (dialog, answer, place).
		Assert.Equal(new[] { today + " ReviewDialog Home Yes", today + " ReviewDialog Home No" }, user.KpiDialogs);
		HomeScene.NoErrors();
	}

	[Fact]
	public void GoingToTheBackgroundSchedulesTheRemindersOnlyWhenEnabled()
	{
		// An action point short of full: the "full again" reminder has a time.
		user.Energy = user.EnergyMax - 1;
		user.EnergyChangeDate = DateTime.Now;
		HomeScene.Reload();
		// (The header's action-point counter works out the time left each frame.)
		UserData.Instance.userActionPoint.UpdateSpontaneousRecovery();
		LocalNotificationManager notifications = HomeScene.Add<LocalNotificationManager>("LocalNotificationManager");
		// OnApplicationPause is non-public, so it is called through reflection; true is Unity's
		// value for going to the background.
		MethodInfo pause = typeof(LocalNotificationManager).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic);

		UserData.Instance.userOption.enableLocalNotification = false;
		pause.Invoke(notifications, new object[] { true });
		// With the option off, nothing is scheduled at all.
		Assert.Empty(TinyLocalNotification.Scheduled);

		UserData.Instance.userOption.enableLocalNotification = true;
		pause.Invoke(notifications, new object[] { true });
		// When the option is on, three reminders are scheduled with ids 1, 2 and 3.
		Assert.Equal(new[] { 1, 2, 3 }, TinyLocalNotification.Scheduled.Select(n => n.id));
		// The first reminder gets a positive delay because the energy is one point short of full.
		Assert.True(TinyLocalNotification.Scheduled[0].delaySeconds > 0);
		// The third reminder's delay is fixed at three days: 3 × 24 × 3600 = 259200 seconds.
		Assert.Equal(3 * 24 * 3600, TinyLocalNotification.Scheduled[2].delaySeconds);
	}
}

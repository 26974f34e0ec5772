// Jobs of the maintenance scene, the story comic and the home map, driven through the game's own
// scene scripts on GameObjects built as the scenes would hold them, against the server stand-in.
using System;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class JobsHomeTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance of this class for each test, so every test gets its own server
	/// fixture. Dispose releases it after the scene state has been reset.
	/// </summary>
	readonly ServerFixture server = new ServerFixture();
	/// The map's first area: stages 1-20, one page of the map.
	static readonly string[] FirstArea = Enumerable.Range(1, 20).Select(i => "Stage" + i).ToArray();

	/// <summary>
	/// Reset runs both here and in Dispose, so a test that failed part-way leaves no scene state
	/// for the next one.
	/// </summary>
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
	public void MaintenanceNoticeShowsTheServersTextAndRefreshes()
	{
		// Status 1 and a body on the server make the manager show the maintenance notice. The
		// label must then match that body exactly.
		server.Host.MaintenanceStatus = 1;
		server.Host.MaintenanceBody = "10:00まで";
		MaintenanceManager manager = Maintenance();

		// RunUntil advances frames until the condition holds. It returns false if the condition
		// never holds in the time allowed, and Assert.True turns that into a failure.
		Assert.True(Engine.RunUntil(() => manager.message.text == "10:00まで"));
		Assert.True(manager.maintenanceController.maintenanceStatus);
		Assert.True(HomeMenuDialogManager.Instance.isEscape);

		server.Host.MaintenanceBody = "12:00まで";
		// Only the server's body changes before the click. The wait on the next line therefore
		// proves the label is fetched again and is not kept from the first request.
		manager.OnClickUpdate();
		Assert.True(Engine.RunUntil(() => manager.message.text == "12:00まで"));
		HomeScene.NoErrors();
	}

	[Fact]
	public void NewsFromMaintenanceOpensTheNoticePage()
	{
		MaintenanceManager manager = Maintenance();
		// Two frames let the manager's start-up run before the click.
		Engine.Step(2);

		manager.OnClickOpenInfomation();
		WebViewObject view = null;
		// The page object is created at run time, so it is found by type. The lookup is assigned
		// inside the condition so that view is set after the wait. The url check also waits for
		// the address to be filled in, which can happen after the object exists.
		Assert.True(Engine.RunUntil(() => (view = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject))) != null && view.url != null, 5f));
		Assert.Equal("http://notice.example/bowling/api/get_page_notice_list.php", view.url);
		Assert.True(HomeMenuDialogManager.Instance.isOpen);

		view.GetComponent<InformationDialog>().OnClickClose();
		Assert.True(Engine.RunUntil(() => !HomeMenuDialogManager.Instance.isOpen, 5f));
		HomeScene.NoErrors();
	}

	[Fact]
	public void BackToTheTitleAfterTheTransition()
	{
		MaintenanceManager manager = Maintenance();
		Engine.Step(2);

		manager.OnClickGoLogin();
		// The transition is already playing right after the click, without a step. The level load
		// comes only after frames have passed.
		Assert.True(TransitionCollider.Instance.isPlaying_);
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		// Exactly one level load is recorded, and it goes to Login.
		Assert.Equal(new[] { "Login" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	// ---- StoryLine scene

	StoryLineManager Story(int area)
	{
		HomeScene.Ui();
		// The area must be set before activation because it picks the comic. Area 0 gives the
		// opening comic of five pages, and area 3 the factory comic of four pages.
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
		// One frame lets Start run, so page text and texture are set when the test reads them.
		Engine.Step();
		return story;
	}

	[Fact]
	public void OpeningComicTypesEachPageThenGoesHome()
	{
		StoryLineManager story = Story(0);
		Assert.Equal("opening_01", story.storyLine.mainTexture.name);
		Assert.Equal("1/5", story.page.text);
		UILabel first = story.window.transform.Find("story0").GetComponent<UILabel>();
		Assert.True(first.gameObject.activeSelf);

		// First tap completes the typing, the second turns the page.
		story.OnClickNext();
		// On the opening comic the first tap only finishes the typing. The page number stays at
		// 1/5 until the next tap.
		Engine.Step();
		Assert.StartsWith("みっちりする事が大好きな", first.text);
		story.OnClickNext();
		// Ten frames give the page turn time to hide story0 and show story1.
		Engine.Step(10);
		Assert.Equal("2/5", story.page.text);
		Assert.Equal("opening_02", story.storyLine.mainTexture.name);
		Assert.False(first.gameObject.activeSelf);
		Assert.True(story.window.transform.Find("story1").gameObject.activeSelf);

		// Each pass finishes the typing with a tap on the window, then turns the page. Pages 2, 3
		// and 4 move to 3, 4 and 5, and the tap on page 5 leaves for HomeMenu.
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
	public void AreaComicHasFourPagesAndSkipGoesHome()
	{
		StoryLineManager story = Story(3);
		Assert.Equal("factory_01", story.storyLine.mainTexture.name);
		Assert.Equal("1/4", story.page.text);
		Assert.True(story.omakeLabel.enabled);
		Assert.Contains("お菓子工場", story.omakeLabel.text);

		// On an area comic one tap turns the page at once, with no frame in between, unlike the
		// opening comic.
		story.OnClickNext();
		Assert.Equal("2/4", story.page.text);
		Assert.Equal("factory_02", story.storyLine.mainTexture.name);
		// Skip leaves from page 2 straight to HomeMenu, without showing pages 3 and 4.
		story.OnClickSkip();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal(new[] { "HomeMenu" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	// ---- HomeMenu scene

	/// <summary>A logged-in player (tutorial seen) arrived on the home map, its start-up chain finished.</summary>
	HomeMenuManager Arrived(HomeMenuDialogManager ui = null)
	{
		// Login comes first, then Arrive. A caller may pass its own dialog manager so that extra
		// prefabs are in place before the arrival chain runs (see
		// BarricadedStageOpensTheUnlockDialog).
		HomeScene.Login(server.Host);
		return HomeScene.Arrive(ui ?? HomeScene.Ui());
	}

	[Fact]
	public void ArrivingHomeChecksEnergyAndBuildsTheFirstArea()
	{
		User user = HomeScene.Login(server.Host);
		// The tutorial already seen; 2 action points left on the server since the login.
		UserData.Instance.tutorialHomeMenuFirstPlay = false;
		// Energy 2 with a change date of now means no points have regrown. The client's action
		// point can equal 2 only if arrival read it back from the server.
		user.Energy = 2;
		user.EnergyChangeDate = DateTime.Now;
		HomeMenuManager home = HomeScene.Home(HomeScene.Ui());
		home.gameObject.SetActive(true);

		Assert.True(Engine.RunUntil(() => !home.homeCollider.activeSelf && UserData.Instance.userActionPoint.Value == 2, 10f));
		Assert.Equal(FirstArea, HomeScene.StageNames());
		Assert.Equal("えりあ1", home.headerAreaIndex.text);
		Assert.Equal(1, UserData.Instance.currentArea);
		// Only stage 1 takes clicks. Stage 2 is still locked, and stage 4 is a barricade whose
		// star cost of 6 shows in red through the NGUI colour prefix.
		Assert.True(HomeScene.Stage(1).collider.enabled);
		Assert.Equal("home_stage_street", HomeScene.Stage(1).areaIconController.spriteStage.spriteName);
		Assert.False(HomeScene.Stage(2).collider.enabled);
		Assert.True(HomeScene.Stage(4).isBlock);
		Assert.Equal("[FF0000]6", HomeScene.Stage(4).areaIconController.needStar.text);
		// The player's icon is expected on the newest open stage, found by its full path under
		// Stage1.
		Assert.NotNull(GameObject.Find("Stage1/UserIcons/UserIconPosition/UserIcon"));
		// On the first area only the next-page button shows.
		Assert.True(home.NextButton.activeSelf);
		Assert.False(home.PrevButton.activeSelf);
		Assert.False(TransitionCollider.Instance.isPlaying_);
		HomeScene.NoErrors();
	}

	[Fact]
	public void DailyLoginBonusIsGrantedShownAndClosed()
	{
		User user = HomeScene.Login(server.Host);
		UserData.Instance.tutorialHomeMenuFirstPlay = false;
		UserData.Instance.getLoginBonusFlag = true;
		HomeMenuDialogManager ui = HomeScene.Ui();
		LoginBonusDialog bonus;
		// Dialog returns the prefab object and its component. The fields are wired on the prefab,
		// so each copy the dialog manager makes carries them.
		ui.prefabLoginBonusDialog = HomeScene.Dialog(out bonus);
		bonus.bonusTable = HomeScene.Add<UITable>("table", bonus.gameObject);
		bonus.bonusLabel = HomeScene.Add<UILabel>("label", bonus.gameObject);
		bonus.loginBonusContentPrefab = HomeScene.Prefab("LoginBonusContent");
		LoginBonusContent cell = bonus.loginBonusContentPrefab.AddComponent<LoginBonusContent>();
		cell.spriteRewardIcon = bonus.loginBonusContentPrefab.AddComponent<UISprite>();
		cell.spriteReceived = HomeScene.Go("received", bonus.loginBonusContentPrefab, false);
		cell.scale = bonus.loginBonusContentPrefab.AddComponent<TweenScale>();
		// The scale tween is disabled so it does not play on creation. Its onFinished calls
		// PlayScaleFinish by name, so that string must match a method on LoginBonusContent.
		cell.scale.enabled = false;
		cell.scale.onFinished.Add(new EventDelegate(cell, "PlayScaleFinish"));
		LoginBonusResultDialog result;
		ui.prefabLoginBonusResultDialog = HomeScene.Dialog(out result);
		result.icon = HomeScene.Add<UISprite>("icon", result.gameObject);
		result.catName = HomeScene.Add<UILabel>("catName", result.gameObject);
		result.valueLabel = HomeScene.Add<UILabel>("value", result.gameObject);
		// The header is found before arrival, so its coin label can be read after the result is
		// confirmed.
		HeaderCoin header = (HeaderCoin)UnityEngine.Object.FindObjectOfType(typeof(HeaderCoin));
		// The coin balance is captured before the bonus, so the day-1 grant can be checked as
		// money + 100.
		int money = UserData.Instance.money;
		HomeMenuManager home = HomeScene.Home(ui);
		home.gameObject.SetActive(true);

		// put_login_bonus (day 1: 100 coins) then, at the end of the arrival chain, the stamp and the result.
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(LoginBonusResultDialog)) != null, 10f));
		// One more frame after the result dialog appears lets the values set in the same step
		// settle.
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

		// Twenty frames let the open tweens finish before OK is clicked. The header coin is
		// updated by the click itself, with no frame between.
		Engine.Step(20);
		shownResult.OnClickOK();
		Assert.Equal((money + 100).ToString(), header.coin.text);
		// Unity's equality makes a destroyed object compare equal to null. The wait therefore ends
		// when the dialog has been destroyed.
		Assert.True(Engine.RunUntil(() => shownResult == null, 5f));
		shown.OnClickOK();
		Assert.True(Engine.RunUntil(() => shown == null, 5f));
		Assert.False(UserData.Instance.openLoginBonusDialogFlag);
		// The news follows the bonus.
		Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(InformationDialog)) != null, 5f));
		HomeScene.NoErrors();
	}

	[Fact]
	public void NextAndPrevPageBetweenAreas()
	{
		HomeMenuManager home = Arrived();

		// currentArea changes as soon as the click happens. The page's stages are rebuilt only
		// once the move tween ends.
		home.OnClickNext();
		Assert.Equal(2, UserData.Instance.currentArea);
		Assert.True(Engine.RunUntil(() => !home.IsMoveTween, 5f));
		// In this data the second area holds only stages 21 to 24. It is the last area, so the
		// next button hides and the previous button shows.
		Assert.Equal(new[] { "Stage21", "Stage22", "Stage23", "Stage24" }, HomeScene.StageNames());
		Assert.Equal("えりあ2", home.headerAreaIndex.text);
		Assert.False(home.NextButton.activeSelf);
		Assert.True(home.PrevButton.activeSelf);
		Assert.False(HomeScene.Stage(21).collider.enabled);
		Assert.Equal("home_stage_unlock", HomeScene.Stage(21).areaIconController.spriteStage.spriteName);
		Assert.True(HomeScene.Stage(23).isBlock);
		Assert.Equal("[FF0000]15", HomeScene.Stage(23).areaIconController.needStar.text);
		// After the tween the Area container is back at x 0.
		Assert.Equal(0f, home.Area.transform.localPosition.x);

		home.OnClickPrev();
		Assert.True(Engine.RunUntil(() => !home.IsMoveTween, 5f));
		Assert.Equal(1, UserData.Instance.currentArea);
		Assert.Equal(FirstArea, HomeScene.StageNames());
		Assert.Equal("えりあ1", home.headerAreaIndex.text);
		Assert.True(HomeScene.Stage(1).collider.enabled);
		HomeScene.NoErrors();
	}

	[Fact]
	public void ChangeAreaTypeSwitchesToTheSpecialMapAndBack()
	{
		HomeMenuManager home = Arrived();

		home.OnClickChangeAreaType();
		// Both the static area type and the released collider are required. The type flips before
		// the special map has finished building.
		Assert.True(Engine.RunUntil(() => HomeMenuManager.currentAreaType == GameData.AreaType.special && !home.homeCollider.activeSelf, 10f));
		Assert.Equal(new[] { "Stage10001", "Stage10002" }, HomeScene.StageNames());
		Assert.Equal("すぺしゃる1", home.headerAreaIndex.text);
		Assert.Equal("home_menu_normalStage", home.areaTypeChangeButtonSprite.spriteName);
		Assert.True(home.specialAreaBG.activeSelf);
		Assert.False(home.normalAreaBG.activeSelf);
		// The first special stage waits for 1 card; the player has none.
		Assert.True(HomeScene.Stage(10001).areaIconController.unlockSpecialBoard.activeSelf);
		// The red count of 1 is the number of cards the locked special stage needs.
		Assert.Equal("[FF0000]1", HomeScene.Stage(10001).areaIconController.cardAmount.text);
		Assert.Equal("すてーじ 02", HomeScene.Stage(10002).stageTitle.label.text);

		home.OnClickChangeAreaType();
		Assert.True(Engine.RunUntil(() => HomeMenuManager.currentAreaType == GameData.AreaType.normal && !home.homeCollider.activeSelf, 10f));
		// One more frame after the switch back, before the stage names are read.
		Engine.Step();
		Assert.Equal(FirstArea, HomeScene.StageNames());
		Assert.Equal("えりあ1", home.headerAreaIndex.text);
		Assert.Equal("home_menu_specialStage", home.areaTypeChangeButtonSprite.spriteName);
		HomeScene.NoErrors();
	}

	[Fact]
	public void UnlockedStageGoesToStageSetting()
	{
		HomeMenuManager home = Arrived();

		// The click stores the chosen stage in the static selectStageLevel before the level load
		// starts.
		HomeScene.Stage(1).OnStageClick();
		Assert.Equal(1, HomeMenuManager.selectStageLevel);
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 5f));
		Assert.Equal(new[] { "StageSetting" }, Engine.LoadedLevels);
		// The stack remembers the scene it left (this test's scene has no name).
		LoadLevelHelper.PopLevel();
		// After PopLevel one frame passes and the scene it left, recorded with an empty name, is
		// loaded.
		Engine.Step();
		Assert.Equal(new[] { "StageSetting", "" }, Engine.LoadedLevels);
		HomeScene.NoErrors();
	}

	[Fact]
	public void BackKeyAtHomeAsksAndYesGoesToTheTitle()
	{
		HomeMenuManager home = Arrived();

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
	public void BarricadedStageOpensTheUnlockDialog()
	{
		HomeMenuDialogManager ui = HomeScene.Ui();
		// The unlock dialog prefab is put on the manager before arrival, so a click on the
		// barricade can copy it.
		HomeScene.StageUnlockDialog(ui);
		HomeMenuManager home = Arrived(ui);

		HomeScene.Stage(4).OnStageClick();
		Assert.Equal(4, HomeMenuManager.selectStageLevel);
		Engine.Step();
		StageUnlockDialog shown = (StageUnlockDialog)UnityEngine.Object.FindObjectOfType(typeof(StageUnlockDialog));
		Assert.NotNull(shown);
		Assert.True(ui.isOpen);
		// The expected text is built from the master-data price with the same {0:G} format, so it
		// follows the data.
		Assert.Equal(string.Format("{0:G}でアンロックする", MasterData.payment.barricade.price), shown.maneyUnlockMessage.text);
		Assert.True(shown.moneyButton.activeSelf);
		// Only the money unlock is offered here. The character unlock stays hidden.
		Assert.False(shown.UnlockCharacter.activeSelf);

		Engine.Step(20);
		shown.dialogBase.OnClickClose();
		// Closing must both clear the open flag and destroy the dialog.
		Assert.True(Engine.RunUntil(() => !ui.isOpen && shown == null, 5f));
		// Closing the unlock dialog leaves the player on the map.
		Assert.Empty(Engine.LoadedLevels);
		HomeScene.NoErrors();
	}
}

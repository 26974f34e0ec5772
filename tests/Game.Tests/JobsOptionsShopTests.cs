// Job tests of the home footer, options and their links, shop, invites and campaigns, cat sale and header
// ad, back to the title. The user logs in through the game's own controllers against the server stand-in
// (post_entry, post_login, the master data through AssetBundleLoader, get_user_data), and the home scene's
// dialogs are built as the scene holds them: prefabs under an inactive holder, copied by HomeMenuDialogManager.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobsOptionsShopTests : IDisposable
{
	readonly ServerFixture server = new ServerFixture();
	/// <summary>
	/// This is the home scene's dialog manager, set by Home() or by the test itself. The tests add
	/// the prefabs it copies onto it.
	/// </summary>
	HomeMenuDialogManager dialogs;

	public JobsOptionsShopTests()
	{
		HomeScene.Reset();
	}

	public void Dispose()
	{
		// Dispose resets the engine, then releases the server fixture.
		Engine.Reset();
		server.Dispose();
	}

	// ---- scene pieces

	static T Find<T>() where T : UnityEngine.Object
	{
		// Returns the first live object of type T, or null. The cast keeps null.
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	ServerStandIn.User ServerUser()
	{
		// The server's users are keyed by uint, so the client's userId is cast. It is only valid
		// once a login has set that id.
		return server.Host.Users[(uint)UserData.Instance.userId];
	}

	static GameObject Button(GameObject parent, string name)
	{
		// Each button gets a UISprite, whose sprite name shows whether that side of an on/off pair
		// is selected.
		GameObject go = HomeScene.Go(name, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		return go;
	}

	// The home scene's shared parts (HomeScene.Ui) and the map's area the options look into.
	void Home()
	{
		HomeScene.Go("Area");
		dialogs = HomeScene.Ui();
	}

	static HomeFooter Footer()
	{
		HomeFooter footer = HomeScene.Add<HomeFooter>("HomeFooter");
		// The collider is a child of the footer. Tests watch it to tell when the footer is busy.
		footer.homeCollider = HomeScene.Go("HomeCollider", footer.gameObject);
		footer.ShopIcon = HomeScene.Go("ShopIcon", footer.gameObject);
		footer.DummyIcon = HomeScene.Go("DummyIcon", footer.gameObject);
		return footer;
	}

	// The options dialog prefab with its switches and the link dialogs it opens.
	void OptionPrefabs()
	{
		OptionDialog option;
		GameObject go = HomeScene.Dialog(out option);
		foreach (string name in new[] { "BGMOn", "BGMOff", "SEOn", "SEOff", "PushOn", "PushOff", "FBOn", "FBOff" })
			HomeScene.Set(option, name, Button(go, name));
		option.colliderAll = HomeScene.Go("ColliderAll", go);
		// The controllers sit on the prefab itself, so every copy has its own.
		option.getUserDataController = go.AddComponent<GetUserDataController>();
		option.loginCheckFacebookContoller = go.AddComponent<LoginCheckFacebookContoller>();
		option.postReLoginFacebookController = go.AddComponent<PostReLoginFacebookController>();
		option.avatarAtlasManager = go.AddComponent<AvatarAtlasManager>();
		option.AchievementButton = HomeScene.Go("Achievement", go);
		dialogs.prefabOptionDialog = go;

		ReviewDialog review;
		dialogs.prefabReviewDialog = HomeScene.Dialog(out review);

		PurchaseInfoDialog info;
		go = HomeScene.Dialog(out info);
		info.getPurchaseInfoController = go.AddComponent<GetPurchaseInfoController>();
		info.goldTuna = HomeScene.Add<UILabel>("GoldTuna", go);
		info.goldTunaFree = HomeScene.Add<UILabel>("GoldTunaFree", go);
		dialogs.prefabPurchaseInfoDialog = go;
	}

	// Opens the options from the footer and waits until the dialog has opened.
	OptionDialog OpenOptions(HomeFooter footer)
	{
		// The method name is used as it stands. One frame lets the copy appear, then the test
		// waits until its opening scale tween has disabled itself.
		footer.OnClickOptionButotn();
		Engine.Step();
		OptionDialog option = Find<OptionDialog>();
		Assert.NotNull(option);
		Assert.True(Engine.RunUntil(() => !option.dialogBase.tweenScale.enabled, 2f));
		return option;
	}

	static string Sprite(GameObject button)
	{
		return button.GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void CollectionButtonLoadsTheCollectionScene()
	{
		Home();
		HomeFooter footer = Footer();
		Engine.Step();
		Assert.True(footer.ShopIcon.activeSelf);

		footer.OnClickCollectionButton();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Count > 0, 10f));
		Assert.Equal(new[] { "Collection" }, Engine.LoadedLevels);
	}

	[Fact]
	public void OptionsSwitchedInTheDialogAreSavedOnCloseAndComeBackAfterARestart()
	{
		Home();
		OptionPrefabs();
		HomeFooter footer = Footer();
		Engine.Step();
		OptionDialog option = OpenOptions(footer);
		// dialog_btn04 marks the selected side and dialog_btn04_b the other, so BGM starts on.
		Assert.Equal("dialog_btn04", Sprite(option.BGMOn));

		option.OnClickBGMOFF();
		option.OnClickSEOFF();
		// Turning push on is what makes enableLocalNotification come back true after the restart.
		option.OnClickPushON();
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.BGM));
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.SE));
		Assert.Equal("dialog_btn04", Sprite(option.BGMOff));
		Assert.Equal("dialog_btn04_b", Sprite(option.BGMOn));

		option.dialogBase.OnClickClose();
		// Closing destroys the copy, frees the footer and clears the open flag.
		Assert.True(Engine.RunUntil(() => option == null, 2f));
		Assert.False(footer.isPlaying_);
		Assert.False(dialogs.isOpen);

		// Reset acts as a restart. BGM reads as enabled again until SaveData.LoadAll restores the
		// saved options, which proves the close wrote them.
		HomeScene.Reset();
		Assert.True(TinyAudio.GetEnable(TinyAudio.Type.BGM));
		SaveData.LoadAll();
		Assert.False(UserData.Instance.userOption.enableBGM);
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.SE));
		Assert.True(UserData.Instance.userOption.enableLocalNotification);
	}

	[Fact]
	public void FacebookSwitchInTheOptionsLinksShowsTheFriendsOnTheMapUnlinksAndLinksAgain()
	{
		// The two ids given here come back from the server as the player's friends after linking.
		HomeScene.Friends("1002", "1003");
		HomeScene.Login(server.Host);
		dialogs = HomeScene.Ui();
		OptionPrefabs();
		// Arrive builds the map, so stage 1 has a friend icon controller to show.
		HomeScene.Arrive(dialogs);
		HomeFooter footer = Footer();
		Engine.Step();
		OptionDialog option = OpenOptions(footer);
		// The id set here ends up as the server user's FacebookId once the link succeeds.
		Environment.SetEnvironmentVariable("FACEBOOK_USER", "1001");

		option.OnClickFBON();
		// The full-screen collider blocks input while linking runs. The wait needs it hidden and
		// escape handling back on.
		Assert.True(Engine.RunUntil(() => !option.colliderAll.activeSelf && dialogs.isEscape, 5f));
		Assert.Equal("1001", ServerUser().FacebookId);
		Assert.Equal("dialog_btn04", Sprite(option.FBOn));
		Assert.Equal("Tama", UserData.Instance.facebookNickname);
		// The friends wait on their newest stage, stage 1, with their pictures from the server.
		FriendIconController icon = HomeScene.Stage(1).friendIconController;
		Assert.True(icon.gameObject.activeSelf);
		// The icon's atlas stays null until the friends' pictures have arrived from the server.
		Assert.True(Engine.RunUntil(() => icon.userIcon.atlas != null, 5f));
		Assert.Equal("1002", icon.userIcon.spriteName);
		Assert.NotNull(icon.userIcon.atlas.GetSprite("1002"));
		Assert.Equal(new[] { "Mike", "Kuro" }, UserData.Instance.friendData.GetStageList(1).Select(f => f.facebookFriendName));

		option.OnClickFBOFF();
		Assert.True(Engine.RunUntil(() => !option.colliderAll.activeSelf && dialogs.isEscape, 5f));
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("dialog_btn04", Sprite(option.FBOff));
		// Unlinking empties the friend list and hides the friend icon on stage 1.
		Assert.Empty(UserData.Instance.friendData.friendList);
		Assert.False(HomeScene.Stage(1).friendIconController.gameObject.activeSelf);

		// Linking again: the id is this account's own.
		option.OnClickFBON();
		// After linking again the same two friends are loaded.
		Assert.True(Engine.RunUntil(() => !option.colliderAll.activeSelf && dialogs.isEscape, 5f));
		Assert.True(FB.IsLoggedIn);
		Assert.Equal(2, UserData.Instance.friendData.friendList.Count);
		HomeScene.NoErrors();
	}

	[Fact]
	public void OptionLinksOpenTheStoreMailTermsAndPurchaseInfo()
	{
		HomeScene.Login(server.Host);
		// The purchased and free gold counts are set on the server. The purchase info dialog must
		// then show 7 and 3.
		ServerUser().GoldTuna = 7;
		ServerUser().GoldTunaFree = 3;
		Home();
		OptionPrefabs();
		// The terms object is built inactive and activated only after all of its fields are set.
		GameObject termsObject = HomeScene.Go("Terms", null, false);
		Terms terms = termsObject.AddComponent<Terms>();
		terms.webView = termsObject.AddComponent<WebViewObject>();
		terms.listener = HomeScene.Add<UIEventListener>("Close", termsObject);
		terms.contents = HomeScene.Go("Contents", termsObject);
		terms.termsOfService = HomeScene.Add<UISprite>("TermsOfService", terms.contents);
		terms.actOnSpecifiedCommercialTransactions = HomeScene.Add<UISprite>("Aosct", terms.contents);
		terms.actOnSettlementOfFunds = HomeScene.Add<UISprite>("Settlement", terms.contents);
		termsObject.SetActive(true);
		HomeFooter footer = Footer();
		Engine.Step();

		OpenOptions(footer).OnClickReview();
		// The OK in the dialog opened by the first link is logged as an OpenURL line with the
		// store address.
		Assert.True(Engine.RunUntil(() => Find<ReviewDialog>() != null && !Find<ReviewDialog>().dialogBase.tweenScale.enabled, 2f));
		Find<ReviewDialog>().OnClickOK();
		Assert.True(Engine.RunUntil(() => !footer.isPlaying_ && Find<ReviewDialog>() == null, 2f));
		Assert.Contains("OpenURL: " + server.Host.StoreUrl, Engine.Logs);

		OpenOptions(footer).OnClickInquiry();
		Assert.True(Engine.RunUntil(() => Engine.Logs.Any(l => l.StartsWith("OpenURL: mailto:")), 2f));
		// The last mailto line is unescaped so its labels can be compared as plain text.
		string mail = Uri.UnescapeDataString(Engine.Logs.Last(l => l.StartsWith("OpenURL: mailto:")));
		Assert.StartsWith("OpenURL: mailto:" + GameData.Instance.mailAdress + "?subject=", mail);
		// The mail body carries the server's inquiry code and the package version, each on its own
		// line.
		Assert.Contains("ユーザーID：" + ServerUser().InquiryCode + "\n", mail);
		Assert.Contains("アプリバージョン：" + PackageUtility.version + "\n", mail);

		// The result is not asserted. The call only lets the footer settle before the options open
		// again.
		Engine.RunUntil(() => !footer.isPlaying_, 2f);
		OpenOptions(footer).OnClickAgreement();
		// The agreement link shows the terms object on its policy page, with the terms-of-service
		// tab active. Its close listener hides it again.
		Assert.True(Engine.RunUntil(() => terms.isActive, 2f));
		Assert.Equal("http://notice.game-site.example/bowling/html/policy.html", terms.webView.url);
		Assert.True(terms.termsOfService.gameObject.activeSelf);
		terms.listener.OnClick();
		Assert.False(terms.isActive);

		Engine.RunUntil(() => !footer.isPlaying_, 2f);
		OpenOptions(footer).OnClickPurchaseInfo();
		// The counts are fetched by GetPurchaseInfoController, so the wait is on the text and not
		// only on the dialog.
		Assert.True(Engine.RunUntil(() => Find<PurchaseInfoDialog>() != null && Find<PurchaseInfoDialog>().goldTuna.text == "7", 5f));
		Assert.Equal("3", Find<PurchaseInfoDialog>().goldTunaFree.text);
		Assert.True(dialogs.isEscape);
	}

	[Fact]
	public void ShopListsTheServersPacksAndAnUnpaidPurchaseCreditsNothing()
	{
		HomeScene.Login(server.Host);
		Home();
		HomeScene.Add<Vault>("Vault");
		GameObject shopObject = HomeScene.Go("Shop", null, false);
		ShopManager shop = shopObject.AddComponent<ShopManager>();
		shop.contents = HomeScene.Go("Contents", shopObject);
		TweenScale open = shop.contents.AddComponent<TweenScale>();
		open.duration = 0.1f;
		// onFinished calls OnTweenFinished by name once the opening scale ends.
		open.onFinished.Add(new EventDelegate(shop, "OnTweenFinished"));
		shop.grid = HomeScene.Add<UIGrid>("Grid", shop.contents);
		shop.scrollView = HomeScene.Add<UIScrollView>("ScrollView", shop.contents);
		shop.listenerClose = HomeScene.Add<UIEventListener>("Close", shop.contents);
		shop.listenerTransactions = HomeScene.Add<UIEventListener>("Transactions", shop.contents);
		shop.listenerFunds = HomeScene.Add<UIEventListener>("Funds", shop.contents);
		shop.shopEventListener = shopObject.AddComponent<ShopEventListener>();
		shop.clip = new ShopManager.Clip();
		// The item template stays inactive. The grid receives one copy per pack from the server,
		// three here.
		GameObject item = HomeScene.Go("ViewItem", shop.contents, false);
		shop.viewItem = item.AddComponent<ShopItem>();
		shop.viewItem.displayName = HomeScene.Add<UILabel>("Name", item);
		shop.viewItem.displayPrice = HomeScene.Add<UILabel>("Price", item);
		shop.viewItem.displayAmount = HomeScene.Add<UILabel>("Amount", item);
		shop.viewItem.discount = HomeScene.Add<UILabel>("Label", HomeScene.Go("Discount", item));
		shop.viewItem.sprite = HomeScene.Add<UISprite>("Icon", item);
		shop.viewItem.listener = HomeScene.Add<UIEventListener>("Button", HomeScene.Go("Frame", item));
		shopObject.SetActive(true);
		HomeFooter footer = Footer();
		int gem = UserData.Instance.gem;
		uint tuna = ServerUser().Tuna;
		Engine.Step();

		footer.OnClickShopButton();
		Assert.True(footer.homeCollider.activeSelf);
		Assert.True(Engine.RunUntil(() => shop.grid.gameObject.activeSelf && shop.grid.transform.childCount == 3, 10f));
		ShopItem[] items = shop.grid.GetComponentsInChildren<ShopItem>();
		Assert.Equal(new[] { "tuna10", "tuna60", "tuna130" }, items.Select(i => i.sku));
		// The second pack shows its amount as x60 with the discount badge shown. The third uses
		// the second volume icon.
		Assert.Equal("x60", items[1].displayAmount.text);
		Assert.True(items[1].discount.transform.parent.gameObject.activeSelf);
		Assert.Equal("shop_icon_volume02", items[2].sprite.spriteName);
		Engine.Step(2);

		// No payment completes in this test. Gems, server tuna, bought products and the recovery
		// queue must all stay as before, and the result stays None.
		items[0].listener.OnClick();
		Engine.Step(5);
		Assert.Equal(gem, UserData.Instance.gem);
		Assert.Equal(tuna, ServerUser().Tuna);
		Assert.Empty(ServerUser().ProductsBought);
		Assert.Equal(0, Vault.GetRecoveryQueue().Count);
		Assert.Equal(ShopManager.Result.None, shop.result);

		shop.listenerClose.OnClick();
		Assert.True(Engine.RunUntil(() => !footer.homeCollider.activeSelf, 5f));
		Assert.False(shop.isActive);
		Assert.False(footer.isPlaying_);
		// After closing, the header shows displayGem.
		Assert.Equal(UserData.Instance.displayGem.ToString(), Find<HeaderGem>().gem.text);
	}

	[Fact]
	public void InviteListsTheCampaignsAndACampaignCodeIsRefusedThenRedeemed()
	{
		HomeScene.Login(server.Host);
		Home();
		OptionPrefabs();
		InviteDialog invite;
		GameObject go = HomeScene.Dialog(out invite);
		invite.getCampaignListController = go.AddComponent<GetCampaignListController>();
		invite.catLabel = HomeScene.Add<UILabel>("CatLabel", go);
		invite.uiGrid = HomeScene.Add<UIGrid>("Grid", go);
		invite.scrollView = HomeScene.Add<UIScrollView>("ScrollView", go);
		GameObject row = HomeScene.Prefab("InviteContents");
		InviteContents contents = row.AddComponent<InviteContents>();
		contents.contentsName = HomeScene.Add<UILabel>("Name", row);
		contents.scrollView = row.AddComponent<UIDragScrollView>();
		// The field name is used as it stands.
		invite.inviteContentsPrerab = row;
		dialogs.prefabInviteDialog = go;
		CampaignInputDialog campaignPrefab;
		go = HomeScene.Dialog(out campaignPrefab);
		campaignPrefab.putCampaignCodeController = go.AddComponent<PutCampaignCodeController>();
		campaignPrefab.inputCampaignCode = HomeScene.Add<UILabel>("Input", go);
		campaignPrefab.boardMessage = HomeScene.Add<UILabel>("Board", go);
		dialogs.prefabCampaignInputDialog = go;
		HomeFooter footer = Footer();
		Engine.Step();

		OpenOptions(footer).OnClickInvite();
		// Campaign rows come from the server's campaign list. The first row is named after the
		// first campaign.
		Assert.True(Engine.RunUntil(() => Find<InviteContents>() != null && dialogs.isEscape, 5f));
		InviteContents campaign = Find<InviteContents>();
		Assert.Equal(server.Host.Campaigns[0].CampaignName, campaign.contentsName.text);
		Assert.StartsWith("お友達の招待コード", Find<InviteDialog>().catLabel.text);

		campaign.OnClickButton();
		Assert.True(Engine.RunUntil(() => Find<CampaignInputDialog>() != null && !Find<CampaignInputDialog>().dialogBase.tweenScale.enabled, 2f));
		CampaignInputDialog input = Find<CampaignInputDialog>();
		input.inputCampaignCode.text = "NOSUCHCODE";
		// An unknown code opens an error dialog and sets errorType to code_error. The input dialog
		// stays open for the next try.
		input.OnClickSend();
		Assert.True(Engine.RunUntil(() => Find<MenuCommonDialog>() != null, 5f));
		Assert.Contains("そのシリアルコードは\n存在しないのにゃ", Find<MenuCommonDialog>().messageLabel.text);
		Assert.Equal(PutCampaignCodeController.ErrorType.code_error, input.putCampaignCodeController.errorType);
		Engine.Step(10);
		Find<MenuCommonDialog>().OnClickOK();
		Assert.True(Engine.RunUntil(() => Find<MenuCommonDialog>() == null, 2f));
		// The post count is taken before the valid code is sent, so exactly one new post can be
		// checked.
		int posts = ServerUser().Posts.Count;

		input.inputCampaignCode.text = server.Host.Campaigns[0].Code;
		input.OnClickSend();
		// A valid code closes the input dialog and opens a confirmation.
		Assert.True(Engine.RunUntil(() => input == null && Find<MenuCommonDialog>() != null, 5f));
		Assert.Contains("メッセージから", Find<MenuCommonDialog>().messageLabel.text);
		Assert.Equal(posts + 1, ServerUser().Posts.Count);
		Assert.Equal(server.Host.Campaigns[0].CampaignName, ServerUser().Posts.Last().Title);
		Assert.Contains(server.Host.Campaigns[0].CampaignId, ServerUser().UsedCampaigns);
		// The header's post badge equals the server's new-post count.
		Assert.Equal(ServerUser().NewPostCount.ToString(), Find<HeaderPost>().noticeCount.label.text);
		Engine.Step(10);
		Find<MenuCommonDialog>().OnClickOK();
		Assert.True(Engine.RunUntil(() => Find<MenuCommonDialog>() == null, 2f));

		// The reward is claimed from its row in the post box: the tuna window opens and the tuna are the player's.
		PostDialog box = JobsDialogTests.OpenPostBox(dialogs, ServerUser());
		// The player's gem count before the reward is claimed.
		int tuna = UserData.Instance.gem;
		JobsDialogTests.Row(box, 3).OnClickContents();
		Assert.True(Engine.RunUntil(() => Find<PostInviteCodeDialog>() != null, 5f));
		// The reward window shows the campaign's quantity after the [FF8C00] colour prefix.
		Assert.Equal("[FF8C00]" + server.Host.Campaigns[0].ItemQunantity, Find<PostInviteCodeDialog>().gemLabel.text);
		Assert.Equal(tuna + (int)server.Host.Campaigns[0].ItemQunantity, UserData.Instance.gem);
		// After the claim the client's gems and the server's tuna are equal.
		Assert.Equal((uint)UserData.Instance.gem, ServerUser().Tuna);
		Assert.Equal(UserData.Instance.displayGem.ToString(), Find<HeaderGem>().gem.text);
	}

	void InvitePrefab()
	{
		InviteInputDialog dialog;
		GameObject go = HomeScene.Dialog(out dialog);
		dialog.putEnterInviteCodeController = go.AddComponent<PutEnterInviteCodeController>();
		dialog.myInviteCode = HomeScene.Add<UILabel>("MyCode", go);
		dialog.inputInviteCode = HomeScene.Add<UILabel>("Input", go);
		dialog.boardMessage = HomeScene.Add<UILabel>("Board", go);
		dialogs.prefabInviteInputDialog = go;
	}

	InviteInputDialog OpenInviteInput()
	{
		// The dialog manager copies the prefab. One frame lets the copy appear, then the test
		// waits for its opening tween.
		dialogs.ShowInviteInputDialog();
		Engine.Step();
		InviteInputDialog dialog = Find<InviteInputDialog>();
		Assert.True(Engine.RunUntil(() => !dialog.dialogBase.tweenScale.enabled, 2f));
		return dialog;
	}

	[Fact]
	public void AFriendsInviteCodeGivesCoinsAndTheFriendAPresent()
	{
		// The first login creates the friend, whose code is kept. After Reset the second login
		// makes a different player, who enters that code.
		ServerStandIn.User friend = HomeScene.Login(server.Host);
		string friendCode = UserData.Instance.inviteCode;
		HomeScene.Reset();
		HomeScene.Login(server.Host);
		Home();
		InvitePrefab();
		Engine.Step();
		int money = UserData.Instance.money;

		InviteInputDialog dialog = OpenInviteInput();
		Assert.Equal(UserData.Instance.inviteCode, dialog.myInviteCode.text);
		dialog.inputInviteCode.text = friendCode;
		dialog.OnClickSend();
		Assert.True(Engine.RunUntil(() => dialog == null && Find<MenuCommonDialog>() != null, 5f));
		// Entering the code gives 100 coins, and the server records one entered code. The friend
		// receives a post with the invite bonus title.
		Assert.Equal(money + 100, UserData.Instance.money);
		Assert.Equal((ulong)UserData.Instance.money, ServerUser().CatCoin);
		Assert.Equal(1, ServerUser().EnterInviteCode);
		Assert.Contains(friend.Posts, p => p.Title == "招待ボーナス");

		Engine.Step(10);
		Find<MenuCommonDialog>().OnClickOK();
		Assert.True(Engine.RunUntil(() => Find<MenuCommonDialog>() == null, 2f));
		Assert.Equal(UserData.Instance.displayMoney.ToString(), Find<HeaderCoin>().coin.text);
	}

	[Fact]
	public void OwnInviteCodeIsSharedThroughLineAndTwitterUrls()
	{
		HomeScene.Login(server.Host);
		Home();
		InvitePrefab();
		Engine.Step();
		string code = UserData.Instance.inviteCode;
		Assert.False(string.IsNullOrEmpty(code));

		InviteInputDialog dialog = OpenInviteInput();
		dialog.OnClickLINE();
		dialog.OnClickTwitter();
		// Substring(9) strips "OpenURL: ", eight characters plus the space. Plus signs become
		// spaces before unescaping, because query strings encode spaces that way.
		string[] urls = Engine.Logs.Where(l => l.StartsWith("OpenURL: ")).Select(l => Uri.UnescapeDataString(l.Substring(9).Replace('+', ' '))).ToArray();
		// Exactly two URLs are logged, in click order: LINE first, then Twitter.
		Assert.Equal(2, urls.Length);
		Assert.StartsWith(GameData.Instance.LINEURL + "招待ID:" + code + ",", urls[0]);
		Assert.EndsWith(" " + GameData.Instance.linkCommon, urls[0]);
		Assert.StartsWith(GameData.Instance.TwitterURL + "招待ID:" + code + ",", urls[1]);
		Assert.EndsWith(" #" + GameData.Instance.title + " #" + GameData.Instance.titleCommon, urls[1]);
	}

	[Fact]
	public void CatSaleBannerOpensTheSaleAndTheHeaderAdShowsWithTheMusicMuted()
	{
		HomeScene.Login(server.Host);
		// Event 2 runs from a day ago to a day ahead, so it is current. The event list is fetched
		// into the client before the banner is built.
		server.Host.Events.Add(new ServerStandIn.GameEvent { EventId = 2, EventName = "sale", StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1) });
		// The same fail callback is passed for all three failure paths of the request.
		HomeScene.Run((ok, fail) => HomeScene.Add<GetEventListController>("GetEventListController").RequestGetEventList(ok, fail, fail, fail));
		Home();
		CatSaleDialog catSaleDialog;
		GameObject go = HomeScene.Dialog(out catSaleDialog);
		dialogs.prefabCatSaleDialog = go;
		GameObject bannerObject = HomeScene.Go("EventBanner", null, false);
		EventBannerManager banner = bannerObject.AddComponent<EventBannerManager>();
		GameObject top = HomeScene.Go("Top", bannerObject), bottom = HomeScene.Go("Bottom", bannerObject);
		HomeScene.Set(banner, "BannerTop", top);
		HomeScene.Set(banner, "BannerBottom", bottom);
		bannerObject.SetActive(true);
		HeaderAd ad = HomeScene.Add<HeaderAd>("HeaderAd");
		// BGM is started and its master volume saved, so the fade and the restore around the ad
		// can be measured.
		TinyAudio.PlayBGM(Resources.Load<AudioClip>("BGM/BGM_MNB_City"), true);
		float volume = TinyAudio.GetMasterVolume(TinyAudio.Type.BGM);
		Engine.Step();
		// With the sale event current, only the top banner shows.
		Assert.True(top.activeSelf);
		Assert.False(bottom.activeSelf);

		banner.OnClick();
		Assert.True(Engine.RunUntil(() => Find<CatSaleDialog>() != null && dialogs.isOpen, 2f));

		// The home map has loaded an ad (HomeMenuManager.Start). The music fades out, the ad shows, and once it
		// closes the music comes back.
		FiveAdHelper.StartLoading();
		// One frame lets the ad load before the header ad is clicked.
		Engine.Step();
		ad.OnClickHeaderAd();
		// The BGM volume must reach 0 before the ad plays. After the ad ends the volume returns to
		// the saved value, with BGM still enabled.
		Assert.True(Engine.RunUntil(() => TinyAudio.GetMasterVolume(TinyAudio.Type.BGM) == 0f, 2f));
		Assert.True(FiveAdHelper.isPerform);
		Assert.True(Engine.RunUntil(() => !FiveAdHelper.isPerform, 2f));
		Assert.True(Engine.RunUntil(() => TinyAudio.GetMasterVolume(TinyAudio.Type.BGM) == volume, 2f));
		Assert.True(TinyAudio.GetEnable(TinyAudio.Type.BGM));
	}
}

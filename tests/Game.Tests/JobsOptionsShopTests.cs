// Job tests J27-J36 (home footer, options and their links, shop, invites and campaigns, cat sale and header
// ad, back to the title). The user logs in through the game's own controllers against the server stand-in
// (post_entry, post_login, the master data through AssetBundleLoader, get_user_data), and the home scene's
// dialogs are built as the scene holds them: prefabs under an inactive holder, copied by HomeMenuDialogManager.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JobsOptionsShopTests : IDisposable
{
	readonly ServerFixture server = new ServerFixture();
	readonly GameObject prefabs;
	HomeMenuDialogManager dialogs;

	public JobsOptionsShopTests()
	{
		Engine.Reset();
		ResetStatics();
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
	}

	public void Dispose()
	{
		Engine.Reset();
		server.Dispose();
	}

	// Plain-C# singletons and caches that outlive Engine.Reset.
	static void ResetStatics()
	{
		foreach (Type t in new[] { typeof(UserData), typeof(GameData), typeof(TinyAudio) })
			t.GetField("sharedInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		FieldInfo products = typeof(MitanexIAB).GetField("productList", BindingFlags.NonPublic | BindingFlags.Static);
		products.SetValue(null, Activator.CreateInstance(products.FieldType, true));
	}

	// ---- scene pieces

	static GameObject Node(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Node(parent, name).AddComponent<T>();
	}

	static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static void Wait(Action<Action> request)
	{
		bool done = false;
		request(() => done = true);
		Assert.True(Engine.RunUntil(() => done, 15f));
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	// A new account, as the title makes it: store url, post_entry, post_login, master data, get_user_data.
	static void LogIn()
	{
		UserData.Instance.platformId = Guid.NewGuid().ToString();
		UserData.Instance.uuId = Guid.NewGuid().ToString();
		Wait(done => Add<GetStoreURLController>().RequestGetStoreURL(done));
		Wait(done => Add<PostEntryContolloer>().RequestPostEntry(UserData.Instance.platformId, UserData.Instance.uuId, done));
		Wait(done => Add<PostLoginController>().RequestPostLogin(UserData.Instance.platformId, UserData.Instance.uuId, done));
		GetAssetVersionController versions = Add<GetAssetVersionController>();
		Wait(done => versions.RequestGetAssetVersion(done));
		AssetBundleLoader.SetServerURL("https://assets.example/bowling/asset/android/");
		AssetBundleLoader.SetVersions(versions.assetVersionData);
		Wait(done => AssetBundleLoader.Request("BowlingArea", e => { MasterData.area = (BowlingArea)e.assetBundle.mainAsset; done(); }));
		Wait(done => AssetBundleLoader.Request("BowlingSpecialArea", e => { MasterData.specialarea = (BowlingArea)e.assetBundle.mainAsset; done(); }));
		Wait(done => AssetBundleLoader.Request("BowlingStages", e => { MasterData.stages = (BowlingStages)e.assetBundle.mainAsset; done(); }));
		GetUserDataController user = Add<GetUserDataController>();
		user.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, string.Empty, string.Empty);
		Wait(done => user.RequestGetUserData(done));
	}

	ServerStandIn.User ServerUser()
	{
		return server.Host.Users[(uint)UserData.Instance.userId];
	}

	// A dialog prefab: collider, open/close tweens, and the base told when the scale tween ends.
	GameObject Prefab(string name)
	{
		GameObject go = Node(prefabs, name);
		go.AddComponent<BoxCollider>();
		HomeMenuDialogBase dialogBase = go.AddComponent<HomeMenuDialogBase>();
		dialogBase.tweenAlpha = go.AddComponent<TweenAlpha>();
		dialogBase.tweenScale = go.AddComponent<TweenScale>();
		dialogBase.tweenAlpha.duration = dialogBase.tweenScale.duration = 0.1f;
		dialogBase.tweenScale.onFinished.Add(new EventDelegate(dialogBase, "OnCompleteScale"));
		return go;
	}

	static GameObject Button(GameObject parent, string name)
	{
		GameObject go = Node(parent, name);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		return go;
	}

	// The home scene's shared parts: the dialog manager with its backdrop and common dialog, the
	// connecting indicator, the transition, the ad manager and the headers.
	void Home()
	{
		Node(null, "Area");
		GameObject manager = Node(null, "HomeMenuDialogManager");
		manager.SetActive(false);
		dialogs = manager.AddComponent<HomeMenuDialogManager>();
		dialogs.uiRoot = Node(null, "UI Root");
		dialogs.uiRoot.AddComponent<UIRoot>();
		dialogs.alphaPanel = Node(dialogs.uiRoot, "AlphaPanel");
		dialogs.alphaPanel.AddComponent<UIPanel>();
		dialogs.alphaPanel.AddComponent<TweenAlpha>();
		GameObject common = Prefab("MenuCommonDialog");
		MenuCommonDialog commonDialog = common.AddComponent<MenuCommonDialog>();
		commonDialog.dialogBase = common.GetComponent<HomeMenuDialogBase>();
		commonDialog.titleLabel = Child<UILabel>(common, "Title");
		commonDialog.messageLabel = Child<UILabel>(common, "Message");
		commonDialog.buttonGroupOKOnly = Node(common, "OK");
		commonDialog.buttonGroupOKCancel = Node(common, "OKCancel");
		commonDialog.buttonGroupYesNo = Node(common, "YesNo");
		commonDialog.buttonGroupDeleteClose = Node(common, "DeleteClose");
		dialogs.prefabMenuCommonDialog = common;
		manager.SetActive(true);

		GameObject indicator = Node(null, "ConnectingIndicator");
		indicator.SetActive(false);
		ConnectingIndicator connecting = indicator.AddComponent<ConnectingIndicator>();
		Wire(connecting, "rootObject", Node(indicator, "Root"));
		Wire(connecting, "maskCollider", Node(indicator, "Mask"));
		Wire(connecting, "background", Node(indicator, "Background"));
		Wire(connecting, "progress", Node(indicator, "Progress"));
		Wire(connecting, "progressBar", Child<UIProgressBar>(indicator, "Bar"));
		indicator.SetActive(true);

		GameObject transition = Node(null, "TransitionCollider");
		transition.SetActive(false);
		transition.AddComponent<BoxCollider>();
		TransitionFootStamp footStamp = Child<TransitionFootStamp>(transition, "FootStamp");
		footStamp.RootFootStamp = Node(footStamp.gameObject, "Root");
		footStamp.RootFootStamp.AddComponent<Animation>();
		transition.AddComponent<TransitionCollider>().transition = footStamp;
		transition.SetActive(true);

		GameObject ads = Node(null, "AdMobManager");
		ads.SetActive(false);
		ads.AddComponent<AdMobManager>().nendAdBanner = Child<NendAdBanner>(ads, "NendAdBanner");
		ads.SetActive(true);

		Add<HeaderGem>().gem = Child<UILabel>(Find<HeaderGem>().gameObject, "Gem");
		Add<HeaderCoin>().coin = Child<UILabel>(Find<HeaderCoin>().gameObject, "Coin");
		GameObject post = Node(null, "HeaderPost");
		post.SetActive(false);
		PostNoticeCount notice = post.AddComponent<HeaderPost>().noticeCount = Child<PostNoticeCount>(post, "Count");
		notice.label = Child<UILabel>(notice.gameObject, "Label");
		notice.badge = Node(notice.gameObject, "Badge");
		post.SetActive(true);
	}

	static HomeFooter Footer()
	{
		HomeFooter footer = Add<HomeFooter>();
		footer.homeCollider = Node(footer.gameObject, "HomeCollider");
		footer.ShopIcon = Node(footer.gameObject, "ShopIcon");
		footer.DummyIcon = Node(footer.gameObject, "DummyIcon");
		return footer;
	}

	// The options dialog prefab with its switches and the link dialogs it opens.
	void OptionPrefabs()
	{
		GameObject go = Prefab("OptionDialog");
		OptionDialog option = go.AddComponent<OptionDialog>();
		option.dialogBase = go.GetComponent<HomeMenuDialogBase>();
		foreach (string name in new[] { "BGMOn", "BGMOff", "SEOn", "SEOff", "PushOn", "PushOff", "FBOn", "FBOff" })
			Wire(option, name, Button(go, name));
		option.colliderAll = Node(go, "ColliderAll");
		option.AchievementButton = Node(go, "Achievement");
		dialogs.prefabOptionDialog = go;

		go = Prefab("ReviewDialog");
		go.AddComponent<ReviewDialog>().dialogBase = go.GetComponent<HomeMenuDialogBase>();
		dialogs.prefabReviewDialog = go;

		go = Prefab("PurchaseInfoDialog");
		PurchaseInfoDialog info = go.AddComponent<PurchaseInfoDialog>();
		info.dialogBase = go.GetComponent<HomeMenuDialogBase>();
		info.getPurchaseInfoController = go.AddComponent<GetPurchaseInfoController>();
		info.goldTuna = Child<UILabel>(go, "GoldTuna");
		info.goldTunaFree = Child<UILabel>(go, "GoldTunaFree");
		dialogs.prefabPurchaseInfoDialog = go;
	}

	// Opens the options from the footer and waits until the dialog has opened.
	OptionDialog OpenOptions(HomeFooter footer)
	{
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

	// ---- J27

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

	// ---- J28

	[Fact]
	public void OptionsSwitchedInTheDialogAreSavedOnCloseAndComeBackAfterARestart()
	{
		Home();
		OptionPrefabs();
		HomeFooter footer = Footer();
		Engine.Step();
		OptionDialog option = OpenOptions(footer);
		Assert.Equal("dialog_btn04", Sprite(option.BGMOn));

		option.OnClickBGMOFF();
		option.OnClickSEOFF();
		option.OnClickPushON();
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.BGM));
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.SE));
		Assert.Equal("dialog_btn04", Sprite(option.BGMOff));
		Assert.Equal("dialog_btn04_b", Sprite(option.BGMOn));

		option.dialogBase.OnClickClose();
		Assert.True(Engine.RunUntil(() => option == null, 2f));
		Assert.False(footer.isPlaying_);
		Assert.False(dialogs.isOpen);

		Engine.Reset();
		ResetStatics();
		Assert.True(TinyAudio.GetEnable(TinyAudio.Type.BGM));
		SaveData.LoadAll();
		Assert.False(UserData.Instance.userOption.enableBGM);
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.SE));
		Assert.True(UserData.Instance.userOption.enableLocalNotification);
	}

	// ---- J29

	[Fact]
	public void FacebookSwitchInTheOptionsStaysUnlinkedWhenTheLoginIsCancelled()
	{
		LogIn();
		Home();
		OptionPrefabs();
		HomeFooter footer = Footer();
		Engine.Step();
		OptionDialog option = OpenOptions(footer);
		Assert.Equal("dialog_btn04", Sprite(option.FBOff));

		option.OnClickFBON();
		Assert.True(Engine.RunUntil(() => !option.colliderAll.activeSelf && dialogs.isEscape, 5f));
		Assert.False(FB.IsLoggedIn);
		Assert.False(FacebookController.Instance.facebookLoginStatus);
		Assert.Equal("dialog_btn04", Sprite(option.FBOff));
		Assert.Null(ServerUser().FacebookId);

		// Still unlinked: the off switch has nothing to unlink and sends no get_user_data.
		option.OnClickFBOFF();
		Assert.False(option.colliderAll.activeSelf);
	}

	// ---- J30

	[Fact]
	public void OptionLinksOpenTheStoreMailTermsAndPurchaseInfo()
	{
		LogIn();
		ServerUser().GoldTuna = 7;
		ServerUser().GoldTunaFree = 3;
		Home();
		OptionPrefabs();
		GameObject termsObject = Node(null, "Terms");
		termsObject.SetActive(false);
		Terms terms = termsObject.AddComponent<Terms>();
		terms.webView = termsObject.AddComponent<WebViewObject>();
		terms.listener = Child<UIEventListener>(termsObject, "Close");
		terms.contents = Node(termsObject, "Contents");
		terms.termsOfService = Child<UISprite>(terms.contents, "TermsOfService");
		terms.actOnSpecifiedCommercialTransactions = Child<UISprite>(terms.contents, "Aosct");
		terms.actOnSettlementOfFunds = Child<UISprite>(terms.contents, "Settlement");
		termsObject.SetActive(true);
		HomeFooter footer = Footer();
		Engine.Step();

		OpenOptions(footer).OnClickReview();
		Assert.True(Engine.RunUntil(() => Find<ReviewDialog>() != null && !Find<ReviewDialog>().dialogBase.tweenScale.enabled, 2f));
		Find<ReviewDialog>().OnClickOK();
		Assert.True(Engine.RunUntil(() => !footer.isPlaying_ && Find<ReviewDialog>() == null, 2f));
		Assert.Contains("OpenURL: " + server.Host.StoreUrl, Engine.Logs);

		OpenOptions(footer).OnClickInquiry();
		Assert.True(Engine.RunUntil(() => Engine.Logs.Any(l => l.StartsWith("OpenURL: mailto:")), 2f));
		string mail = Uri.UnescapeDataString(Engine.Logs.Last(l => l.StartsWith("OpenURL: mailto:")));
		Assert.StartsWith("OpenURL: mailto:" + GameData.Instance.mailAdress + "?subject=", mail);
		Assert.Contains("ユーザーID：" + ServerUser().InquiryCode + "\n", mail);
		Assert.Contains("アプリバージョン：" + PackageUtility.version + "\n", mail);

		Engine.RunUntil(() => !footer.isPlaying_, 2f);
		OpenOptions(footer).OnClickAgreement();
		Assert.True(Engine.RunUntil(() => terms.isActive, 2f));
		Assert.Equal("http://notice.game-site.example/bowling/html/policy.html", terms.webView.url);
		Assert.True(terms.termsOfService.gameObject.activeSelf);
		terms.listener.OnClick();
		Assert.False(terms.isActive);

		Engine.RunUntil(() => !footer.isPlaying_, 2f);
		OpenOptions(footer).OnClickPurchaseInfo();
		Assert.True(Engine.RunUntil(() => Find<PurchaseInfoDialog>() != null && Find<PurchaseInfoDialog>().goldTuna.text == "7", 5f));
		Assert.Equal("3", Find<PurchaseInfoDialog>().goldTunaFree.text);
		Assert.True(dialogs.isEscape);
	}

	// ---- J31

	[Fact]
	public void ShopListsTheServersPacksAndAnUnpaidPurchaseCreditsNothing()
	{
		LogIn();
		Home();
		Add<Vault>();
		GameObject shopObject = Node(null, "Shop");
		shopObject.SetActive(false);
		ShopManager shop = shopObject.AddComponent<ShopManager>();
		shop.contents = Node(shopObject, "Contents");
		TweenScale open = shop.contents.AddComponent<TweenScale>();
		open.duration = 0.1f;
		open.onFinished.Add(new EventDelegate(shop, "OnTweenFinished"));
		shop.grid = Child<UIGrid>(shop.contents, "Grid");
		shop.scrollView = Child<UIScrollView>(shop.contents, "ScrollView");
		shop.listenerClose = Child<UIEventListener>(shop.contents, "Close");
		shop.listenerTransactions = Child<UIEventListener>(shop.contents, "Transactions");
		shop.listenerFunds = Child<UIEventListener>(shop.contents, "Funds");
		shop.shopEventListener = shopObject.AddComponent<ShopEventListener>();
		shop.clip = new ShopManager.Clip();
		GameObject item = Node(shop.contents, "ViewItem");
		item.SetActive(false);
		shop.viewItem = item.AddComponent<ShopItem>();
		shop.viewItem.displayName = Child<UILabel>(item, "Name");
		shop.viewItem.displayPrice = Child<UILabel>(item, "Price");
		shop.viewItem.displayAmount = Child<UILabel>(item, "Amount");
		shop.viewItem.discount = Child<UILabel>(Node(item, "Discount"), "Label");
		shop.viewItem.sprite = Child<UISprite>(item, "Icon");
		shop.viewItem.listener = Child<UIEventListener>(Node(item, "Frame"), "Button");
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
		Assert.Equal("x60", items[1].displayAmount.text);
		Assert.True(items[1].discount.transform.parent.gameObject.activeSelf);
		Assert.Equal("shop_icon_volume02", items[2].sprite.spriteName);
		Engine.Step(2);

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
		Assert.Equal(UserData.Instance.displayGem.ToString(), Find<HeaderGem>().gem.text);
	}

	// ---- J32

	[Fact]
	public void InviteListsTheCampaignsAndACampaignCodeIsRefusedThenRedeemed()
	{
		LogIn();
		Home();
		OptionPrefabs();
		GameObject go = Prefab("InviteDialog");
		InviteDialog invite = go.AddComponent<InviteDialog>();
		invite.dialogBase = go.GetComponent<HomeMenuDialogBase>();
		invite.getCampaignListController = go.AddComponent<GetCampaignListController>();
		invite.catLabel = Child<UILabel>(go, "CatLabel");
		invite.uiGrid = Child<UIGrid>(go, "Grid");
		invite.scrollView = Child<UIScrollView>(go, "ScrollView");
		GameObject row = Node(prefabs, "InviteContents");
		InviteContents contents = row.AddComponent<InviteContents>();
		contents.contentsName = Child<UILabel>(row, "Name");
		contents.scrollView = row.AddComponent<UIDragScrollView>();
		invite.inviteContentsPrerab = row;
		dialogs.prefabInviteDialog = go;
		go = Prefab("CampaignInputDialog");
		CampaignInputDialog campaignPrefab = go.AddComponent<CampaignInputDialog>();
		campaignPrefab.dialogBase = go.GetComponent<HomeMenuDialogBase>();
		campaignPrefab.putCampaignCodeController = go.AddComponent<PutCampaignCodeController>();
		campaignPrefab.inputCampaignCode = Child<UILabel>(go, "Input");
		campaignPrefab.boardMessage = Child<UILabel>(go, "Board");
		dialogs.prefabCampaignInputDialog = go;
		HomeFooter footer = Footer();
		Engine.Step();

		OpenOptions(footer).OnClickInvite();
		Assert.True(Engine.RunUntil(() => Find<InviteContents>() != null && dialogs.isEscape, 5f));
		InviteContents campaign = Find<InviteContents>();
		Assert.Equal(server.Host.Campaigns[0].CampaignName, campaign.contentsName.text);
		Assert.StartsWith("お友達の招待コード", Find<InviteDialog>().catLabel.text);

		campaign.OnClickButton();
		Assert.True(Engine.RunUntil(() => Find<CampaignInputDialog>() != null && !Find<CampaignInputDialog>().dialogBase.tweenScale.enabled, 2f));
		CampaignInputDialog input = Find<CampaignInputDialog>();
		input.inputCampaignCode.text = "NOSUCHCODE";
		input.OnClickSend();
		Assert.True(Engine.RunUntil(() => Find<MenuCommonDialog>() != null, 5f));
		Assert.Contains("そのシリアルコードは\n存在しないのにゃ", Find<MenuCommonDialog>().messageLabel.text);
		Assert.Equal(PutCampaignCodeController.ErrorType.code_error, input.putCampaignCodeController.errorType);
		Engine.Step(10);
		Find<MenuCommonDialog>().OnClickOK();
		Assert.True(Engine.RunUntil(() => Find<MenuCommonDialog>() == null, 2f));
		int posts = ServerUser().Posts.Count;

		input.inputCampaignCode.text = server.Host.Campaigns[0].Code;
		input.OnClickSend();
		Assert.True(Engine.RunUntil(() => input == null && Find<MenuCommonDialog>() != null, 5f));
		Assert.Contains("メッセージから", Find<MenuCommonDialog>().messageLabel.text);
		Assert.Equal(posts + 1, ServerUser().Posts.Count);
		Assert.Equal(server.Host.Campaigns[0].CampaignName, ServerUser().Posts.Last().Title);
		Assert.Contains(server.Host.Campaigns[0].CampaignId, ServerUser().UsedCampaigns);
		Assert.Equal(ServerUser().NewPostCount.ToString(), Find<HeaderPost>().noticeCount.label.text);
	}

	// ---- J33, J34

	void InvitePrefab()
	{
		GameObject go = Prefab("InviteInputDialog");
		InviteInputDialog dialog = go.AddComponent<InviteInputDialog>();
		dialog.dialogBase = go.GetComponent<HomeMenuDialogBase>();
		dialog.putEnterInviteCodeController = go.AddComponent<PutEnterInviteCodeController>();
		dialog.myInviteCode = Child<UILabel>(go, "MyCode");
		dialog.inputInviteCode = Child<UILabel>(go, "Input");
		dialog.boardMessage = Child<UILabel>(go, "Board");
		dialogs.prefabInviteInputDialog = go;
	}

	InviteInputDialog OpenInviteInput()
	{
		dialogs.ShowInviteInputDialog();
		Engine.Step();
		InviteInputDialog dialog = Find<InviteInputDialog>();
		Assert.True(Engine.RunUntil(() => !dialog.dialogBase.tweenScale.enabled, 2f));
		return dialog;
	}

	[Fact]
	public void AFriendsInviteCodeGivesCoinsAndTheFriendAPresent()
	{
		LogIn();
		string friendCode = UserData.Instance.inviteCode;
		ServerStandIn.User friend = ServerUser();
		ResetStatics();
		LogIn();
		Home();
		InvitePrefab();
		Engine.Step();
		int money = UserData.Instance.money;

		InviteInputDialog dialog = OpenInviteInput();
		Assert.Equal(UserData.Instance.inviteCode, dialog.myInviteCode.text);
		dialog.inputInviteCode.text = friendCode;
		dialog.OnClickSend();
		Assert.True(Engine.RunUntil(() => dialog == null && Find<MenuCommonDialog>() != null, 5f));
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
		LogIn();
		Home();
		InvitePrefab();
		Engine.Step();
		string code = UserData.Instance.inviteCode;
		Assert.False(string.IsNullOrEmpty(code));

		InviteInputDialog dialog = OpenInviteInput();
		dialog.OnClickLINE();
		dialog.OnClickTwitter();
		string[] urls = Engine.Logs.Where(l => l.StartsWith("OpenURL: ")).Select(l => Uri.UnescapeDataString(l.Substring(9).Replace('+', ' '))).ToArray();
		Assert.Equal(2, urls.Length);
		Assert.StartsWith(GameData.Instance.LINEURL + "招待ID:" + code + ",", urls[0]);
		Assert.EndsWith(" " + GameData.Instance.linkCommon, urls[0]);
		Assert.StartsWith(GameData.Instance.TwitterURL + "招待ID:" + code + ",", urls[1]);
		Assert.EndsWith(" #" + GameData.Instance.title + " #" + GameData.Instance.titleCommon, urls[1]);
	}

	// ---- J35

	[Fact]
	public void CatSaleBannerOpensTheSaleAndTheHeaderAdShowsNothing()
	{
		LogIn();
		server.Host.Events.Add(new ServerStandIn.GameEvent { EventId = 2, EventName = "sale", StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(1) });
		Wait(done => Add<GetEventListController>().RequestGetEventList(done));
		Home();
		GameObject go = Prefab("CatSaleDialog");
		go.AddComponent<CatSaleDialog>().dialogBase = go.GetComponent<HomeMenuDialogBase>();
		dialogs.prefabCatSaleDialog = go;
		GameObject bannerObject = Node(null, "EventBanner");
		bannerObject.SetActive(false);
		EventBannerManager banner = bannerObject.AddComponent<EventBannerManager>();
		GameObject top = Node(bannerObject, "Top"), bottom = Node(bannerObject, "Bottom");
		Wire(banner, "BannerTop", top);
		Wire(banner, "BannerBottom", bottom);
		bannerObject.SetActive(true);
		HeaderAd ad = Add<HeaderAd>();
		TinyAudio.PlayBGM(Resources.Load<AudioClip>("BGM/BGM_MNB_City"), true);
		float volume = TinyAudio.GetMasterVolume(TinyAudio.Type.BGM);
		Engine.Step();
		Assert.True(top.activeSelf);
		Assert.False(bottom.activeSelf);

		banner.OnClick();
		Assert.True(Engine.RunUntil(() => Find<CatSaleDialog>() != null && dialogs.isOpen, 2f));

		ad.OnClickHeaderAd();
		Engine.Step(60);
		Assert.False(FiveAdHelper.isPerform);
		Assert.Equal(volume, TinyAudio.GetMasterVolume(TinyAudio.Type.BGM));
		Assert.True(TinyAudio.GetEnable(TinyAudio.Type.BGM));
	}
}

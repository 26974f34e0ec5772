// The game-server stand-in's 39 APIs. Each answer is a msgpack map keyed by the field names of the game's
// NetworkHelper response class: Method, Status, then the fields. Plain rules, only what keeps the answers
// consistent with each other:
// - post_entry makes a user for (pid, uuid); post_login finds it and issues a new api key each time. The other
//   APIs take user_id + api_key; an unknown user or a key that is not the latest answers 9800, so the game's
//   re-login (post_login again) gets a fresh key and its retry passes.
// - Action points: Energy is the value at EnergyChangeDate, +1 each 1200 s up to EnergyMax (6), worked out
//   on every request. put_stage_start spends 1 (1804 when none); put_energy_recovery fills to the max for
//   MasterPayment.actionPoint.price tuna (free when already full; NoTuna when short).
// - Tuna: GoldTuna (bought) and GoldTunaFree (given); spending takes the given ones first. Answers send the sum.
// - Purchases: the server cannot check a store signature, so put_receipt_check refuses every receipt
//   (ReceiptRefused) unless its purchase string is in AcceptedReceipts (empty; only a test adds one), and
//   put_purchase credits nothing for a refused receipt. An accepted receipt credits its product's quantity once.
// - Stages: one row per stage id of the master data (BowlingArea / BowlingSpecialArea); stage 1 is unlocked.
//   put_stage_result keeps the best score, stars, pins and extra mission, unlocks the next normal stage as the
//   game does (newest stage cleared with a star, not held back by a star lock whose barricade is still shut),
//   unlocks special stages by card count (MasterCardStage), and gives MasterScore.rewardStar coins a star,
//   rewardCard for a picked card and the stage's extraMissionReward the first time the mission is cleared.
//   The first time pin_count reaches the level's total pins (as the game's LevelDataUtility.GetTotalPin counts
//   them) it answers FrstPerfect 1 and gives MasterScore.perfectTuna tuna. The *_h hashes are not checked.
// - Cards: put_stage_start offers the first card of the stage's area the user lacks (Card1 = Card2 = 1).
// - Cats: every cat 1..15 is listed; cats that MasterPayment marks Free start with (and keep) a stock of 1;
//   put_cat_consume takes one from a paid cat's stock; put_buy_cat adds one for its price (5102 when short).
// - Posts: a new user gets one welcome present (1 action point). put_post_read credits the item and marks it
//   read; put_post_all_receive credits and removes the listed presents; put_post_delete removes one.
// - Daily: put_login_bonus gives the next day of a 7-day table once a day (BonusReceive 0 after that).
//   put_share: ShareDataList answers, for each share id, how many times it was shared today: the first share
//   of the day (Shared 1) puts a 3 action point present in the post box, later ones (Shared > 1) give nothing.
// - Campaign codes go through Campaigns (one campaign, code "WELCOME"); the reward arrives as a GameUserItem
//   post (PostType 3), opened from its row with put_post_read, as the invite bonus is; receive-all takes presents only.
// - Facebook (linking, friends, gifts, ranking, invites, pictures): see Facebook.cs.
// Status codes: NoTuna (ResultCode.GOLD_TUNA_NO_MONEY, PutBarricadeUnlock.StatusCode.NoGem) and the Campaign*
// codes (PutCampaignCode.StatusCode) are the values the game's code gives them. Picked here, where the game
// checks none: UnknownUser (post_login/post_*facebook with no such user), NoSuchPost, BadInviteCode, ReceiptRefused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace ServerStandIn
{
	public partial class GameServerHost
	{
		public const ushort Ok = 0, NoEnergy = 1804, CannotAfford = 5102, ReloginRequired = 9800, Maintenance = 9900;
		public const ushort NoTuna = 5102, CampaignIdError = 6001, CampaignIdLimit = 6002, CampaignCodeError = 6003, CampaignCodeUsed = 6004;
		public const ushort UnknownUser = 1001, NoSuchPost = 1101, BadInviteCode = 1201, ReceiptRefused = 1301;
		public const int RecoverySeconds = 1200;
		public const ulong ActionPointMax = 6;
		const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		/// <summary>7-day login bonus: Days, RewardType (1 coin, 2 action point, 3 tuna, 4 cat), RewardId, RewardCount.</summary>
		public static readonly ushort[][] LoginTable = {
			new ushort[] { 1, 1, 0, 100 }, new ushort[] { 2, 2, 0, 1 }, new ushort[] { 3, 1, 0, 200 }, new ushort[] { 4, 3, 0, 1 },
			new ushort[] { 5, 1, 0, 300 }, new ushort[] { 6, 4, 2, 1 }, new ushort[] { 7, 3, 0, 3 }
		};

		uint nextUserId = 1;

		DateTime Now ()
		{
			var now = Clock ();
			return now.AddTicks (-(now.Ticks % TimeSpan.TicksPerSecond));
		}

		Map Answer (string name, Args a)
		{
			Func<Args, Map> open;
			Func<User, Args, Map> withUser;
			Map map;
			lock (this) {
				if (MaintenanceStatus != 0 && name != "get_maintenance_info") {
					if (!Open.ContainsKey (name) && !WithUser.ContainsKey (name))
						return null;
					map = Status (Maintenance);
				} else if (Open.TryGetValue (name, out open)) {
					map = open (a);
				} else if (WithUser.TryGetValue (name, out withUser)) {
					User user;
					if (!Users.TryGetValue ((uint)a.Num ("user_id"), out user) || user.ApiKey != a.Str ("api_key"))
						map = Status (ReloginRequired);
					else
						map = withUser (user, a);
				} else {
					return null;
				}
			}
			var answer = new Map { { "Method", name } };
			if (map.Count == 0 || map [0].Key != "Status")
				answer.Add ("Status", Ok);
			answer.AddRange (map);
			return answer;
		}

		static Map Status (ushort status)
		{
			return new Map { { "Status", status } };
		}

		Dictionary<string, Func<Args, Map>> open;
		Dictionary<string, Func<Args, Map>> Open { get { return open ?? (open = new Dictionary<string, Func<Args, Map>> {
			{ "get_store_url", a => new Map { { "StoreUrl", StoreUrl } } },
			{ "get_maintenance_info", a => new Map { { "MaintenanceStatus", MaintenanceStatus }, { "MaintenanceBody", MaintenanceBody } } },
			{ "post_entry", PostEntry },
			{ "post_login", a => Login (FindByDevice (a)) },
			{ "post_login_check_facebook", LoginCheckFacebook },
			{ "post_login_facebook", PostLoginFacebook },
			{ "post_relogin_facebook", PostReloginFacebook },
		}); } }

		Dictionary<string, Func<User, Args, Map>> withUser;
		Dictionary<string, Func<User, Args, Map>> WithUser { get { return withUser ?? (withUser = new Dictionary<string, Func<User, Args, Map>> {
			{ "get_asset_version", (u, a) => new Map { { "VersionDataList", Master.BundleNames.Select (n => new Map { { "FileName", n }, { "Version", 1u } }) } } },
			{ "get_user_data", GetUserData },
			{ "put_login_bonus", PutLoginBonus },
			{ "get_event_list", GetEventList },
			{ "get_shop_list", (u, a) => new Map {
				{ "ExpireDateTime", Now ().AddDays (1).ToString (DateFormat) },
				{ "ShopList", Shop.Select (p => new Map { { "ProductId", p.ProductId }, { "Qunantity", p.Qunantity }, { "Discount", p.Discount } }) } } },
			{ "put_receipt_check", (u, a) => AcceptedReceipts.Contains (a.Str ("purchase") ?? "") ? new Map () : Status (ReceiptRefused) },
			{ "put_purchase", PutPurchase },
			{ "put_check_energy", (u, a) => EnergyFields (u, true) },
			{ "put_energy_recovery", PutEnergyRecovery },
			{ "put_stage_start", PutStageStart },
			{ "put_cat_consume", PutCatConsume },
			{ "put_buy_cat", PutBuyCat },
			{ "put_stage_result", PutStageResult },
			{ "put_barricade_unlock", PutBarricadeUnlock },
			{ "get_stage_list", (u, a) => new Map { { "StageList", StageList (u) } } },
			{ "get_stage_ranking", GetStageRanking },
			{ "get_report_card", GetReportCard },
			{ "get_card_list", (u, a) => new Map { { "CardList", CardList (u) } } },
			{ "get_post_data", (u, a) => new Map { { "PostList", PostList (u) } } },
			{ "put_post_read", PutPostRead },
			{ "put_post_all_receive", PutPostAllReceive },
			{ "put_post_delete", PutPostDelete },
			{ "put_give_energy", PutGiveEnergy },
			{ "get_facebook_friend", GetFacebookFriend },
			{ "put_facebook_invite", PutFacebookInvite },
			{ "put_enter_invite_code", PutEnterInviteCode },
			{ "get_campaign_list", (u, a) => new Map { { "CampaignList", Campaigns.Select (c => new Map {
				{ "CampaignId", c.CampaignId }, { "CampaignName", c.CampaignName }, { "LimitFrom", c.LimitFrom.ToString (DateFormat) },
				{ "LimitTo", c.LimitTo.ToString (DateFormat) }, { "ItemType", c.ItemType }, { "ItemQunantity", c.ItemQunantity } }) } } },
			{ "put_campaign_code", PutCampaignCode },
			{ "get_campaign_cat_list", (u, a) => new Map { { "CampaignCatList", CampaignCats.Select (c => new Map { { "CatId", c.Key }, { "UnlockPrice", c.Value } }) } } },
			{ "get_purchase_info", (u, a) => new Map { { "GoldTuna", u.GoldTuna }, { "GoldTunaFree", u.GoldTunaFree } } },
			{ "put_share", PutShare },
			{ "put_kpi_dialog", PutKpiDialog },
		}); } }

		// ---- users and login

		User FindByDevice (Args a)
		{
			return Users.Values.FirstOrDefault (u => u.Pid == a.Str ("pid") && u.Uuid == a.Str ("uuid"));
		}

		User FindByFacebook (string facebookId)
		{
			return string.IsNullOrEmpty (facebookId) ? null : Users.Values.FirstOrDefault (u => u.FacebookId == facebookId);
		}

		Map Login (User user)
		{
			if (user == null)
				return Status (UnknownUser);
			user.ApiKey = Guid.NewGuid ().ToString ("N");
			return new Map { { "UserId", user.UserId }, { "ApiKey", user.ApiKey } };
		}

		Map PostEntry (Args a)
		{
			if (string.IsNullOrEmpty (a.Str ("pid")) || string.IsNullOrEmpty (a.Str ("uuid")))
				return Status (UnknownUser);
			if (FindByDevice (a) != null)
				return new Map ();
			var u = new User {
				UserId = nextUserId++, Pid = a.Str ("pid"), Uuid = a.Str ("uuid"),
				CatCoin = 500, GoldTunaFree = 5, Energy = ActionPointMax, EnergyMax = ActionPointMax, EnergyChangeDate = Now ()
			};
			u.InviteCode = "I" + (100000 + u.UserId * 7919 % 900000);
			u.InquiryCode = "Q" + u.UserId.ToString ("D8");
			foreach (var id in Master.StageIds ())
				u.Stages [id] = new StageRow { StageId = id, Unlock = (ushort)(id == 1 ? 1 : 0) };
			for (ulong cat = 1; cat <= 15; cat++)
				u.Cats [cat] = IsFreeCat (cat) ? 1u : 0u;
			foreach (var card in Master.Cards.Keys)
				u.Cards [card] = 0;
			foreach (var l in Master.Locks)
				u.Barricades [l.Id] = 0;
			AddPost (u, new Post { PostType = 1, Title = "ようこそ", Message = "はじめてのプレゼントです", ItemType = 2, ItemQunantity = 1 });
			Users [u.UserId] = u;
			return new Map ();
		}

		Map PostLoginFacebook (Args a)
		{
			var user = FindByDevice (a);
			if (user != null && !string.IsNullOrEmpty (a.Str ("facebook_id")) && FindByFacebook (a.Str ("facebook_id")) == null)
				user.FacebookId = a.Str ("facebook_id");
			return Login (user);
		}

		// ---- energy, money, items

		void Recover (User u)
		{
			var now = Now ();
			if (u.Energy >= u.EnergyMax) {
				u.EnergyChangeDate = now;
				return;
			}
			var gained = (ulong)Math.Max (0, (now - u.EnergyChangeDate).TotalSeconds / RecoverySeconds);
			if (u.Energy + gained >= u.EnergyMax) {
				u.Energy = u.EnergyMax;
				u.EnergyChangeDate = now;
			} else {
				u.Energy += gained;
				u.EnergyChangeDate = u.EnergyChangeDate.AddSeconds (gained * RecoverySeconds);
			}
		}

		Map EnergyFields (User u, bool withMax)
		{
			Recover (u);
			var map = new Map { { "Energy", u.Energy } };
			if (withMax)
				map.Add ("EnergyMax", u.EnergyMax);
			map.Add ("EnergyChangeDate", u.EnergyChangeDate.ToString (DateFormat));
			map.Add ("ServerDate", Now ().ToString (DateFormat));
			return map;
		}

		bool IsFreeCat (ulong cat)
		{
			int[] price;
			return Master.CatPrices.TryGetValue (cat, out price) && price [0] == Master.Free;
		}

		/// <summary>Gives an item: 1 coin, 2 action points, 3 tuna, 4 cat (itemId).</summary>
		void Credit (User u, ushort itemType, ulong itemId, ulong count)
		{
			switch (itemType) {
			case 1: u.CatCoin += count; break;
			case 2:
				Recover (u);
				u.Energy += count;
				Recover (u);
				break;
			case 3: u.GoldTunaFree += (uint)count; break;
			case 4:
				if (u.Cats.ContainsKey (itemId))
					u.Cats [itemId] += (uint)count;
				break;
			}
		}

		IEnumerable<Map> CatList (User u)
		{
			return u.Cats.Select (c => new Map { { "CatId", c.Key }, { "Stock", c.Value } }).ToList ();
		}

		IEnumerable<Map> StageList (User u)
		{
			return u.Stages.Values.Select (s => new Map {
				{ "StageId", s.StageId }, { "Score", s.Score }, { "Achievement", s.Achievement }, { "Unlock", s.Unlock },
				{ "ExtraMissionClear", s.ExtraMissionClear }, { "ClearReward", s.ClearReward }, { "PinCount", s.PinCount } }).ToList ();
		}

		IEnumerable<Map> CardList (User u)
		{
			return u.Cards.Select (c => new Map { { "CardId", c.Key }, { "Unlock", c.Value } }).ToList ();
		}

		IEnumerable<Map> BarricadeList (User u)
		{
			return u.Barricades.Select (b => new Map { { "BarricadeId", b.Key }, { "UnlockStatus", b.Value } }).ToList ();
		}

		IEnumerable<Map> ShareList (User u)
		{
			var today = Now ().Date;
			return u.Shares.Where (s => s.Value.Key == today)
				.Select (s => new Map { { "ShareId", s.Key }, { "Shared", s.Value.Value } }).ToList ();
		}

		// ---- posts

		void AddPost (User u, Post post)
		{
			post.Id = post.PostId = u.NextPostId++;
			u.Posts.Add (post);
		}

		IEnumerable<Map> PostList (User u)
		{
			return u.Posts.Select (p => new Map {
				{ "Id", p.Id }, { "PostType", p.PostType }, { "PostId", p.PostId }, { "FriendFacebookId", p.FriendFacebookId },
				{ "Title", p.Title }, { "Message", p.Message }, { "MailType", p.MailType }, { "ItemType", p.ItemType },
				{ "ItemId", p.ItemId }, { "ItemQunantity", p.ItemQunantity }, { "PostRead", p.PostRead } }).ToList ();
		}

		Map PostCounts (User u, Map map)
		{
			map.Add ("NewPostCount", u.NewPostCount);
			map.Add ("PostCount", u.PostCount);
			return map;
		}

		Map PutPostRead (User u, Args a)
		{
			var post = u.Posts.FirstOrDefault (p => p.PostId == a.Num ("post_id") && p.PostType == a.Num ("post_type"));
			if (post == null)
				return Status (NoSuchPost);
			if (post.PostRead == 0) {
				post.PostRead = 1;
				Credit (u, post.ItemType, post.ItemId, post.ItemQunantity);
			}
			var map = EnergyFields (u, false);
			map.Add ("GoldTuna", u.Tuna);
			map.Add ("CatCoin", u.CatCoin);
			map.Add ("CatList", CatList (u));
			map.Add ("PostList", PostList (u));
			return map;
		}

		Map PutPostAllReceive (User u, Args a)
		{
			foreach (var item in a.List ("post_list")) {
				var entry = new Args (item as Dictionary<string, object>);
				var post = u.Posts.FirstOrDefault (p => p.PostId == entry.Num ("post_id") && p.PostType == 1);
				if (post == null)
					continue;
				if (post.PostRead == 0)
					Credit (u, post.ItemType, post.ItemId, post.ItemQunantity);
				u.Posts.Remove (post);
			}
			var map = EnergyFields (u, false);
			map.Add ("PostList", PostList (u));
			return map;
		}

		Map PutPostDelete (User u, Args a)
		{
			var post = u.Posts.FirstOrDefault (p => p.PostId == a.Num ("post_id") && p.PostType == a.Num ("post_type"));
			if (post == null)
				return Status (NoSuchPost);
			u.Posts.Remove (post);
			return new Map { { "PostList", PostList (u) } };
		}

		// ---- login chain

		/// <summary>The newest unlocked normal stage (stage 1 is unlocked from post_entry on, so there is always one).</summary>
		ulong NewestStage (User u)
		{
			return u.Stages.Values.Where (s => s.Unlock == 1 && !Master.IsSpecial (s.StageId)).Select (s => s.StageId).DefaultIfEmpty (1ul).Max ();
		}

		Map GetUserData (User u, Args a)
		{
			var map = new Map { { "CatCoin", u.CatCoin } };
			var latest = NewestStage (u);
			map.Add ("StageId", latest);
			map.Add ("LatestStageId", latest);
			map.Add ("GoldTuna", u.Tuna);
			map.AddRange (EnergyFields (u, true));
			map.Add ("InviteCode", u.InviteCode);
			map.Add ("EnterInviteCode", u.EnterInviteCode);
			map.Add ("InquiryCode", u.InquiryCode);
			PostCounts (u, map);
			map.Add ("ShareDataList", ShareList (u));
			map.Add ("StageList", StageList (u));
			map.Add ("CatList", CatList (u));
			map.Add ("CardList", CardList (u));
			Pester (u, map);
			map.Add ("OnePageFriendNum", (ushort)10);
			map.Add ("FacebookFriendList", FriendList (FriendsWhoPlay (a.Str ("facebook_id"))));
			map.Add ("BarricadeList", BarricadeList (u));
			return map;
		}

		Map PutLoginBonus (User u, Args a)
		{
			var today = Now ().Date;
			ushort receive = 0, type = 0, count = 0;
			ulong item = 0;
			if (u.LastLoginBonus.Date != today) {
				u.LastLoginBonus = today;
				if (++u.LoginDays > LoginTable.Length) {
					u.LoginDays = 1;
					u.LoginLap++;
				}
				var row = LoginTable [u.LoginDays - 1];
				receive = 1;
				type = row [1];
				item = row [2];
				count = row [3];
				Credit (u, type, item, count);
			}
			var map = new Map { { "LoginTable", LoginTable.Select (r => new Map { { "Days", r [0] }, { "RewardType", r [1] }, { "RewardId", (ulong)r [2] }, { "RewardCount", r [3] } }) } };
			map.Add ("LoginLap", u.LoginLap);
			map.Add ("LoginDays", u.LoginDays);
			map.Add ("BonusReceive", receive);
			map.Add ("BonusType", type);
			map.Add ("BonusItem", item);
			map.Add ("BonusCount", count);
			map.Add ("CatCoin", u.CatCoin);
			map.Add ("GoldTuna", u.Tuna);
			PostCounts (u, map);
			map.Add ("CatList", CatList (u));
			return map;
		}

		Map GetEventList (User u, Args a)
		{
			var now = Now ();
			return new Map { { "NoticeUrl", NoticeUrl }, { "EventList", Events.Where (e => e.StartDate <= now && now <= e.EndDate).Select (e => new Map {
				{ "EventId", e.EventId }, { "EventName", e.EventName }, { "StartDate", e.StartDate.ToString (DateFormat) }, { "EndDate", e.EndDate.ToString (DateFormat) } }).ToList () } };
		}

		/// <summary>Credits an accepted receipt's product once; a receipt the server doesn't accept credits nothing.</summary>
		Map PutPurchase (User u, Args a)
		{
			var purchase = a.Str ("purchase") ?? "";
			if (!AcceptedReceipts.Contains (purchase))
				return Status (ReceiptRefused);
			string productId;
			try {
				using (var doc = JsonDocument.Parse (Encoding.UTF8.GetString (Convert.FromBase64String (purchase))))
					productId = doc.RootElement.GetProperty ("productId").GetString ();
			} catch (Exception) {
				return Status (ReceiptRefused);
			}
			var product = Shop.FirstOrDefault (p => p.ProductId == productId || p.ProductId.EndsWith ("." + productId));
			if (product == null)
				return Status (ReceiptRefused);
			AcceptedReceipts.Remove (purchase);
			u.GoldTuna += product.Qunantity;
			u.ProductsBought.Add (product.ProductId);
			return new Map { { "GoldTuna", u.Tuna }, { "ProductIdList", new[] { product.ProductId } } };
		}

		// ---- home and stages

		Map PutEnergyRecovery (User u, Args a)
		{
			var price = (uint)Master.ActionPointPrice;
			Recover (u);
			if (u.Energy >= u.EnergyMax)
				price = 0;  // already full: nothing to buy
			if (u.Tuna < price)
				return Status (NoTuna);
			u.SpendTuna (price);
			u.Energy = Math.Max (u.Energy, u.EnergyMax);
			u.EnergyChangeDate = Now ();
			var map = new Map { { "GoldTuna", u.Tuna } };
			map.AddRange (EnergyFields (u, true));
			return map;
		}

		/// <summary>The card a stage offers: the first card of its area the user hasn't got; 0 for none.</summary>
		uint OfferedCard (User u, ulong stageId)
		{
			var area = Master.AreaOf (stageId);
			if (area == 0)
				return 0;
			return Master.Cards.Where (c => c.Value == area && (!u.Cards.ContainsKey (c.Key) || u.Cards [c.Key] == 0)).Select (c => c.Key).FirstOrDefault ();
		}

		Map PutStageStart (User u, Args a)
		{
			var stageId = a.Num ("stage_id");
			StageRow row;
			u.Stages.TryGetValue (stageId, out row);
			row = row ?? new StageRow { StageId = stageId };
			Recover (u);
			if (u.Energy == 0)
				return Status (NoEnergy);
			u.Energy--;
			var playId = Guid.NewGuid ().ToString ("N");
			u.Plays [playId] = stageId;
			var card = OfferedCard (u, stageId);
			var map = new Map { { "PlayId", playId }, { "CatCoin", u.CatCoin }, { "GoldTuna", u.Tuna } };
			map.AddRange (EnergyFields (u, true));
			map.Add ("Card1", (ushort)(card != 0 ? 1 : 0));
			map.Add ("Card2", (ushort)(card != 0 ? 1 : 0));
			map.Add ("CardId", card);
			map.Add ("SpecialArea", (ushort)(Master.IsSpecial (stageId) ? 1 : 0));
			map.Add ("ExtraMissionClear", row.ExtraMissionClear);
			map.Add ("PinCount", row.PinCount);
			map.Add ("CatList", CatList (u));
			return map;
		}

		Map PutCatConsume (User u, Args a)
		{
			var cat = a.Num ("cat_id");
			uint stock, consumed = 0;
			u.Cats.TryGetValue (cat, out stock);
			if (stock > 0) {
				consumed = 1;
				if (!IsFreeCat (cat))
					u.Cats [cat] = --stock;
			}
			return new Map { { "CatId", cat }, { "Stock", stock }, { "ConsumptionStock", consumed } };
		}

		Map PutBuyCat (User u, Args a)
		{
			var cat = a.Num ("cat_id");
			int[] price;
			if (!u.Cats.ContainsKey (cat) || !Master.CatPrices.TryGetValue (cat, out price))
				return Status (CannotAfford);
			uint sale;
			var cost = CampaignCats.TryGetValue ((uint)cat, out sale) && Events.Any (e => e.EventId == 2 && e.StartDate <= Now () && Now () <= e.EndDate) ? sale : (uint)price [1];
			if (price [0] == Master.Coin) {
				if (u.CatCoin < cost)
					return Status (CannotAfford);
				u.CatCoin -= cost;
			} else if (price [0] == Master.Tuna) {
				if (u.Tuna < cost)
					return Status (CannotAfford);
				u.SpendTuna (cost);
			}
			u.Cats [cat]++;
			return new Map { { "CatCoin", u.CatCoin }, { "GoldTuna", u.Tuna }, { "CatId", cat }, { "Stock", u.Cats [cat] } };
		}

		Map PutStageResult (User u, Args a)
		{
			var stageId = a.Num ("stage_id");
			u.Plays.Remove (a.Str ("play_id") ?? "");
			StageRow row;
			ushort unlockStage = 0, newCard = 0, firstClear = 0, firstPerfect = 0;
			uint unlockSpecial = 0, card = 0;
			if (a.Num ("retire") == 0 && u.Stages.TryGetValue (stageId, out row)) {
				var stars = (ushort)a.Num ("achievement");
				ulong coins = (ulong)(Master.RewardStar * stars);
				firstClear = (ushort)(stars > 0 && row.Achievement == 0 ? 1 : 0);
				var pick = a.Num ("pick_up_card");
				card = OfferedCard (u, stageId);
				if ((pick == 1 || pick == 2) && card != 0) {
					coins += (ulong)Master.RewardCard;
					newCard = 1;
					u.Cards [card] = 1;
				} else {
					card = 0;
				}
				if (a.Num ("extra_mission") != 0 && row.ExtraMissionClear == 0) {
					int reward;
					Master.ExtraMissionReward.TryGetValue (stageId, out reward);
					coins += (ulong)reward;
					row.ExtraMissionClear = 1;
				}
				int total;
				if (Master.TotalPins.TryGetValue (stageId, out total) && row.PinCount < total && a.Num ("pin_count") >= (ulong)total) {
					firstPerfect = 1;
					u.GoldTunaFree += (uint)Master.PerfectTuna;
				}
				row.Score = Math.Max (row.Score, a.Num ("score"));
				row.Achievement = Math.Max (row.Achievement, stars);
				row.PinCount = Math.Max (row.PinCount, (uint)a.Num ("pin_count"));
				u.CatCoin += coins;

				// The next normal stage, as the game unlocks it after clearing its newest stage.
				var newest = NewestStage (u);
				StageRow next;
				if (!Master.IsSpecial (stageId) && stageId == newest && stars > 0 && u.Stages.TryGetValue (stageId + 1, out next) && !Master.IsSpecial (stageId + 1)) {
					var lockOf = Master.LockOf (stageId + 1);
					var totalStars = u.Stages.Values.Where (s => !Master.IsSpecial (s.StageId)).Sum (s => s.Achievement);
					uint open;
					if (lockOf == null || totalStars >= lockOf.Stars || (u.Barricades.TryGetValue (lockOf.Id, out open) && open == 1)) {
						next.Unlock = 1;
						unlockStage = (ushort)next.StageId;
					}
				}
				// Special stages open in order while the card count reaches their MasterCardStage amount.
				var cards = u.Cards.Count (c => c.Value == 1);
				foreach (var special in u.Stages.Values.Where (s => Master.IsSpecial (s.StageId))) {
					if (special.Unlock == 1)
						continue;
					int amount;
					if (!Master.CardStage.TryGetValue (special.StageId, out amount) || cards < amount)
						break;
					special.Unlock = 1;
					unlockSpecial = (uint)special.StageId;
				}
			}
			u.Stages.TryGetValue (stageId, out row);
			var map = new Map {
				{ "UnlockStageId", unlockStage }, { "UnlockSpecialStageId", unlockSpecial }, { "Card", card }, { "NewCard", newCard },
				{ "FrstClear", firstClear }, { "CatCoin", u.CatCoin }, { "GoldTuna", u.Tuna }, { "Score", row == null ? 0ul : row.Score },
				{ "FrstPerfect", firstPerfect } };
			return PostCounts (u, map);
		}

		Map PutBarricadeUnlock (User u, Args a)
		{
			var id = (uint)a.Num ("barricade_id");
			uint status;
			ushort unlockStage = 0;
			if (!u.Barricades.TryGetValue (id, out status) || status == 0) {
				var price = (uint)Master.BarricadePrice;
				if (u.Tuna < price)
					return Status (NoTuna);
				u.SpendTuna (price);
				u.Barricades [id] = 1;
				// As the game does: the barricaded stage opens when it is the next one to unlock.
				var lockOf = Master.Locks.FirstOrDefault (l => l.Id == id);
				var newest = NewestStage (u);
				StageRow row;
				if (lockOf != null && lockOf.StageId == newest + 1 && u.Stages.TryGetValue (lockOf.StageId, out row)) {
					row.Unlock = 1;
					unlockStage = (ushort)row.StageId;
				}
			}
			return new Map { { "UnlockStageId", unlockStage }, { "GoldTuna", u.Tuna }, { "BarricadeList", BarricadeList (u) } };
		}

		/// <summary>The stages of the user (friend_id "") or of the player with that Facebook id, in master stage order.</summary>
		Map GetReportCard (User u, Args a)
		{
			var friendId = a.Str ("friend_id");
			var who = string.IsNullOrEmpty (friendId) ? u : FindByFacebook (friendId);
			var rows = new List<Map> ();
			if (who != null) {
				var order = Master.StageOrder.Count > 0 ? Master.StageOrder : who.Stages.Keys.ToList ();
				foreach (var id in order) {
					StageRow s;
					if (who.Stages.TryGetValue (id, out s))
						rows.Add (new Map { { "StageId", s.StageId }, { "Score", s.Score }, { "Achievement", s.Achievement }, { "Unlock", s.Unlock },
							{ "ExtraMissionClear", s.ExtraMissionClear }, { "PinCount", s.PinCount } });
				}
			}
			return new Map { { "ReportCard", rows } };
		}

		// ---- invites, campaigns, share, KPI

		Map PutEnterInviteCode (User u, Args a)
		{
			var code = a.Str ("invitation_code");
			var inviter = Users.Values.FirstOrDefault (x => x.InviteCode == code);
			if (inviter == null || inviter == u || u.EnterInviteCode != 0)
				return Status (BadInviteCode);
			u.EnterInviteCode = 1;
			u.CatCoin += 100;
			AddPost (inviter, new Post { PostType = 3, Title = "招待ボーナス", Message = "友達が招待コードを入力しました", ItemType = 1, ItemQunantity = 100 });
			return new Map { { "CatCoin", u.CatCoin } };
		}

		Map PutCampaignCode (User u, Args a)
		{
			var campaign = Campaigns.FirstOrDefault (c => c.CampaignId == a.Num ("campaign_id"));
			if (campaign == null)
				return Status (CampaignIdError);
			var now = Now ();
			if (now < campaign.LimitFrom || now > campaign.LimitTo)
				return Status (CampaignIdLimit);
			if (campaign.Code != a.Str ("campaign_code"))
				return Status (CampaignCodeError);
			if (!u.UsedCampaigns.Add (campaign.CampaignId))
				return Status (CampaignCodeUsed);
			AddPost (u, new Post { PostType = 3, Title = campaign.CampaignName, Message = "キャンペーンのプレゼントです", ItemType = campaign.ItemType, ItemQunantity = campaign.ItemQunantity });
			return PostCounts (u, new Map ());
		}

		Map PutShare (User u, Args a)
		{
			var shareId = (ushort)a.Num ("share_id");
			var today = Now ().Date;
			KeyValuePair<DateTime, ushort> shared;
			ushort times = 1;
			if (u.Shares.TryGetValue (shareId, out shared) && shared.Key == today)
				times = (ushort)(shared.Value + 1);
			u.Shares [shareId] = new KeyValuePair<DateTime, ushort> (today, times);
			if (times == 1)
				AddPost (u, new Post { PostType = 1, Title = "シェアボーナス", Message = "シェアしてくれてありがとう", ItemType = 2, ItemQunantity = 3 });
			return PostCounts (u, new Map { { "ShareDataList", ShareList (u) } });
		}

		Map PutKpiDialog (User u, Args a)
		{
			foreach (var item in a.List ("dialog_list")) {
				var row = new Args (item as Dictionary<string, object>);
				u.KpiDialogs.Add (row.Str ("date") + " " + row.Str ("dialog_id") + " " + row.Str ("come_id") + " " + row.Str ("select_id"));
			}
			return new Map ();
		}
	}
}

// The game-server stand-in's in-memory state: one User per player (made by post_entry), plus the shop,
// events, campaigns and maintenance notice the server hands out. Public so tests can look at it.
using System;
using System.Collections.Generic;

namespace ServerStandIn
{
	public class StageRow
	{
		public ulong StageId;
		public ulong Score;
		public ushort Achievement;
		public ushort Unlock;
		public ushort ExtraMissionClear;
		public ushort ClearReward;
		public uint PinCount;
	}

	public class Post
	{
		public uint Id;
		public ushort PostType;     // 1 Present, 2 News, 3 GameUserItem, 4 FacebookUserItem, 5 UseFree
		public uint PostId;
		public string FriendFacebookId = "";
		public string Title = "";
		public string Message = "";
		public ushort MailType;
		public ushort ItemType;     // 1 coin, 2 action point, 3 tuna, 4 cat (ItemId = cat id)
		public uint ItemId;
		public uint ItemQunantity;
		public ushort PostRead;
	}

	public class User
	{
		public uint UserId;
		public string Pid, Uuid, ApiKey;
		public string FacebookId;
		/// <summary>Facebook ids of friends this player gave an action point, to the day of the last gift.</summary>
		public readonly Dictionary<string, DateTime> Gifts = new Dictionary<string, DateTime> ();
		/// <summary>Facebook ids this player invited (put_facebook_invite).</summary>
		public readonly List<string> Invited = new List<string> ();
		public ulong CatCoin;
		/// <summary>Tuna bought (GoldTuna) and tuna given (GoldTunaFree); spending takes the given ones first.</summary>
		public uint GoldTuna, GoldTunaFree;
		/// <summary>Action points at EnergyChangeDate; one more each RecoverySeconds up to EnergyMax.</summary>
		public ulong Energy, EnergyMax;
		public DateTime EnergyChangeDate;
		public readonly SortedDictionary<ulong, StageRow> Stages = new SortedDictionary<ulong, StageRow> ();
		public readonly SortedDictionary<ulong, uint> Cats = new SortedDictionary<ulong, uint> ();
		public readonly SortedDictionary<uint, ushort> Cards = new SortedDictionary<uint, ushort> ();
		public readonly SortedDictionary<ulong, uint> Barricades = new SortedDictionary<ulong, uint> ();
		public readonly List<Post> Posts = new List<Post> ();
		public uint NextPostId = 1;
		/// <summary>Play ids handed out by put_stage_start, to their stage id.</summary>
		public readonly Dictionary<string, ulong> Plays = new Dictionary<string, ulong> ();
		public ushort LoginLap, LoginDays;
		public DateTime LastLoginBonus;
		public string InviteCode, InquiryCode;
		public ushort EnterInviteCode;
		/// <summary>Share id to (day, shares that day).</summary>
		public readonly Dictionary<ushort, KeyValuePair<DateTime, ushort>> Shares = new Dictionary<ushort, KeyValuePair<DateTime, ushort>> ();
		public readonly HashSet<uint> UsedCampaigns = new HashSet<uint> ();
		public readonly List<string> KpiDialogs = new List<string> ();
		public readonly List<string> ProductsBought = new List<string> ();

		public uint Tuna { get { return GoldTuna + GoldTunaFree; } }

		public void SpendTuna (uint price)
		{
			var fromFree = Math.Min (price, GoldTunaFree);
			GoldTunaFree -= fromFree;
			GoldTuna -= price - fromFree;
		}

		public uint NewPostCount { get { return (uint)Posts.FindAll (p => p.PostRead == 0).Count; } }
		public uint PostCount { get { return (uint)Posts.Count; } }
	}

	public class Product
	{
		public string ProductId;
		public uint Qunantity;
		public uint Discount;
	}

	public class GameEvent
	{
		public uint EventId;        // 1 no action point for special stages, 2 cat sale
		public string EventName;
		public DateTime StartDate, EndDate;
	}

	public class Campaign
	{
		public uint CampaignId;
		public string CampaignName;
		public DateTime LimitFrom, LimitTo;
		public ushort ItemType, ItemQunantity;
		public string Code;
	}
}

// The game-server stand-in's copy of the master data: read from the same JSON files the game loads as its
// asset bundles (AssetBundles/<Name>.json beside the program), so stage ids, locks, cards and prices agree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace ServerStandIn
{
	public class StageLock
	{
		public ulong StageId;
		public uint Id;
		public int Stars;
	}

	public class Master
	{
		public static readonly string[] BundleNames = {
			"BowlingArea", "BowlingSpecialArea", "BowlingStages", "BowlingStagesReward", "BowlingStagesTips", "LoadingTips",
			"MasterCard", "MasterCardStage", "MasterCharacter", "MasterPayment", "MasterScore"
		};
		static readonly string[] CatNames = {
			"Undefined", "Kihon", "Mike", "Usi", "Prince", "Umibozu", "Tono", "Zipper", "Meitantei", "Mucho", "Boss",
			"KigyouSenshi", "Red", "MechMitanex", "Maoh", "Mitanex"
		};
		static readonly string[] PaymentNames = { "Unknown", "Free", "Coin", "Tuna" };
		static readonly string[] AreaNames = { "Unknown", "City", "Island", "Factory", "IceCave", "Castle" };

		public const int Free = 1, Coin = 2, Tuna = 3;
		/// <summary>The game's BowlingStrike.count: the strike pins every level holds beside its own pins.</summary>
		public const int StrikePins = 50;

		public readonly string Folder;
		/// <summary>Normal areas and special areas: (first stage id, last stage id) each.</summary>
		public readonly List<ulong[]> Areas = new List<ulong[]> (), SpecialAreas = new List<ulong[]> ();
		public readonly List<StageLock> Locks = new List<StageLock> ();
		/// <summary>Stage ids in the order of BowlingStages, with their extra-mission coin reward.</summary>
		public readonly List<ulong> StageOrder = new List<ulong> ();
		public readonly Dictionary<ulong, int> ExtraMissionReward = new Dictionary<ulong, int> ();
		/// <summary>Stage id to its level's total pins, as the game's LevelDataUtility.GetTotalPin counts them.</summary>
		public readonly Dictionary<ulong, int> TotalPins = new Dictionary<ulong, int> ();
		/// <summary>Card id to its area number (1 = the first normal area).</summary>
		public readonly SortedDictionary<uint, int> Cards = new SortedDictionary<uint, int> ();
		/// <summary>Special stage id to the number of cards that unlocks it.</summary>
		public readonly SortedDictionary<ulong, int> CardStage = new SortedDictionary<ulong, int> ();
		/// <summary>Cat id to (payment kind, price).</summary>
		public readonly Dictionary<ulong, int[]> CatPrices = new Dictionary<ulong, int[]> ();
		public int ActionPointPrice, BarricadePrice, RewardStar, RewardCard, PerfectTuna;

		public Master (string folder)
		{
			Folder = folder;
			Read ("BowlingArea", root => {
				ReadAreas (root, Areas);
			});
			Read ("BowlingSpecialArea", root => ReadAreas (root, SpecialAreas));
			Read ("BowlingStages", root => {
				foreach (var d in Items (root, "details")) {
					var level = (ulong)Int (d, "level", null);
					StageOrder.Add (level);
					ExtraMissionReward [level] = Int (d, "extraMissionReward", null);
					JsonElement data;
					if (d.TryGetProperty ("levelData", out data))
						TotalPins [level] = Int (data, "numberOfPins", null) + Int (data, "numberOfBonus", null) + StrikePins;
				}
			});
			Read ("MasterCard", root => {
				foreach (var d in Items (root, "details"))
					Cards [(uint)Int (d, "id", null)] = Int (d, "area", AreaNames);
			});
			Read ("MasterCardStage", root => {
				foreach (var d in Items (root, "details"))
					CardStage [(ulong)Int (d, "level", null)] = Int (d, "amount", null);
			});
			Read ("MasterPayment", root => {
				foreach (var d in Items (root, "characters"))
					CatPrices [(ulong)Int (d, "id", CatNames)] = new[] { Int (d, "payment", PaymentNames), Int (d, "price", null) };
				JsonElement e;
				if (root.TryGetProperty ("actionPoint", out e) && e.ValueKind == JsonValueKind.Object)
					ActionPointPrice = Int (e, "price", null);
				if (root.TryGetProperty ("barricade", out e) && e.ValueKind == JsonValueKind.Object)
					BarricadePrice = Int (e, "price", null);
			});
			Read ("MasterScore", root => {
				RewardStar = Int (root, "rewardStar", null);
				RewardCard = Int (root, "rewardCard", null);
				PerfectTuna = Int (root, "perfectTuna", null);
			});
		}

		void ReadAreas (JsonElement root, List<ulong[]> areas)
		{
			foreach (var s in Items (root, "stages"))
				areas.Add (new[] { (ulong)Int (s, "startLevel", null), (ulong)Int (s, "endLevel", null) });
			foreach (var l in Items (root, "stageLocks"))
				Locks.Add (new StageLock { StageId = (ulong)Int (l, "stageId", null), Id = (uint)Int (l, "id", null), Stars = Int (l, "stars", null) });
		}

		void Read (string name, Action<JsonElement> read)
		{
			var path = Path.Combine (Folder, name + ".json");
			if (!File.Exists (path))
				return;
			using (var doc = JsonDocument.Parse (File.ReadAllBytes (path)))
				read (doc.RootElement);
		}

		static IEnumerable<JsonElement> Items (JsonElement o, string name)
		{
			JsonElement e;
			if (o.TryGetProperty (name, out e) && e.ValueKind == JsonValueKind.Array)
				foreach (var item in e.EnumerateArray ())
					yield return item;
		}

		/// <summary>A number, or an enum written by its name (looked up in names).</summary>
		static int Int (JsonElement o, string name, string[] names)
		{
			JsonElement e;
			if (!o.TryGetProperty (name, out e))
				return 0;
			if (e.ValueKind == JsonValueKind.Number)
				return e.GetInt32 ();
			if (e.ValueKind == JsonValueKind.String && names != null)
				return Math.Max (0, Array.IndexOf (names, e.GetString ()));
			return 0;
		}

		/// <summary>Every stage id, normal ones first.</summary>
		public IEnumerable<ulong> StageIds ()
		{
			foreach (var area in Areas)
				for (var id = area [0]; id <= area [1]; id++)
					yield return id;
			foreach (var area in SpecialAreas)
				for (var id = area [0]; id <= area [1]; id++)
					yield return id;
		}

		public bool IsSpecial (ulong stageId)
		{
			foreach (var area in SpecialAreas)
				if (stageId >= area [0] && stageId <= area [1])
					return true;
			return false;
		}

		/// <summary>The normal area number (1 = first) a stage is in; 0 for none.</summary>
		public int AreaOf (ulong stageId)
		{
			for (int i = 0; i < Areas.Count; i++)
				if (stageId >= Areas [i] [0] && stageId <= Areas [i] [1])
					return i + 1;
			return 0;
		}

		public StageLock LockOf (ulong stageId)
		{
			return Locks.Find (l => l.StageId == stageId);
		}
	}
}

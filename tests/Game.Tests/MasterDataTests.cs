// Master data: the 11 asset bundles (src/AssetBundles) loaded from the server stand-in as TitleManager loads
// them, and the master-data rules the jobs read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MasterDataTests : IDisposable
{
	static readonly string[] Bundles = {
		"BowlingArea", "BowlingSpecialArea", "BowlingStages", "BowlingStagesReward", "BowlingStagesTips", "LoadingTips",
		"MasterCard", "MasterCardStage", "MasterCharacter", "MasterPayment", "MasterScore"
	};

	readonly ServerFixture server;

	public MasterDataTests()
	{
		Engine.Reset();
		server = new ServerFixture();
	}

	public void Dispose()
	{
		Engine.Reset();
		server.Dispose();
	}

	/// <summary>
	/// TitleManager.GetAssetVersionComplete and SetMasterData: the hard-coded bundle URL, the versions as
	/// get_asset_version gives them, then each bundle requested when the one before it completes, its
	/// mainAsset cast and put into MasterData. Returns the LoadingTips, which TitleManager keeps itself.
	/// </summary>
	internal static LoadingTips LoadAll()
	{
		AssetBundleLoader.SetServerURL("https://assets.example/bowling/asset/android/");
		AssetBundleLoader.SetVersions(Bundles.ToDictionary(name => name, name => 1));
		Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
		string failed = null;
		AssetBundleLoader.OnCompleteEvent onComplete = null;
		onComplete = entry => {
			if (!entry.isValid) { failed = entry.name + ": " + entry.error; return; }
			assets[entry.name] = entry.assetBundle.mainAsset;
			if (assets.Count < Bundles.Length) AssetBundleLoader.Request(Bundles[assets.Count], onComplete);
		};
		AssetBundleLoader.Request(Bundles[0], onComplete);

		Assert.True(Engine.RunUntil(() => failed != null || assets.Count == Bundles.Length), "bundles loaded: " + assets.Count);
		Assert.Null(failed);
		MasterData.area = assets["BowlingArea"] as BowlingArea;
		MasterData.specialarea = assets["BowlingSpecialArea"] as BowlingArea;
		MasterData.stages = assets["BowlingStages"] as BowlingStages;
		MasterData.reward = assets["BowlingStagesReward"] as BowlingStagesReward;
		MasterData.stagetips = assets["BowlingStagesTips"] as BowlingStagesTips;
		MasterData.card = assets["MasterCard"] as MasterCard;
		MasterData.cardstage = assets["MasterCardStage"] as MasterCardStage;
		MasterData.character = assets["MasterCharacter"] as MasterCharacter;
		MasterData.payment = assets["MasterPayment"] as MasterPayment;
		MasterData.score = assets["MasterScore"] as MasterScore;
		return assets["LoadingTips"] as LoadingTips;
	}

	[Fact]
	public void AllBundlesLoadIntoMasterDataWithConsistentIds()
	{
		LoadingTips tips = LoadAll();

		Assert.NotEmpty(tips.details);
		Assert.NotNull(MasterData.score);
		Assert.NotEmpty(MasterData.card.details);
		// Every stage of the areas has its stage row and level layout (StageDetailController, BowlingManager).
		foreach (BowlingArea area in new[] { MasterData.area, MasterData.specialarea })
			foreach (BowlingArea.Stage range in area.stages)
				for (int level = range.startLevel; level <= range.endLevel; level++)
				{
					BowlingStages.Detail stage = MasterData.stages.FindByLevel(level);
					Assert.True(stage != null && stage.levelData != null && stage.levelData.details.Length == stage.levelData.numberOfFieldBlocks, "stage " + level);
					Assert.Equal(3, stage.scoreTable.Length);
				}
		Assert.Equal(MasterData.area.Count + MasterData.specialarea.Count, MasterData.stages.Count);
		// Special stages: the cards that unlock each (HomeMenuManager.UnlockSpecialStage) and its clear reward.
		for (int level = MasterData.specialarea.stages[0].startLevel; level <= MasterData.specialarea.stages[0].endLevel; level++)
		{
			Assert.NotNull(MasterData.cardstage.FindByLevel(level));
			Assert.NotNull(MasterData.reward.FindByLevel(level));
		}
		// Every cat of the selector has its detail and its price (CharacterSelectorItem.Setup).
		Assert.Equal(Define.characterMax, MasterData.character.index.Length);
		foreach (TypeCharacter id in MasterData.character.index)
			Assert.True(MasterData.character.FindById(id).perks.Length == MasterCharacter.numberOfPerks && MasterData.payment.FindById(id) != null, id.ToString());
		Assert.Equal(TypePayment.Free, MasterData.payment.FindById(TypeCharacter.Kihon).payment);
	}

	[Fact]
	public void StageLocksBlockTheirStageOnly()
	{
		LoadAll();

		Assert.Equal(4, MasterData.area.firstBlockStageId);
		Assert.True(MasterData.area.IsLocked(4));
		BowlingArea.StageLock stageLock = MasterData.area.GetLock(7);
		Assert.Equal(2, stageLock.id);
		Assert.Equal(15, stageLock.stars);
		Assert.False(MasterData.area.IsLocked(5));
		Assert.Null(MasterData.area.GetLock(5));
		// The special area has no locks: BowlingManager.CheckNextLevelBlock finds none there.
		Assert.Null(MasterData.specialarea.GetLock(10002));
		Assert.Equal(8, MasterData.area.Count);
	}

	[Fact]
	public void StageLookupGivesMissionAndPinsOrNothing()
	{
		LoadAll();

		// ScoreTable and StageRecord read these through BowlingStages.FindByLevel.
		Assert.Equal("箱を1個以上\n壊すのにゃ！", ExtraMission.GetDescription(1));
		Assert.Equal(3 + 1 + BowlingStrike.count, LevelDataUtility.GetTotalPin(1));
		Assert.Equal(TypeArea.Island, MasterData.stages.FindByLevel(10002).levelData.typeArea);
		// No stage between the last normal and the first special one.
		Assert.Null(MasterData.stages.FindByLevel(9));
		Assert.Equal(0, LevelDataUtility.GetTotalPin(9));
	}

	[Fact]
	public void CharacterLookupGivesPerksOrNothing()
	{
		LoadAll();

		MasterCharacter.Detail pool = MasterData.character.FindById(TypeCharacter.Mitanex);
		Assert.Equal("プールネコ", pool.displayName);
		Assert.Contains(TypePerk.Slowly, pool.perks);
		Assert.Null(MasterData.character.FindById(TypeCharacter.Undefined));
	}
}

// Master data: the 11 asset bundles (src/AssetBundles) loaded from the server stand-in as TitleManager loads
// them, and the master-data rules the jobs read.
using System;
using UnityEngine;
using Xunit;

public class MasterDataTests : IDisposable
{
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

	[Fact]
	public void AllBundlesLoadIntoMasterDataWithConsistentIds()
	{
		LoadingTips tips = HomeScene.LoadMasterData();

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
		HomeScene.LoadMasterData();

		Assert.Equal(4, MasterData.area.firstBlockStageId);
		Assert.True(MasterData.area.IsLocked(4));
		BowlingArea.StageLock stageLock = MasterData.area.GetLock(23);
		Assert.Equal(2, stageLock.id);
		Assert.Equal(15, stageLock.stars);
		Assert.False(MasterData.area.IsLocked(5));
		Assert.Null(MasterData.area.GetLock(5));
		// The special area has no locks: BowlingManager.CheckNextLevelBlock finds none there.
		Assert.Null(MasterData.specialarea.GetLock(10002));
		Assert.Equal(24, MasterData.area.Count);
	}

	[Fact]
	public void StageLookupGivesMissionAndPinsOrNothing()
	{
		HomeScene.LoadMasterData();

		// ScoreTable and StageRecord read these through BowlingStages.FindByLevel.
		Assert.Equal("箱を1個以上\n壊すのにゃ！", ExtraMission.GetDescription(1));
		Assert.Equal(3 + 1 + BowlingStrike.count, LevelDataUtility.GetTotalPin(1));
		Assert.Equal(TypeArea.Island, MasterData.stages.FindByLevel(10002).levelData.typeArea);
		// No stage between the last normal and the first special one.
		Assert.Null(MasterData.stages.FindByLevel(25));
		Assert.Equal(0, LevelDataUtility.GetTotalPin(25));
	}

	[Fact]
	public void CharacterLookupGivesPerksOrNothing()
	{
		HomeScene.LoadMasterData();

		MasterCharacter.Detail pool = MasterData.character.FindById(TypeCharacter.Mitanex);
		Assert.Equal("プールネコ", pool.displayName);
		Assert.Contains(TypePerk.Slowly, pool.perks);
		Assert.Null(MasterData.character.FindById(TypeCharacter.Undefined));
	}
}

// The scoring rules the Bowling jobs rest on: score parts, pin counts, stars, strikes, perfect games, extra
// missions, the Facebook ranking update and the stage's pin total.
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoringTests
{
	[Fact]
	public void ScoreDividesEachPartOnItsOwn()
	{
		BowlingScore raw = new BowlingScore();
		raw.Add(150, BowlingScore.Type.NormalPin);
		raw.Add(150, BowlingScore.Type.BonusPin);
		raw.Add(250, BowlingScore.Type.NormalPin);
		Assert.Equal(550, raw.total);
		BowlingScore shown = raw / 100;
		Assert.Equal(4, shown.Detail(BowlingScore.Type.NormalPin));
		Assert.Equal(1, shown.Detail(BowlingScore.Type.BonusPin));
		Assert.Equal(5, shown.total);
	}

	[Fact]
	public void PinsCountNormalAndBonusButNotTheBigCats()
	{
		BowlingScorer.Pins pins = new BowlingScorer.Pins();
		foreach (PinType type in new[] { PinType.Normal, PinType.Heavy, PinType.King, PinType.Bonus, PinType.Normal })
			pins.Increment(type);
		Assert.Equal(3, pins.total);
		Assert.Equal(1, pins.NumberOf(PinType.King));
	}

	/// <summary>The Bowling scene loaded with a stage, up to the cat selection (BowlingScene in JobsBowlingTests).</summary>
	static BowlingScorer Scorer(int stageId)
	{
		HomeScene.Reset();
		HomeScene.LoadMasterData();
		BowlingScene.Build();
		BowlingScene.Load(stageId);
		Assert.True(Engine.RunUntil(() => BowlingScene.manager.sequence == BowlingSequence.Entry, 5f), HomeScene.Errors());
		return BowlingScorer.Instance;
	}

	[Fact]
	public void StarsStrikeAndPerfect()
	{
		using ServerFixture server = new ServerFixture();
		BowlingScorer scorer = Scorer(1);   // stars at 100, 300, 680; 3 pins, 1 bonus pin
		scorer.AddPoints(9900, BowlingScore.Type.NormalPin);
		Assert.Equal(0, scorer.GetStar());
		scorer.AddPoints(100, BowlingScore.Type.NormalPin);
		Assert.Equal(1, scorer.GetStar());
		scorer.AddPoints(58000, BowlingScore.Type.Strike);
		Assert.Equal(3, scorer.GetStar());
		scorer.AddPoints(-100000, BowlingScore.Type.NormalPin);
		Assert.Equal(680, scorer.displayScore);

		// A strike is every strike pin of one throw; the count starts again with the next throw.
		for (int i = 1; i < BowlingStrike.count; i++) scorer.CountStrike();
		Assert.False(scorer.isStrike);
		scorer.CountStrike();
		Assert.True(scorer.isStrike);
		Assert.Equal(1, scorer.numberOfStrike);
		BowlingScene.Call(scorer, "OnChangeSequence", BowlingSequence.Beginning);
		Assert.False(scorer.isStrike);

		// Perfect: every placed pin (3 + 1 bonus + the strike pins) taken, the big cats not counted.
		Assert.Equal(54, scorer.numberOfPlacedPins);
		Assert.Equal(54, LevelDataUtility.GetTotalPin(1));
		Assert.Equal(0, LevelDataUtility.GetTotalPin(999));
		for (int i = 0; i < 50; i++) scorer.CountPin(PinType.Normal);
		scorer.CountPin(PinType.Heavy);
		scorer.CountPin(PinType.Bonus);
		Assert.False(scorer.isPerfect);
		for (int i = 0; i < 3; i++) scorer.CountPin(PinType.Normal);
		Assert.True(scorer.isPerfect);
	}

	[Fact]
	public void ExtraMissions_CountingAndStarKinds()
	{
		using ServerFixture server = new ServerFixture();
		BowlingScorer scorer = Scorer(1);   // DestroyBox, 1 box, reward 5
		Assert.Equal("0/1", scorer.MissionProgress());
		Assert.False(scorer.MissionComplete());
		scorer.CountBox(TypeBoxMaterial.Snow);
		Assert.False(scorer.MissionComplete());
		scorer.CountBox(TypeBoxMaterial.Wood);
		Assert.True(scorer.MissionComplete());
		Assert.Equal("箱を1個以上\n壊すのにゃ！", ExtraMission.GetDescription(1));
		Assert.Equal(5, ExtraMission.GetReward(1));

		scorer = Scorer(4);   // DontDestroyBox: 2 stars without breaking a box
		Assert.Equal("", scorer.MissionProgress());
		scorer.MissionUpdate(1);
		Assert.False(scorer.MissionComplete());
		scorer.MissionUpdate(2);
		Assert.True(scorer.MissionComplete());
		Assert.Equal("箱を壊さないで\n星を2個集めるのにゃ！", ExtraMission.GetDescription(4));

		scorer = Scorer(4);
		scorer.CountBox(TypeBoxMaterial.Iron);
		scorer.MissionUpdate(3);
		Assert.False(scorer.MissionComplete());
	}

	[Fact]
	public void RankingUpdate_TiesShareARankAndTheLastIsTrimmed()
	{
		HomeScene.Reset();
		RankingData ranking = RankingData.Instance;
		foreach (int score in new[] { 100, 50, 100, 30 })
			ranking.DoUpdate("fb" + ranking.rankingList.Count, score);
		Assert.Equal(new[] { 1, 1, 3, 4 }, ranking.rankingList.Select(d => d.rank));
		// A better score replaces the player's own; a worse one doesn't.
		ranking.DoUpdate("fb3", 10);
		ranking.DoUpdate("fb1", 120);
		Assert.Equal(new[] { "fb1", "fb0", "fb2", "fb3" }, ranking.rankingList.Select(d => d.facebookId));
		Assert.Equal(new[] { 1, 2, 2, 4 }, ranking.rankingList.Select(d => d.rank));

		// Over rankingMax (10) the lowest entry goes.
		for (int i = 4; i < 10; i++) ranking.DoUpdate("fb" + i, 90 - i);
		ranking.DoUpdate("low", 1);
		Assert.Equal(10, ranking.rankingList.Count);
		Assert.DoesNotContain(ranking.rankingList, d => d.facebookId == "low");
		Assert.Contains(ranking.rankingList, d => d.facebookId == "fb3");
	}
}

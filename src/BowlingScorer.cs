/*
 * Collects everything scored during a stage's two throws: raw points by type, pins hit per throw,
 * strike hits, and counters for boxes, snowmen, items and other events. Initialize must run first,
 * because it sets the score table, both Pins objects, the stage's extra mission and the counters.
 * It also subscribes to sequence changes so the strike count resets at each Beginning. AddPoints
 * marks the score dirty, and Update redraws the label and gauge once per frame with an optional
 * pop animation. At the end, PerformResult hands the scaled score, star count and pin tallies to
 * BowlingResult, while the mission methods evaluate the stage's extra mission.
 */
using System;
using UnityEngine;

public class BowlingScorer : SingletonMonoBehaviour<BowlingScorer>
{
	/// <summary>
	/// Per-throw tally of pins hit, with one counter per PinType value.
	/// </summary>
	public class Pins
	{
		private int[] count;

		public int total
		{
			get
			{
				// Sums only the counters at PinType indexes 0 and 3.
				return this.count[0] + this.count[3];
			}
		}

		public int withoutGimmick
		{
			get
			{
				return this.count[0] + this.count[3];
			}
		}

		public Pins()
		{
			// Four slots, so every PinType cast to int must be below 4.
			this.count = new int[4];
		}

		public void Increment(PinType pinType)
		{
			this.count[(int)pinType]++;
		}

		public int NumberOf(PinType pinType)
		{
			return this.count[(int)pinType];
		}
	}

	public UILabel label;

	public ScoreGauge scoreGauge;

	private int[] scoreTable_;

	/// <summary>
	/// One Pins object per throw, indexed by the manager's numberOfPlayTimes, which must be 0 or 1.
	/// </summary>
	private BowlingScorer.Pins[] pins;

	/// <summary>
	/// Label text per throw, filled in by MakeStrikeResult.
	/// </summary>
	private string[] strikeResult_;

	private TweenScale tweenBeat_;

	/// <summary>
	/// Set when points change; Update consumes it so the label and gauge refresh at most once per
	/// frame.
	/// </summary>
	private bool dirty;

	private bool beat;

	private BowlingScore rawScore;

	/// <summary>
	/// Strike hits in the current throw, reset at the Beginning sequence; the throw is a strike
	/// when this reaches BowlingStrike.count.
	/// </summary>
	private int strikeCount;

	/// <summary>
	/// Scale of the pending or running pop animation.
	/// </summary>
	private float scaleBeat_;

	private TypeExtraMission extraMission_;

	/// <summary>
	/// Target count for the counting missions, or the star count the flag missions require.
	/// </summary>
	private int extraMissionMagic_;

	/// <summary>
	/// Result of the flag missions, set by MissionUpdate.
	/// </summary>
	private bool extraMissionFlag_;

	public int displayScore
	{
		get
		{
			// Raw points are kept at 100 times the shown value; for example, 12345 raw shows as
			// 123.
			return this.rawScore.total / 100;
		}
	}

	public int[] scoreTable
	{
		get
		{
			return this.scoreTable_;
		}
	}

	public bool isStrike
	{
		get
		{
			return this.strikeCount == BowlingStrike.count;
		}
	}

	public int numberOfPins
	{
		get
		{
			return this.pins[0].total + this.pins[1].total;
		}
	}

	public int numberOfStrike
	{
		get;
		private set;
	}

	public int numberOfBoxes
	{
		get;
		private set;
	}

	public int numberOfSnowmen
	{
		get;
		private set;
	}

	public int numberOfTerritories
	{
		get;
		private set;
	}

	public int numberOfItems
	{
		get;
		private set;
	}

	public int timesOfCard
	{
		get;
		private set;
	}

	public int cardId
	{
		get;
		private set;
	}

	public int timesOfAcceleration
	{
		get;
		private set;
	}

	public int timesOfJumpOver
	{
		get;
		private set;
	}

	public int foundTimes
	{
		get;
		private set;
	}

	public int timesOfOnTheBus
	{
		get;
		private set;
	}

	public bool isPerfect
	{
		get
		{
			// True when the pins counted by withoutGimmick over both throws exactly equal
			// numberOfPlacedPins.
			return this.pins[0].withoutGimmick + this.pins[1].withoutGimmick == this.numberOfPlacedPins;
		}
	}

	public int numberOfPlacedPins
	{
		get
		{
			// Placed pins are the level's pins plus its bonus pins plus BowlingStrike.count.
			return SingletonMonoBehaviour<BowlingManager>.Instance.levelData.numberOfPins + SingletonMonoBehaviour<BowlingManager>.Instance.levelData.numberOfBonus + BowlingStrike.count;
		}
	}

	private void Start()
	{
		this.tweenBeat_ = this.label.GetComponent<TweenScale>();
	}

	private void Update()
	{
		if (this.dirty)
		{
			this.dirty = false;
			this.label.text = this.displayScore.ToString();
			if (this.beat)
			{
				// A pop starts only when AddPoints requested one; the gauge always receives the
				// raw total.
				this.tweenBeat_.to = Vector3.one * this.scaleBeat_;
				this.tweenBeat_.ResetToBeginning();
				this.tweenBeat_.PlayForward();
				this.beat = false;
			}
			this.scoreGauge.Apply(this.rawScore.total);
		}
	}

	public void Initialize(int[] scoreTable)
	{
		this.scoreTable_ = scoreTable;
		BowlingStages.Detail detail = MasterData.stages.FindByLevel(SingletonMonoBehaviour<BowlingManager>.Instance.stageId);
		this.extraMission_ = detail.extraMission;
		this.extraMissionMagic_ = detail.extraMissionMagic;
		this.pins = new BowlingScorer.Pins[]
		{
			new BowlingScorer.Pins(),
			new BowlingScorer.Pins()
		};
		this.strikeResult_ = new string[]
		{
			string.Empty,
			string.Empty
		};
		this.numberOfBoxes = 0;
		this.numberOfSnowmen = 0;
		this.timesOfJumpOver = 0;
		this.timesOfAcceleration = 0;
		this.timesOfOnTheBus = 0;
		this.numberOfStrike = 0;
		this.numberOfTerritories = 0;
		// -1 means no card was collected; CountCard overwrites it with the throw index.
		this.timesOfCard = -1;
		this.cardId = 0;
		this.foundTimes = 0;
		this.rawScore = new BowlingScore();
		SingletonMonoBehaviour<BowlingManager>.Instance.onChangeSequence += new BowlingManager.OnChangeSequenceHandler(this.OnChangeSequence);
		this.scoreGauge.Initialize(scoreTable);
		this.dirty = true;
		this.beat = false;
	}

	public void AddPoints(int points, BowlingScore.Type scoreType)
	{
		if (points <= 0)
		{
			return;
		}
		float scale = 0f;
		// Larger gains pop larger: 250000 points give 2.5, and 500 points give 1.5.
		if (points >= 1000000)
		{
			scale = 3.5f;
		}
		else if (points >= 100000)
		{
			scale = 2.5f;
		}
		else
		{
			scale = 1.5f;
		}
		// A smaller pop does not replace a larger one still playing unless that tween is nearly
		// done. For example, a 1.5 gain during a running 3.5 pop keeps 3.5, though the points are
		// still added.
		if (scale >= this.scaleBeat_ || this.tweenBeat_.tweenFactor >= 0.99f)
		{
			this.scaleBeat_ = scale;
			this.beat = true;
		}
		this.rawScore.Add(points, scoreType);
		this.dirty = true;
	}

	public void CountPin(PinType pinType)
	{
		// Counts into the current throw's Pins.
		this.pins[SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes].Increment(pinType);
	}

	public void CountBox(TypeBoxMaterial box)
	{
		// Cardboard, wood and iron count as boxes and snow as snowmen; other materials are not
		// counted.
		switch (box)
		{
		case TypeBoxMaterial.Cardboard:
		case TypeBoxMaterial.Wood:
		case TypeBoxMaterial.Iron:
			this.numberOfBoxes++;
			break;
		case TypeBoxMaterial.Snow:
			this.numberOfSnowmen++;
			break;
		}
	}

	public void CountAccelerator()
	{
		this.timesOfAcceleration++;
	}

	public void CountStrike()
	{
		this.strikeCount++;
		// An equality test, not a threshold, so numberOfStrike rises once per throw even if more
		// hits follow.
		if (this.strikeCount == BowlingStrike.count)
		{
			this.numberOfStrike++;
		}
	}

	public void CountOnTheBus()
	{
		this.timesOfOnTheBus++;
	}

	public void CountJumpOver()
	{
		this.timesOfJumpOver++;
	}

	public void CountItem()
	{
		this.numberOfItems++;
	}

	public void CountTerritory()
	{
		this.numberOfTerritories++;
	}

	public void FoundByNinja()
	{
		this.foundTimes++;
	}

	public void CountCard()
	{
		// Remembers which throw got the card and the manager's current card id.
		this.timesOfCard = SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes;
		this.cardId = SingletonMonoBehaviour<BowlingManager>.Instance.cardId;
	}

	public bool IsCardGet
	{
		get
		{
			// A card counts only if it was collected in throw 0 or 1 and has a positive id.
			return (this.timesOfCard == 0 || this.timesOfCard == 1) && this.cardId > 0;
		}
	}

	private void OnChangeSequence(BowlingSequence sequence)
	{
		if (sequence == BowlingSequence.Beginning)
		{
			this.strikeCount = 0;
		}
	}

	/// <summary>
	/// Counts the leading thresholds the displayed score reaches, stopping at the first it misses.
	/// For example, a table of 100, 200, 300 with score 250 gives 2, and a score below the first
	/// threshold gives 0.
	/// </summary>
	public int GetStar()
	{
		int i;
		for (i = 0; i < this.scoreTable_.Length; i++)
		{
			if (this.displayScore < this.scoreTable_[i])
			{
				break;
			}
		}
		return i;
	}

	public void PerformResult(bool simple)
	{
		// rawScore / 100 builds a new BowlingScore, so the result screen gets the scaled score
		// while rawScore itself is unchanged.
		SingletonMonoBehaviour<BowlingResult>.Instance.Perform(SingletonMonoBehaviour<BowlingManager>.Instance.stageId, this.rawScore / 100, this.GetStar(), this.pins, this.strikeResult_, this.cardId, SingletonMonoBehaviour<BowlingManager>.Instance.levelData.numberOfBonus, this.isPerfect, simple);
	}

	public void MakeStrikeResult()
	{
		// The manager's continuous strike count picks one of three strike labels: 2 or more,
		// exactly 1, or 0. A non-strike throw gets a fourth label.
		if (this.isStrike)
		{
			if (SingletonMonoBehaviour<BowlingManager>.Instance.continuousStrikeNumberOfTimes >= 2)
			{
				this.strikeResult_[SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes] = "たーきー！";
			}
			else if (SingletonMonoBehaviour<BowlingManager>.Instance.continuousStrikeNumberOfTimes == 1)
			{
				this.strikeResult_[SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes] = "だぶる！";
			}
			else
			{
				this.strikeResult_[SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes] = "すとらいく！";
			}
		}
		else
		{
			this.strikeResult_[SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes] = "がんばったにゃ！";
		}
	}

	public bool MissionComplete()
	{
		// Counting missions compare their counter with the target, flag missions return whatever
		// MissionUpdate set, and any other mission is never complete.
		switch (this.extraMission_)
		{
		case TypeExtraMission.DestroyBox:
			return this.numberOfBoxes >= this.extraMissionMagic_;
		case TypeExtraMission.DontDestroyBox:
			return this.extraMissionFlag_;
		case TypeExtraMission.DontDestroySnowman:
			return this.extraMissionFlag_;
		case TypeExtraMission.Accelerate:
			return this.timesOfAcceleration >= this.extraMissionMagic_;
		case TypeExtraMission.JumpOverHeavy:
			return this.timesOfJumpOver >= this.extraMissionMagic_;
		case TypeExtraMission.CatchTheBus:
			return this.timesOfOnTheBus >= this.extraMissionMagic_;
		case TypeExtraMission.Penetration:
			return this.numberOfTerritories >= this.extraMissionMagic_;
		case TypeExtraMission.Infiltration:
			return this.extraMissionFlag_;
		case TypeExtraMission.NoItems:
			return this.extraMissionFlag_;
		default:
			return false;
		}
	}

	public string MissionProgress()
	{
		// Progress shows as count/target; for example, 3 boxes of 5 gives 3/5. Missions without a
		// counter return an empty string.
		switch (this.extraMission_)
		{
		case TypeExtraMission.DestroyBox:
			return this.numberOfBoxes + "/" + this.extraMissionMagic_;
		case TypeExtraMission.Accelerate:
			return this.timesOfAcceleration + "/" + this.extraMissionMagic_;
		case TypeExtraMission.JumpOverHeavy:
			return this.timesOfJumpOver + "/" + this.extraMissionMagic_;
		case TypeExtraMission.CatchTheBus:
			return this.timesOfOnTheBus + "/" + this.extraMissionMagic_;
		case TypeExtraMission.Penetration:
			return this.numberOfTerritories + "/" + this.extraMissionMagic_;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// For the flag missions, the flag is set when the star count reaches the target and the
	/// forbidden event count is zero; for example, target 1, 2 stars and zero boxes set the flag.
	/// </summary>
	public void MissionUpdate(int starCount)
	{
		switch (this.extraMission_)
		{
		case TypeExtraMission.DontDestroyBox:
			if (starCount >= this.extraMissionMagic_ && this.numberOfBoxes == 0)
			{
				this.extraMissionFlag_ = true;
			}
			break;
		case TypeExtraMission.DontDestroySnowman:
			if (starCount >= this.extraMissionMagic_ && this.numberOfSnowmen == 0)
			{
				this.extraMissionFlag_ = true;
			}
			break;
		case TypeExtraMission.Infiltration:
			if (starCount >= this.extraMissionMagic_ && this.foundTimes == 0)
			{
				this.extraMissionFlag_ = true;
			}
			break;
		case TypeExtraMission.NoItems:
			if (starCount >= this.extraMissionMagic_ && this.numberOfItems == 0)
			{
				this.extraMissionFlag_ = true;
			}
			break;
		}
	}
}

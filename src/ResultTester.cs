/*
 * Test harness for the result screen. Awake sets the stage and score master data. After 0.1 s,
 * Start builds two pin counters and a score from inspector values and passes them to
 * BowlingResult.Perform.
 */
using UnityEngine;
using System;
using System.Collections;

public class ResultTester : MonoBehaviour
{
	public int stage;

	public int score;

	public int stars;

	public int[] pins;

	public string[] strike;

	public int numberOfCoins;

	public int bonusTotal;

	public int bonusCount;

	public bool rareFlag;

	public bool perfect;

	public bool simple;

	public BowlingStages stages;

	public MasterScore masterScore;

	void Awake()
	{
		MasterData.stages = stages;
		MasterData.score = masterScore;
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds ( 0.1f );
		var scorePins = new BowlingScorer.Pins[] { new BowlingScorer.Pins(), new BowlingScorer.Pins() };
		// pins needs at least two entries: pins[0] fills the first counter and pins[1] the second.
		// Bonus pins go only into the first counter.
		for ( int i = 0 ; i < this.pins[0] ; i++ ) scorePins[0].Increment ( PinType.Normal );
		for ( int i = 0 ; i < this.pins[1] ; i++ ) scorePins[1].Increment ( PinType.Normal );
		for ( int i = 0 ; i < this.bonusCount ; i++ ) scorePins[0].Increment ( PinType.Bonus   );

		var bowlingScore = new BowlingScore();
		bowlingScore.Add ( this.score , BowlingScore.Type.NormalPin );

		SingletonMonoBehaviour<BowlingResult>.Instance.Perform ( this.stage , bowlingScore , this.stars , scorePins , this.strike , this.numberOfCoins , this.bonusTotal , this.perfect , this.simple );
	}

}

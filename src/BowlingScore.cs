/*
 * Holds a score split into buckets indexed by Type, with total as their sum; Add accumulates
 * points into one bucket.
 */
using System;

public class BowlingScore
{
	public enum Type
	{
		NormalPin,
		BonusPin,
		Strike
	}

	private int[] detail = new int[4];

	public int total
	{
		get
		{
			return this.detail[0] + this.detail[1] + this.detail[2] + this.detail[3];
		}
	}

	public int Detail(BowlingScore.Type type)
	{
		return this.detail[(int)type];
	}

	public void Add(int score, BowlingScore.Type type)
	{
		this.detail[(int)type] += score;
	}

	/// <summary>
	/// Divides each bucket separately with integer division, so buckets of 150 and 150 divided by
	/// 100 total 2, not 3.
	/// </summary>
	public static BowlingScore operator /(BowlingScore score, int denominator)
	{
		BowlingScore bowlingScore = new BowlingScore();
		for (int i = 0; i < score.detail.Length; i++)
		{
			bowlingScore.detail[i] = score.detail[i] / denominator;
		}
		return bowlingScore;
	}
}

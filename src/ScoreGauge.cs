/*
 * Drives a three-star score gauge. Initialize sets the thresholds and star positions, Apply lights
 * stars in order as the score passes each threshold and fills the slider, and GetGoalScore gives
 * the next target. Apply needs Initialize(int[]) to have run first.
 */
using UnityEngine;

public class ScoreGauge : MonoBehaviour {
	public UISprite[] stars;
	public UISlider slider;
	public StarEffect[] effects;
	
	private int[] rawScoreTable;
	private int starCount;
	
	//---------------------------------------------------------------------------
	public void Initialize(int[] scores) {
		// セーブデータとスコアが１／１００、のキリのいいデザインにしています
		rawScoreTable = new int[] {scores[0] * 100, scores[1] * 100, scores[2] * 100};
		
		// Places each threshold on x from -95 to 95 as a share of the top score: for scores {10,
		// 20, 40}, star 0 sits at -95 + 190 * 1000 / 4000 = -47.5.
		stars[0].transform.localPosition = new Vector3(-95f - -190f * rawScoreTable[0] / rawScoreTable[2], 0, 0);
		stars[1].transform.localPosition = new Vector3(-95f - -190f * rawScoreTable[1] / rawScoreTable[2], 0, 0);
		
		stars[0].spriteName = "norma_star01";
		stars[1].spriteName = "norma_star01";
		stars[2].spriteName = "norma_star01";
		
		starCount = 0;
	}
	
	public void Initialize(ScoreGauge other) {
		// Copies only the visible state; the thresholds and star count stay as they were.
		stars[0].transform.localPosition = other.stars[0].transform.localPosition;
		stars[1].transform.localPosition = other.stars[1].transform.localPosition;
		
		stars[0].spriteName = other.stars[0].spriteName;
		stars[1].spriteName = other.stars[1].spriteName;
		stars[2].spriteName = other.stars[2].spriteName;
		
		slider.value = other.slider.value;
	}
	
	public void Apply(int score) {
		// Loops so that one call can award several stars, each with its effect, sound and mission
		// update.
		while (starCount < 3) {
			if (score >= rawScoreTable[starCount]) {
				effects[starCount].Perform(stars[starCount]);
				++starCount;
				
				TinyAudio.PlaySE(BowlingAudio.Instance.clip.star);
				
				BowlingScorer.Instance.MissionUpdate(starCount);
			} else {
				break;
			}
		}
		
		float v = (float)score / rawScoreTable[2];
		// Clamped so that scores past the top threshold show a full bar.
		slider.value = (v > 1) ? 1 : v;
	}
	
	public int GetGoalScore() {
		// Returns the next threshold in save-data units, or the top one once two or more stars are
		// lit.
		if (starCount < 2) {
			return rawScoreTable[starCount] / 100;
		} else {
			return rawScoreTable[2] / 100;
		}
	}
}

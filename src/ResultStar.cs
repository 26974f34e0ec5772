/*
 * Reveals result stars one by one, each with a sound and its tween, half a second apart.
 * onStarAppear runs once after the last star appears, with no wait after it.
 */
using UnityEngine;
using System.Collections;

public class ResultStar : MonoBehaviour
{
	public UISprite[] stars;
	public AudioClip clip;
	public OnPerform onFinish;
	public OnPerform onStarAppear;

	public delegate void OnPerform();

	private void Awake()
	{
		foreach (UISprite star in stars)
		{
			star.gameObject.SetActive(false);
		}
	}

	public void Perform(int numberOfStars)
	{
		StartCoroutine("DoPerform", numberOfStars);
	}

	private IEnumerator DoPerform(int numberOfStars)
	{
		int index = 0;
		// numberOfStars must not exceed the length of stars; 0 shows no star and calls
		// onStarAppear at once.
		while (index < numberOfStars)
		{
			TinyAudio.PlaySE(clip);
			stars[index].gameObject.SetActive(true);
			stars[index++].GetComponent<UITweener>().PlayForward();

			if (index < numberOfStars)
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
		if (onStarAppear != null)
		{
			onStarAppear();
		}
	}
}

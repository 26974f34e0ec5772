/*
 * Fades the screen with an alpha tween: Perform(true) shows the overlay and plays it in reverse,
 * Perform(false) plays it forward, and OnFinish hides the overlay after a forward play.
 */
using AnimationOrTween;
using UnityEngine;

public class BowlingScreenFade : SingletonMonoBehaviour<BowlingScreenFade>
{
	public TweenAlpha tween;

	public static void Perform(bool reverse)
	{
		if (reverse)
		{
			SingletonMonoBehaviour<BowlingScreenFade>.Instance.tween.gameObject.SetActive(true);
			SingletonMonoBehaviour<BowlingScreenFade>.Instance.tween.PlayReverse();
		}
		else
		{
			SingletonMonoBehaviour<BowlingScreenFade>.Instance.tween.PlayForward();
		}
	}

	public void OnFinish()
	{
		if (this.tween.direction == Direction.Forward)
		{
			this.tween.gameObject.SetActive(false);
		}
	}
}

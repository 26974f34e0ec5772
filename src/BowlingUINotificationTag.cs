/*
 * Shows a notification in two stages: Perform sets the sprite and score label, restarts the tween
 * on the sprite's parent and rewinds the sprite's own tweens, then NextTween waits one second and
 * plays those sprite tweens forward. Starting a new Perform cancels a pending wait from the
 * previous one.
 */
using System.Collections;
using UnityEngine;

public class BowlingUINotificationTag : MonoBehaviour
{
	public UISprite sprite;

	public UILabel label;

	private UITweener primaryTween;

	private UITweener[] secondaryTweens;

	private void Awake()
	{
		this.secondaryTweens = this.sprite.GetComponents<UITweener>();
		this.primaryTween = this.sprite.transform.parent.GetComponent<UITweener>();
	}

	public void Perform(string spriteName, int score)
	{
		// Stopping by name works because NextTween starts DoPerform by name.
		base.StopCoroutine("DoPerform");
		this.sprite.spriteName = spriteName;
		// Only positive scores are shown, for example 5 becomes "+5"; 0 and negatives leave the
		// label blank.
		if (score > 0)
		{
			this.label.text = "+" + score.ToString();
		}
		else
		{
			this.label.text = string.Empty;
		}
		this.primaryTween.ResetToBeginning();
		this.primaryTween.PlayForward();
		UITweener[] array = this.secondaryTweens;
		for (int i = 0; i < array.Length; i++)
		{
			UITweener uITweener = array[i];
			uITweener.ResetToBeginning();
		}
	}

	public void NextTween()
	{
		base.StartCoroutine("DoPerform");
	}

	private IEnumerator DoPerform()
	{
		yield return new WaitForSeconds(1f);
		UITweener[] array = this.secondaryTweens;
		for (int i = 0; i < array.Length; i++)
		{
			UITweener tween = array[i];
			tween.PlayForward();
		}
		yield break;
	}
}

/*
 * Arrow indicator whose tweens on the arrow sprite run while its side is held and snap back to
 * their start when released; Show and Hide toggle the whole object.
 */
using UnityEngine;

public class BowlingUIArrow : MonoBehaviour
{
	public UIEventListener listener;

	public UISprite arrow;

	public UISprite words;

	public UITweener[] tweens;

	private void Start()
	{
		// The inspector array is replaced by the tweens found on the arrow sprite, and they start
		// disabled so nothing animates before the first press.
		this.tweens = this.arrow.GetComponents<UITweener>();
		UITweener[] array = this.tweens;
		for (int i = 0; i < array.Length; i++)
		{
			UITweener uITweener = array[i];
			uITweener.enabled = false;
		}
	}

	public void Perform(bool flag)
	{
		if (flag)
		{
			UITweener[] array = this.tweens;
			for (int i = 0; i < array.Length; i++)
			{
				UITweener uITweener = array[i];
				uITweener.enabled = true;
			}
		}
		else
		{
			UITweener[] array2 = this.tweens;
			for (int j = 0; j < array2.Length; j++)
			{
				UITweener uITweener2 = array2[j];
				// Rewinding before disabling leaves the arrow on its first frame instead of frozen
				// mid-animation.
				uITweener2.ResetToBeginning();
				uITweener2.enabled = false;
			}
		}
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}

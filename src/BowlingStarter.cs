/*
 * Shows and hides the start prompt, resetting its signal on each show; isJust forwards the
 * signal's result.
 */
using UnityEngine;

public class BowlingStarter : MonoBehaviour
{
	public UIEventListener listener;

	public StartSignal signal;

	public bool isJust
	{
		get
		{
			return this.signal.isJust;
		}
	}

	public void Show()
	{
		this.signal.Reset();
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}

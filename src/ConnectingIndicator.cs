/*
 * Shows and hides a singleton "connecting" overlay, with an optional progress bar that is driven
 * between Play and Stop. Play records whether progress is tracked and lays out the overlay.
 * AddProgress and SetProgress change the bar only while that flag is set. Stop fills the bar,
 * hides the overlay and resets the bar to 0.
 */
using UnityEngine;

public class ConnectingIndicator : SingletonMonoBehaviour<ConnectingIndicator>
{
	public enum Type
	{
		Normal,
		Small,
	}

	[SerializeField]
	private GameObject rootObject;
	[SerializeField]
	private GameObject maskCollider;
	[SerializeField]
	private GameObject background;
	[SerializeField]
	private GameObject progress;
	[SerializeField]
	private UIProgressBar progressBar;

	/// <summary>
	/// Set by Play and read by every other method, so progress calls made before any Play do
	/// nothing.
	/// </summary>
	private bool isProgress_;

	/// <summary>
	/// スタート時のみ、直接呼ぶ
	/// </summary>
	public void Play(Type type = Type.Normal, bool isProgress = false)
	{
		this.isProgress_ = isProgress;

		if (this.isProgress_)
		{
			this.progressBar.value = 0f;
		}
		
		this.rootObject.SetActive(true);
		// Normal shows the input-blocking mask and background at full scale, while Small hides
		// both and shrinks the root to half size at a fixed offset.
		switch(type)
		{
		case Type.Normal:
			this.maskCollider.SetActive(true);
			this.background.SetActive(true);
			if (this.isProgress_)
			{
				this.progress.SetActive(true);
			}
			this.rootObject.transform.localScale = Vector3.one;
			this.rootObject.transform.localPosition = Vector3.zero;
			break;
		case Type.Small:
			this.maskCollider.SetActive(false);
			this.background.SetActive(false);
			this.progress.SetActive(false);
			this.rootObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			this.rootObject.transform.localPosition = new Vector3(220, -426, 1);
			break;
		default:
			break;
		}
	}
	
	public void AddProgress(float value)
	{
		if (this.isProgress_ == false)
			return;

		this.progressBar.value += value;
	}
	
	public void SetProgress(float value)
	{
		if (this.isProgress_ == false)
			return;

		this.progressBar.value = value;
	}

	public void Stop()
	{
		if (this.isProgress_)
		{
			this.progressBar.value = 1.0f;
		}

		this.rootObject.SetActive(false);
		this.maskCollider.SetActive(false);
		this.background.SetActive(false);
		
		if (this.isProgress_)
		{
			this.progressBar.value = 0f;
		}
	}
}

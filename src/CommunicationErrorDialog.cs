/*
 * Modal error dialog run as a small state machine: Show pushes it onto the manager's focus stack
 * and plays the opening tweens, after which OnFinishedTween enables the button. A click, or Escape
 * while the dialog has focus, clears process. Callers poll Perform until it returns false and then
 * call Hide, whose reverse tweens end in OnFinishedTween popping focus and deactivating the
 * contents.
 */
using System;
using UnityEngine;

public class CommunicationErrorDialog : SingletonMonoBehaviour<CommunicationErrorDialog>
{
	[Serializable]
	public class Clip
	{
		public AudioClip open;

		public AudioClip close;
	}

	public GameObject contents;

	public UIEventListener listener;

	public UILabel description;

	public UILabel caption;

	public CommunicationErrorDialog.Clip clip;

	/// <summary>
	/// Tells OnFinishedTween whether the finished tweens were opening or closing the dialog.
	/// </summary>
	private bool reverse;

	private bool enableButton;

	/// <summary>
	/// True from Show until the button is accepted; Perform reports it.
	/// </summary>
	private bool process;

	private UITweener[] tweens;

	public bool isActive
	{
		get
		{
			return this.contents.activeSelf;
		}
	}

	private void Start()
	{
		this.listener.onClick = new UIEventListener.VoidDelegate(this.OnClickButton);
		this.tweens = this.contents.GetComponents<UITweener>();
		this.contents.SetActive(false);
		this.process = false;
		this.enableButton = false;
	}

	private void Update()
	{
		if (SingletonMonoBehaviour<BowlingManager>.Instance.focus.current == base.gameObject)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// The handler ignores its sender, so null is passed.
				this.OnClickButton(null);
			}
		}
	}

	public void Show(string message, bool withoutCaption = false)
	{
		// While open, a second message is dropped rather than replacing the first.
		if (this.isActive)
		{
			return;
		}
		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Push(base.gameObject);
		this.process = true;
		this.reverse = false;
		this.description.text = message;
		TinyAudio.PlaySE(this.clip.open);
		this.caption.gameObject.SetActive(!withoutCaption);
		this.contents.SetActive(true);
		UITweener[] array = this.tweens;
		for (int i = 0; i < array.Length; i++)
		{
			UITweener uITweener = array[i];
			uITweener.PlayForward();
		}
	}

	public bool Perform()
	{
		return this.process;
	}

	private void OnClickButton(GameObject sender)
	{
		if (!this.enableButton)
		{
			return;
		}
		this.enableButton = false;
		this.process = false;
	}

	public void Hide()
	{
		// Hide does nothing when already hidden or before the button has been accepted.
		if (!this.isActive || this.process)
		{
			return;
		}
		this.enableButton = false;
		this.reverse = true;
		TinyAudio.PlaySE(this.clip.close);
		UITweener[] array = this.tweens;
		for (int i = 0; i < array.Length; i++)
		{
			UITweener uITweener = array[i];
			uITweener.PlayReverse();
		}
	}

	/// <summary>
	/// Reverse playback ends by releasing focus and hiding the contents; forward playback ends by
	/// allowing clicks, so presses during the opening animation are ignored.
	/// </summary>
	public void OnFinishedTween()
	{
		if (this.reverse)
		{
			SingletonMonoBehaviour<BowlingManager>.Instance.focus.Pop();
			this.contents.SetActive(false);
		}
		else
		{
			this.enableButton = true;
		}
	}
}

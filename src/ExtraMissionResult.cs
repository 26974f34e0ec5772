/*
 * Result dialog for an extra mission or a perfect run, using the same focus and polling flow as
 * the error dialog. Show pushes focus, fills the terms and reward text, picks the coin or tuna
 * icon and the subtitle sprite, and plays the opening tweens; OnFinished enables the button once
 * they end. A click or Escape plays the ok sound and clears process, so a caller polling Perform
 * can then call Hide, whose reverse tweens end in OnFinished popping focus and deactivating the
 * contents.
 */
using System;
using UnityEngine;

public class ExtraMissionResult : SingletonMonoBehaviour<ExtraMissionResult>
{
	public enum Type
	{
		Extra,
		Perfect
	}

	[Serializable]
	public class Clip
	{
		public AudioClip ok;

		public AudioClip open;

		public AudioClip close;
	}

	public GameObject contents;

	public UILabel terms;

	public UILabel reward;

	public UIEventListener listener;

	public UISprite subtitle;

	public UISprite coin;

	public UISprite tuna;

	public ExtraMissionResult.Clip clip;

	private bool process;

	private bool reverse;

	private bool enableButton;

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
		this.contents.SetActive(false);
	}

	private void Update()
	{
		if (SingletonMonoBehaviour<BowlingManager>.Instance.focus.current == base.gameObject)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnClickButton(null);
			}
		}
	}

	/// <summary>
	/// stageId is read only for Extra; Perfect takes its reward amount from master data.
	/// </summary>
	public void Show(ExtraMissionResult.Type type, int stageId = 0)
	{
		if (this.isActive)
		{
			return;
		}
		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Push(base.gameObject);
		this.process = true;
		this.contents.SetActive(true);
		switch (type)
		{
		case ExtraMissionResult.Type.Extra:
			this.terms.text = ExtraMission.GetDescription(stageId);
			// The reward text is the prefix followed by the number, so a reward of 100 becomes
			// "：100".
			this.reward.text = "：" + ExtraMission.GetReward(stageId).ToString();
			this.coin.gameObject.SetActive(true);
			this.tuna.gameObject.SetActive(false);
			this.subtitle.spriteName = "result_telop02";
			break;
		case ExtraMissionResult.Type.Perfect:
			this.terms.text = "すごいのにゃ！\nねこを集めた報酬として";
			this.reward.text = "：" + MasterData.score.perfectTuna.ToString();
			this.coin.gameObject.SetActive(false);
			this.tuna.gameObject.SetActive(true);
			this.subtitle.spriteName = "result_telop03";
			break;
		}
		TinyAudio.PlaySE(this.clip.open);
		this.enableButton = false;
		this.reverse = false;
		// Tweens are fetched from contents on every call rather than cached.
		UITweener[] components = this.contents.GetComponents<UITweener>();
		UITweener[] array = components;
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

	/// <summary>
	/// Runs regardless of isActive or process; setting reverse makes the next OnFinished close the
	/// dialog.
	/// </summary>
	public void Hide()
	{
		TinyAudio.PlaySE(this.clip.close);
		this.reverse = true;
		UITweener[] components = this.contents.GetComponents<UITweener>();
		UITweener[] array = components;
		for (int i = 0; i < array.Length; i++)
		{
			UITweener uITweener = array[i];
			uITweener.PlayReverse();
		}
	}

	/// <summary>
	/// enableButton stays false until the opening tweens finish and is cleared again on acceptance,
	/// so a double tap counts only once.
	/// </summary>
	private void OnClickButton(GameObject sender)
	{
		if (!this.enableButton)
		{
			return;
		}
		this.enableButton = false;
		TinyAudio.PlaySE(this.clip.ok);
		this.process = false;
	}

	/// <summary>
	/// Reverse playback ends by releasing focus and hiding the contents; forward playback ends by
	/// allowing the button.
	/// </summary>
	public void OnFinished()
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

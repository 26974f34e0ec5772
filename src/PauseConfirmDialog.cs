/*
 * A yes/no confirmation inside the pause menu, animated by the UITweeners on its contents. Show
 * pushes this object onto the manager's focus stack and plays the tweens forward. Hide plays them
 * in reverse, and OnFinishedTween then hides the contents and pops focus, or, after opening,
 * enables the buttons. A press disables both buttons and reports through onClick, so each opening
 * yields one answer unless Restart enables them again.
 */
using UnityEngine;

public class PauseConfirmDialog : MonoBehaviour
{
	public enum Result
	{
		None,
		Decide,
		Cancel,
	}

	public delegate void OnClick(Result result);

	public GameObject contents;
	public UIEventListener listenerYes;
	public UIEventListener listenerNo;
	public OnClick onClick;

	private bool reverse;
	private bool enableButton;
	private UITweener[] tweens;

	public bool isActive
	{
		get { return contents.activeSelf; }
	}

	private void Update()
	{
		// Escape counts as No only while this dialog is on top of the focus stack.
		if (SingletonMonoBehaviour<BowlingManager>.Instance.focus.current == gameObject
			&& Input.GetKeyDown(KeyCode.Escape))
		{
			OnCancel(null);
		}
	}

	public void Initialize()
	{
		listenerYes.onClick = OnDecide;
		listenerNo.onClick = OnCancel;

		// Initialize must run before Show or Hide, both of which play these tweens.
		tweens = contents.GetComponents<UITweener>();

		contents.SetActive(false);
	}

	public void Show()
	{
		// A second Show while open does nothing, so focus is not pushed twice.
		if (isActive)
		{
			return;
		}

		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Push(gameObject);
		reverse = false;

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.openDialog);

		contents.SetActive(true);
		foreach (UITweener tween in tweens)
		{
			tween.PlayForward();
		}
	}

	public void Hide()
	{
		if (!isActive)
		{
			return;
		}

		reverse = true;
		// The buttons stay off for the whole close.
		enableButton = false;

		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.closeDialog);

		foreach (UITweener tween in tweens)
		{
			tween.PlayReverse();
		}
	}

	public void Restart()
	{
		enableButton = true;
	}

	private void OnDecide(GameObject sender)
	{
		if (!enableButton)
		{
			return;
		}

		enableButton = false;
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.decide);
		if (onClick != null)
		{
			onClick(Result.Decide);
		}
	}

	private void OnCancel(GameObject sender)
	{
		if (!enableButton)
		{
			return;
		}

		enableButton = false;
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.cancel);
		if (onClick != null)
		{
			onClick(Result.Cancel);
		}
	}

	public void OnFinishedTween()
	{
		if (reverse)
		{
			contents.SetActive(false);
			SingletonMonoBehaviour<BowlingManager>.Instance.focus.Pop();
		}
		else
		{
			enableButton = true;
		}
	}
}

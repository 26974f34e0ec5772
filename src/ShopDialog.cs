/*
 * A modal message popup. Show sets the caption and text and plays the open tweens. The button or
 * Escape works only after OnFinishedTween reports that the open has finished; then Hide plays the
 * tweens in reverse, and the next OnFinishedTween deactivates the contents. isActive stays true
 * until then, so callers can poll it to wait for dismissal.
 */
using UnityEngine;

public class ShopDialog : MonoBehaviour 
{
	[System.Serializable]
	public class Clip
	{
		public AudioClip open;
		public AudioClip close;
		public AudioClip decide;
	}

	public GameObject contents;
	public UILabel caption;
	public UILabel description;
	public UIEventListener listener;
	public Clip clip;

	bool reverse = false;
	bool enableButton;
	bool process;
	UITweener[] tweens;

	public bool isActive {
		get {
			return contents.activeSelf;
		}
	}

	void Start () 
	{
		listener.onClick = OnClickButton;
		tweens = contents.GetComponents<UITweener>();
		contents.SetActive(false);
		process = false;
		enableButton = false; 
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnClickButton(null);
		}
	}

	public void Show(string title, string message)
	{
		if (isActive) {
			return;
		}

		process = true;
		reverse = false;
		caption.text = title;
		description.text = message;
		TinyAudio.PlaySE(clip.open);
		contents.SetActive(true);
		foreach (var tween in tweens) {
			tween.PlayForward();
		}
	}

	public void Hide()
	{
		// process blocks Hide until the button clears it, so nothing outside can close the dialog
		// while it is shown.
		if (!isActive || process) {
			return;
		}
		
		enableButton = false;
		reverse = true;
		TinyAudio.PlaySE(clip.close);
		foreach (var tween in tweens) {
			tween.PlayReverse();
		}
	}

	void OnClickButton(GameObject sender)
	{
		if (!enableButton) {
			return;
		}
		
		enableButton = false; 
		process = false;
		Hide();
	}

	public void OnFinishedTween()
	{
		if (reverse) {
			contents.SetActive(false);
		} else {
			enableButton = true;
		}
	}
}

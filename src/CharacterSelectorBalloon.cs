/*
 * Shows a description in a pop-up whose tween replays from the start on each Show.
 */
using UnityEngine;

public class CharacterSelectorBalloon : MonoBehaviour {
	public GameObject contents;
	public UILabel description;

	//---------------------------------------------------------------------------
	private UITweener tween;
	
	//---------------------------------------------------------------------------
	private void  Awake() {
		// Cached once here; Show relies on contents having a UITweener.
		tween = contents.GetComponent<UITweener>();
	}

	public void Show(string message) {
		contents.SetActive(true);
		
		description.text = message;
		
		tween.ResetToBeginning();
		tween.PlayForward();
	}
	
	public void Hide() {
		contents.SetActive(false);
	}
}

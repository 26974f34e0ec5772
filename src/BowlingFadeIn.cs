/*
 * Keeps the tweener off until Perform rewinds it and plays it forward.
 */
using UnityEngine;

public class BowlingFadeIn : MonoBehaviour {
	public UITweener tweener;

	void Awake() {
		tweener.enabled = false;
	}

	public void Perform() {
		tweener.ResetToBeginning();
		tweener.PlayForward();
	}
}

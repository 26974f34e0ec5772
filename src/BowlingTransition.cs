/*
 * Plays the foot-stamp screen transition with a sound, and tells the manager through
 * OnTransitionClosed when it finishes.
 */
using UnityEngine;

public class BowlingTransition : SingletonMonoBehaviour<BowlingTransition>
{
	public UIPanel panel;

	private TransitionFootStamp transition_;

	private void Start()
	{
		this.transition_ = this.panel.GetComponentInChildren<TransitionFootStamp>();
		this.transition_.OnFinish += new TransitionFootStamp.DelegateOnFinishHandler(this.OnFinish);
		// The panel stays hidden until Perform shows it.
		this.panel.gameObject.SetActive(false);
	}

	public void Perform()
	{
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.transition);
		this.panel.gameObject.SetActive(true);
		this.transition_.Play();
	}

	private void OnFinish()
	{
		SingletonMonoBehaviour<BowlingManager>.Instance.OnTransitionClosed();
	}
}

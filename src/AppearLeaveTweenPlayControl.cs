/*
 * Plays a group of tweens on an appear object and another on a leave object, and reports the end
 * of each phase through onFinished. The appeared flag flips on every completion, so PlayLeave can
 * tell whether the appear phase has already finished.
 */
using UnityEngine;

public class AppearLeaveTweenPlayControl : MonoBehaviour
{
	public delegate void FinishEvent();

	//出現させるオブジェクト
	public GameObject appear;
	//退場させるオブジェクト
	public GameObject leave;

	bool appeared;

	UITweener[] appearTweeners;
	UITweener[] leaveTweeners;

	public FinishEvent onFinished;

	//出現のTween再生―説明が表示される
	public void PlayAppear()
	{
		this.appeared = false;

		if(appearTweeners == null)
		{
			appearTweeners = appear.GetComponents<UITweener>();
		}
		
		if(leaveTweeners == null)
		{
			leaveTweeners = leave.GetComponents<UITweener>();
		}

		foreach(var it in appearTweeners)
		{
			it.ResetToBeginning();
		}
		foreach(var it in leaveTweeners)
		{
			it.ResetToBeginning();
		}

		//Tween再生
		TweenPlay(appearTweeners);

	}
	
	//退場のTween再生―説明が終了する
	public void PlayLeave()
	{
		// If the appear phase is still running, its pending completion handler is detached and the
		// leave tweens are skipped. The caller gets one immediate callback, and appeared ends
		// false.
		if(appeared == false)
		{
			if(appearTweeners != null)
			{
				foreach(var it in appearTweeners)
				{
					EventDelegate.Remove(it.onFinished, OnFinished);
				}
			}
			appeared = true;
			OnFinished();
			return;
		}

		//Tween終了後のデリゲート追加
		TweenPlay(leaveTweeners);
	}

	void TweenPlay(UITweener[] tweens)
	{
		// Only the longest tween gets the completion handler (the first one on ties), so the
		// callback fires once, after the whole group has finished.
		int target = 0;
		float maxDuration = 0.0f;
		
		for(int i=0;i<tweens.Length;i++)
		{
			if(tweens[i].duration > maxDuration)
			{
				maxDuration = tweens[i].duration;
				target = i;
			}
			tweens[i].PlayForward();
		}
		
		EventDelegate.Set(tweens[target].onFinished, OnFinished);
	}

	void OnFinished()
	{
		this.appeared = !this.appeared;
		if(onFinished != null)
		{
			this.onFinished.Invoke();
		}
	}
}

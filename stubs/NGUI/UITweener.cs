// Stand-in for NGUI's UITweener: moves a value from `from` to `to` over `duration` seconds (after
// `delay`) in the frame loop by real (unscaled) time, so a paused game (timeScale 0) still tweens,
// applies it to its target, and at the end disables itself and runs onFinished. Plays once; interpolation
// is linear.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mFactor;
	float mSign = 1f;
	float mLastRealTime;

	public float tweenFactor
	{
		get { return mFactor; }
	}

	public Direction direction
	{
		get { return mSign < 0f ? Direction.Reverse : Direction.Forward; }
	}

	protected virtual void OnEnable()
	{
		mLastRealTime = Time.realtimeSinceStartup;
	}

	protected virtual void Update()
	{
		if (!enabled) return;
		float now = Time.realtimeSinceStartup;
		float delta = now > mLastRealTime ? now - mLastRealTime : 0f;
		mLastRealTime = now;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor = duration > 0f ? mFactor + mSign * delta / duration : (mSign > 0f ? 1f : 0f);

		if ((mSign > 0f && mFactor >= 1f) || (mSign < 0f && mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			// Disabled before the callbacks, so a callback that plays this tween again keeps it on.
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(mFactor, false);
		}
	}

	public void Play(bool forward)
	{
		mSign = forward ? 1f : -1f;
		mLastRealTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Back to the start of the current direction: `from` when playing forward, `to` in reverse.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mSign < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	// Applies the value at `factor` (0 = from, 1 = to) to the target.
	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets or adds T on go and plays it forward from the start over `duration`.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mSign = 1f;
		comp.mLastRealTime = Time.realtimeSinceStartup;
		comp.enabled = true;
		return comp;
	}

	// For the Begin of each tween, once from and to are set: a zero duration jumps to the end.
	protected void EndAtOnceIfNoDuration()
	{
		if (duration <= 0f)
		{
			mFactor = 1f;
			OnUpdate(1f, true);
			enabled = false;
		}
	}
}

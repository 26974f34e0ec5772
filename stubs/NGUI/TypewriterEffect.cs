// Stand-in for NGUI's TypewriterEffect: reveals the text of the UILabel on its object one character
// at a time (charsPerSecond, real time) from when it is enabled, then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	const int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	int mCurrentOffset;
	float mElapsed;
	float mNextChar;
	float mLastRealTime;
	bool mReset = true;
	bool mActive;

	void OnEnable()
	{
		mReset = true;
		mActive = true;
		mLastRealTime = Time.realtimeSinceStartup;
	}

	// Takes the label's text as the text to type, and empties the label.
	void Restart()
	{
		mReset = false;
		mCurrentOffset = 0;
		mElapsed = 0f;
		mNextChar = 0f;
		mLabel = GetComponent<UILabel>();
		mFullText = mLabel != null && mLabel.text != null ? mLabel.text : "";
		if (mLabel != null) mLabel.text = "";
	}

	void Update()
	{
		if (!mActive) return;
		if (mReset) Restart();
		float now = Time.realtimeSinceStartup;
		if (now > mLastRealTime) mElapsed += now - mLastRealTime;
		mLastRealTime = now;

		while (mCurrentOffset < mFullText.Length && mNextChar <= mElapsed)
		{
			mCurrentOffset++;
			mNextChar += charsPerSecond > 0 ? 1f / charsPerSecond : 0f;
		}
		if (mLabel != null) mLabel.text = mFullText.Substring(0, mCurrentOffset);
		if (mCurrentOffset >= mFullText.Length) Done();
	}

	// Shows the whole text at once and finishes.
	public void Finish()
	{
		if (!mActive) return;
		if (mReset) Restart();
		mCurrentOffset = mFullText.Length;
		if (mLabel != null) mLabel.text = mFullText;
		Done();
	}

	void Done()
	{
		mActive = false;
		EventDelegate.Execute(onFinished);
	}
}

/*
 * Fades the BGM master volume out over half a second before an interstitial and back in after it
 * closes. Mute stores the starting volume, ramps it down to zero and raises onFinish. The closed
 * event, subscribed while enabled, stops any running fade-out and starts DoResume, which ramps
 * from the current volume back to the stored one.
 */
using UnityEngine;
using System.Collections;
using System;

public class FiveAdHelperObject : MonoBehaviour
{
	float originalVolume;

	public event Action onFinish;

	public void Mute ()
	{
		StartCoroutine ("DoMute");
	}

	IEnumerator DoMute () {
		originalVolume = TinyAudio.GetRawMasterVolume (TinyAudio.Type.BGM);

		float elapsed = 0;
		while (true)
		{
			elapsed += Time.deltaTime;
			// Linear ramp: at 0.25 s elapsed, delta is 0.5, so the volume is half of the stored
			// value.
			var delta = 1 - (elapsed / 0.5f);
			TinyAudio.SetMasterVolume (TinyAudio.Type.BGM, originalVolume * delta);
			yield return null;
			if (elapsed >= 0.5f)
				break;
		}

		if (onFinish != null)
			onFinish ();
	}

	IEnumerator DoResume ()
	{
		var volume = TinyAudio.GetMasterVolume (TinyAudio.Type.BGM);
		float elapsed = 0;
		while (true)
		{
			elapsed += Time.deltaTime;
			var delta = elapsed / 0.5f;
			if (delta > 1)
				break;

			TinyAudio.SetMasterVolume (TinyAudio.Type.BGM, volume - (volume - originalVolume) * delta);
			yield return null;
			if (elapsed >= 0.5f)
				break;
		}
		TinyAudio.SetMasterVolume (TinyAudio.Type.BGM, originalVolume);
	}

	void OnClosed (string slotId)
	{
		StopCoroutine ("DoMute");
		StartCoroutine ("DoResume");
	}
	
	void OnEnable ()
	{
		FiveAdHelper.listener.interstitialClosed += OnClosed;
	}
	
	void OnDisable ()
	{
		FiveAdHelper.listener.interstitialClosed -= OnClosed;
	}
}

/*
 * Switches a signal between model variants, keeping one of them active. Kick shows model 5, and
 * Next steps down one index per call. Alert blinks models 0 and 6 every 0.3 seconds until
 * Initialize stops it, so models needs at least seven entries.
 */
using UnityEngine;
using System.Collections;

public class LevelShutterSignal : MonoBehaviour
{
	public GameObject[] models;

	private int currentIndex_;

	private int currentIndex
	{
		get { return currentIndex_; }
		set
		{
			// The setter hides the current model before showing the new one, so exactly one model
			// stays visible.
			models[currentIndex_].SetActive(false);
			currentIndex_ = value;
			models[currentIndex_].SetActive(true);
		}
	}

	public void Initialize()
	{
		for (int i = 0; i < models.Length; i++)
		{
			models[i].SetActive(false);
		}
		// All models are hidden first, so this leaves only model 0 showing.
		currentIndex = 0;

		StopCoroutine("DoAlert");
	}

	public void Kick()
	{
		currentIndex = 5;
	}

	public void Next()
	{
		currentIndex--;
	}

	public void Alert()
	{
		StartCoroutine("DoAlert");
	}

	private IEnumerator DoAlert()
	{
		while (true)
		{
			currentIndex = 0;
			yield return new WaitForSeconds(0.3f);
			currentIndex = 6;
			yield return new WaitForSeconds(0.3f);
		}
	}
}

/*
 * Plays a ninja appearance. Perform reports to the scorer and starts four DoPerform coroutines,
 * one per figure index. Index 0 raises the character 20 units over 0.3 s and then drops its
 * figure. Indexes 1 to 3 wait and then drop theirs. Respawn hides every figure, lifts each
 * figure's parent back to 20 units up and lowers the character.
 */
using UnityEngine;
using System.Collections;

public class LevelBrickSensoredSuriken : LevelBrick
{
	public GameObject character;
	public Transform[] figures;
	public ParticleSystem effect;

	public override void Respawn()
	{
		character.transform.localPosition = Vector3.zero;
		foreach (var transform in figures)
		{
			transform.gameObject.SetActive(false);
			// Figures move through their parents, so the drop offset is held on the parent while
			// the figure itself is only shown or hidden.
			transform.parent.localPosition = Vector3.up * 20.0f;
		}
		StopCoroutine("DoPerform");
	}

	public override void Perform()
	{
		SingletonMonoBehaviour<BowlingScorer>.Instance.FoundByNinja();

		StartCoroutine("DoPerform", 0);
		StartCoroutine("DoPerform", 1);
		StartCoroutine("DoPerform", 2);
		StartCoroutine("DoPerform", 3);
	}

	IEnumerator DoPerform(int index)
	{
		// Together with the wait below, the figures start their drops at 0.4 s, 0.5 s and 1.0 s
		// for indexes 1, 2 and 3. Index 0 drops its figure from 0.3 s, right after the character's
		// rise.
		if (index == 3) yield return new WaitForSeconds(0.4f);

		float elapsed = 0.0f;
		if (index > 0)
		{
			yield return new WaitForSeconds(0.1f * index + 0.3f);
		}
		else
		{
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.ninjaJump);
			while (elapsed < 0.3f)
			{
				elapsed += Time.deltaTime;
				float delta = elapsed / 0.3f;
				if (delta > 1.0f) delta = 1.0f;

				// Subtracting a negative gives y = 20 * delta, raising the character from 0 to 20
				// over 0.3 s.
				float y = 0.0f - -20.0f * delta;
				character.transform.localPosition = Vector3.up * y;

				yield return null;
			}
			character.transform.localPosition = Vector3.up * 20.0f;
		}

		Transform target = figures[index];

		target.gameObject.SetActive(true);

		elapsed = 0.0f;
		while (elapsed < 0.3f)
		{
			elapsed += Time.deltaTime;
			float delta = elapsed / 0.3f;
			if (delta > 1.0f) delta = 1.0f;

			// Each figure's parent falls from 20 to 0 over 0.3 s, and the following line snaps it
			// to exactly zero.
			float y = 20.0f - 20.0f * delta;
			target.parent.localPosition = Vector3.up * y;

			yield return null;
		}
		target.parent.localPosition = Vector3.zero;

		if (index == 0) effect.Play();

		yield return null;
	}
}

/*
 * Shows one confetti particle system at a time, along with a child camera. Start hides the
 * renderers of every listed system and turns the camera off. Play turns on the chosen system's
 * renderers and the camera, then plays it. Stop halts emission and hides renderers a moment later.
 */
using UnityEngine;
using System.Collections;

public class BowlingConfetti : SingletonMonoBehaviour<BowlingConfetti>
{
	public GameObject childCamera;
	public ParticleSystem[] particles;

	private int playIndex;

	private void Start()
	{
		foreach (ParticleSystem particle in particles)
		{
			Renderer[] ren = particle.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in ren)
			{
				r.enabled = false;
			}
		}
		childCamera.SetActive(false);
	}

	public void Play(int index)
	{
		// Stop acts on the system saved here, so it always targets the one played last.
		playIndex = index;
		childCamera.SetActive(true);
		Renderer[] ren = particles[index].GetComponentsInChildren<Renderer>();
		foreach (Renderer r in ren)
		{
			r.enabled = true;
		}
		particles[playIndex].Play();
	}

	public void Stop()
	{
		StartCoroutine("DoStop", particles[playIndex]);
		particles[playIndex].Stop();
	}

	private IEnumerator DoStop()
	{
		// Particles already emitted stay visible for this short delay. After it, every renderer
		// under this object is hidden, not only those of the stopped system.
		yield return new WaitForSeconds(0.2f);
		Renderer[] ren = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in ren)
		{
			r.enabled = false;
		}
	}
}

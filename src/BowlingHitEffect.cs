/*
 * Plays a particle burst at a position, then returns its object to the pool after lifeTime
 * seconds. Stop can end it early.
 */
using UnityEngine;
using System.Collections;

public class BowlingHitEffect : MonoBehaviour {
	public ParticleSystem particle;
	public float lifeTime;

	public bool isAlive {
		get;
		private set;
	}

	public void Play(Vector3 position) {
		transform.position = position;

		// The coroutine is started by name so that Stop can cancel it by the same name.
		StartCoroutine("DoPlay");
	}
	
	public void Stop() {
		StopCoroutine("DoPlay");
		particle.Stop();
		particle.Clear();
		isAlive = false;

		GameObjectPool.Deactivate(gameObject);
	}
	
	IEnumerator DoPlay() {
		isAlive = true;

		particle.Play();
		
		float erapsed = 0.0f;
		// Time is counted by frame deltas, so the object is released on the first frame after
		// lifeTime has passed.
		while (erapsed < lifeTime) {
			erapsed += Time.deltaTime;
			yield return null;
		}
		
		isAlive = false;
		
		GameObjectPool.Deactivate(gameObject);
	}
}

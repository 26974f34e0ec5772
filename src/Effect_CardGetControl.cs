/*
 * Shows a card-get effect by activating and playing an Animation object together with a particle
 * system; Stop hides it again and clears any live particles.
 */
using UnityEngine;

public class Effect_CardGetControl : MonoBehaviour {

	public Animation cardGetAnimation;
	public ParticleSystem particle ;
	
	// Use this for initialization
	void Start () 
	{
		cardGetAnimation.gameObject.SetActive(false);
	}
	
	public void Play()
	{		
		cardGetAnimation.gameObject.SetActive(true);
		cardGetAnimation.Play();		
		particle.Play();
	}
	
	public void Stop()
	{
		cardGetAnimation.gameObject.SetActive(false);
		cardGetAnimation.Stop();	
		particle.Stop();
		particle.Clear();
	}
}

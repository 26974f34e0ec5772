/*
 * Plays one particle system on request and reports when every particle system on this object or
 * its children has died out. Play sets a flag that Update checks each frame against the systems
 * found in Awake; when none is alive the flag is cleared before onFinished fires, so the callback
 * runs once per Play.
 */
using UnityEngine;

public class Effect_LensFlareControl : MonoBehaviour
{
    public ParticleSystem particle;

    private bool isPlaying;
    private ParticleSystem[] particles;

    public FinishEvent onFinished;
    public delegate void FinishEvent();

    public void Play()
    {
        // Calls made while a run is in progress are ignored and do not restart the particle.
        if (isPlaying)
        {
            return;
        }

        isPlaying = true;
        particle.Play();
    }

    private void OnFinished()
    {
        if (onFinished != null)
        {
            onFinished();
        }
    }

    private bool AliveCheck(ParticleSystem[] particles)
    {
        foreach (ParticleSystem particle in particles)
        {
            if (particle.IsAlive())
            {
                return true;
            }
        }
        return false;
    }

    void Awake()
    {
        isPlaying = false;
        particles = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        if (isPlaying && !AliveCheck(particles))
        {
            isPlaying = false;
            OnFinished();
        }
    }
}

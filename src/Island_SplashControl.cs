/*
 * Plays one particle system on request and, once every particle system on this object or its
 * children has died out, clears its playing flag and fires onFinished. Update makes this check
 * each frame only while a run is in progress, against the systems collected in Awake, so one Play
 * gives one callback.
 */
using UnityEngine;

public class Island_SplashControl : MonoBehaviour
{
    public ParticleSystem particle;
    private bool isPlaying;
    private ParticleSystem[] particles;

    public FinishEvent onFinished;
    public delegate void FinishEvent();

    public void Play()
    {
        // Calls during a run are ignored.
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

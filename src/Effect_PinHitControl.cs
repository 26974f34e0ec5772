/*
 * Plays a set of particle systems together and fires onFinished once none of them is alive any
 * more. Play raises aliveCheck, Update polls the systems only while it is raised, and OnFinished
 * lowers it before calling back, so one Play gives one callback. Pause lets a caller freeze and
 * resume the same systems.
 */
using UnityEngine;

public class Effect_PinHitControl : MonoBehaviour
{
    public ParticleSystem[] particles;

    private bool aliveCheck;

    public FinishEvent onFinished = null;
    public delegate void FinishEvent();

    public void Play()
    {
        // With no systems there is nothing to watch, so aliveCheck stays as it was.
        if(particles.Length <= 0)
        {
            return;
        }
        aliveCheck = true;

        foreach(ParticleSystem particle in particles)
        {
            particle.Play();
        }
    }

    private void OnFinished()
    {
        aliveCheck = false;
        if(onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// The argument means pause now: true pauses every system and false resumes them by calling
    /// Play.
    /// </summary>
    public void Pause(bool isPlaying)
    {
        if (isPlaying)
        {
            foreach (ParticleSystem particle in particles)
            {
                particle.Pause();
            }
        }
        else
        {
            foreach (ParticleSystem particle in particles)
            {
                particle.Play();
            }
        }
    }

    /// <summary>
    /// Returns true only when no system is alive; an empty array gives true.
    /// </summary>
    private bool ParticleAliveCheck(ParticleSystem[] particles)
    {
        foreach (ParticleSystem particle in particles)
        {
            if (particle.IsAlive())
            {
                return false;
            }
        }
        return true;
    }
    
    void Update()
    {
        if(aliveCheck && ParticleAliveCheck(particles))
        {
            OnFinished();
        }
    }
}

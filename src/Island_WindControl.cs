/*
 * Plays one of two wind particle systems, chosen by direction, and routes Stop and Pause to the
 * one played last. Before the first Play both Stop and Pause do nothing.
 */
using UnityEngine;

public class Island_WindControl : MonoBehaviour
{
    public ParticleSystem leftDirectionWind;
    public ParticleSystem rightDirectionWind;
    private ParticleSystem particleRoot;

    public void Play(bool rightDirection = false)
    {
        // Choosing a direction does not stop the other system if it was already playing.
        particleRoot = rightDirection ? rightDirectionWind : leftDirectionWind;
        particleRoot.Play();
    }

    public void Stop()
    {
        if(particleRoot != null)
        {
            particleRoot.Stop();
        }
    }

    /// <summary>
    /// True pauses the current system, false resumes it.
    /// </summary>
    public void Pause(bool isPlaying)
    {
        if(particleRoot != null)
        {
            if (isPlaying)
            {
                particleRoot.Pause();
            }
            else
            {
                particleRoot.Play();
            }
        }
    }
}

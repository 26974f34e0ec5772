/*
 * Plays the Animation found on this object in Awake, or does nothing if there is none.
 */
using UnityEngine;

public class IceCave_IcicleControl : MonoBehaviour
{
    private Animation anm;

    public void Play()
    {
        if(anm != null)
        {
            anm.Play();
        }
    }

    void Awake()
    {
        anm = GetComponent<Animation>();
    }
}

/*
 * Drives a shutter sequence from three parts: a signal countdown, a siren and a door. When the
 * countdown ends, DoorClose plays the door, stops the siren and passes the end on through
 * onFinished. Awake must run before the countdown starts, since it sets the per-step time from
 * lockUpTime.
 */
using UnityEngine;

public class Factory_ShutterControl : MonoBehaviour
{
    public Factory_ShutterSignalControl signalControl;
    public Factory_ShutterDoorControl doorControl;
    public Factory_ShutterSirenControl sirenControl;

    [SerializeField] private float lockUpTime = 5.0f;
    private float countDownTime;

    public FinishEvent onFinished;
    public delegate void FinishEvent();
    
    /// <summary>
    /// Starts the countdown and the siren together; a call to Play with no argument picks this
    /// overload.
    /// </summary>
    public void Play()
    {
        signalControl.onFinished = DoorClose;
        signalControl.Play(countDownTime);
        sirenControl.Play();
    }

    /// <summary>
    /// Runs only one part: true starts the countdown, false starts the siren alone.
    /// </summary>
    public void Play(bool countDownStart = false)
    {
        if(countDownStart == true)
        {
            signalControl.onFinished = DoorClose;
            signalControl.Play(countDownTime);
        }
        else
        {
            sirenControl.Play();
        }
    }

    private void DoorClose()
    {
        doorControl.Play();
        sirenControl.Stop();
        if(onFinished != null)
        {
            onFinished();
        }
    }

    void Awake()
    {
        // The signal takes five steps, so with lockUpTime 5 each step is 1 second and the door
        // closes about 5 seconds after the countdown starts.
        countDownTime = lockUpTime / 5;
    }

    void OnDisable()
    {
        sirenControl.Stop();
    }
}

/*
 * Shows an effect under positionRoot for a given time, playing its idle animation and, in the
 * second half of that time, growing its scale each frame toward maxScalingSize. Play resets state
 * and computes the timings, Update counts time and moves from idling to growth to Stop, and Stop
 * rewinds everything and hides the root.
 */
using UnityEngine;

public class Effect_LineworkControl : MonoBehaviour {
    public GameObject positionRoot;
    public Animation idleAnimation;

    private bool isIdling;
    private float counter;
    private float playTime;
    private float fadeOutTime;
    private float addScalingValue;
    [SerializeField] private float maxScalingSize = 3.0f;
    private Vector3 scaling;

    public void Play(float playTime = 0)
    {
        // A zero or negative time, including the default, leaves the effect hidden.
        if (playTime <= 0.0f)
        {
            return;
        }
        positionRoot.SetActive(true);
        ResetSettings();

        this.playTime = playTime;
        fadeOutTime = playTime * 0.5f;
        // The step is applied once per Update call and assumes 60 calls per second: with playTime
        // 4 and maxScalingSize 3, fadeOutTime is 2 and the step is 2 / 120 ≈ 0.0167, reaching
        // scale 3 after 120 frames.
        addScalingValue = (maxScalingSize - 1.0f) / ((float)fadeOutTime * 60.0f);
        isIdling = true;

        idleAnimation.Play();
    }

    public void Stop()
    {
        idleAnimation.Stop();
        ResetSettings();
        positionRoot.SetActive(false);
    }

    private void FadeOutAnimation()
    {
        scaling += new Vector3(addScalingValue, addScalingValue, addScalingValue);
        positionRoot.transform.localScale = scaling;
    }

    private void ResetSettings()
    {
        isIdling = false;
        counter = playTime = fadeOutTime = 0.0f;
        positionRoot.transform.localScale = scaling = new Vector3(1, 1, 1);
        idleAnimation.Rewind();
    }

    void Update()
    {
        if (isIdling)
        {
            counter += Time.deltaTime;

            // Once the counter passes playTime, Stop ends the run by clearing isIdling through
            // ResetSettings.
            if (counter > playTime)
            {
                Stop();
            }
            else if (counter > fadeOutTime)
            {
                FadeOutAnimation();
            }
        }
    }
}

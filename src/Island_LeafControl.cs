/*
 * Swings three leaf objects back and forth around their z rotation with an ease curve. OnEnable
 * stores each leaf's starting angle, Update moves each leaf's time between 0 and 1 and sets the
 * angle to that start plus the curve's value, and OnDisable puts the starting angles back. The
 * loops are fixed at three, so leafs, rotationAngles and idlingTimes each need at least three
 * entries.
 */
using UnityEngine;

public class Island_LeafControl : MonoBehaviour
{
    [SerializeField] private int[] rotationAngles;
    [SerializeField] private float[] idlingTimes;
    public GameObject[] leafs;

    /// <summary>
    /// One flag serves all three leaves: whichever leaf passes 0 or 1 sets the direction the others
    /// move in too.
    /// </summary>
    private bool reverse;
    private float[] currentTimes;
    private float[] baseRotations;

    void OnEnable()
    {
        ResetSettings();
    }

    void OnDisable()
    {
        for (int i = 0; i < leafs.Length; i++)
        {
            leafs[i].transform.localRotation = Quaternion.Euler(0.0f, 0.0f, baseRotations[i]);
        }
    }

    private void ResetSettings()
    {
        reverse = false;
        currentTimes = new float[3];
        baseRotations = new float[3];
        for (int i = 0; i < 3; i++)
        {
            baseRotations[i] = leafs[i].transform.localEulerAngles.z;
        }
    }

    /// <summary>
    /// Cubic Bézier with control values 0, 0, angle, angle, easing from 0 to the full angle: at t
    /// 0.5 it gives 3 × 0.5 × 0.25 + 0.125 = 0.5 of the angle.
    /// </summary>
    private float Bezier(int index)
    {
        float currentTime = currentTimes[index];
        float baseTime = 1.0f - currentTimes[index];
        return rotationAngles[index] * baseTime * currentTime * currentTime * 3.0f +
                rotationAngles[index] * currentTime * currentTime * currentTime * 1.0f;
    }

    private void AnimationPlay(int index)
    {
        // The direction flips only after the time has passed a bound, so it can sit slightly
        // outside 0 to 1 for one frame.
        if (currentTimes[index] < 0.0f)
        {
            reverse = false;
        }
        if (currentTimes[index] > 1.0f)
        {
            reverse = true;
        }

        float delta = Time.deltaTime;
        // Each leg takes half of the configured time: idlingTimes 2 means 1 second out and 1
        // second back.
        float idlingTime = idlingTimes[index] * 0.5f;

        if (reverse)
        {
            currentTimes[index] -= delta / idlingTime;
        }
        else
        {
            currentTimes[index] += delta / idlingTime;
        }

        leafs[index].transform.localRotation = Quaternion.Euler(0.0f, 0.0f, baseRotations[index] + Bezier(index));
    }

    void Update()
    {
        for(int i = 0; i < 3; i++)
        {
            AnimationPlay(i);
        }
    }
}

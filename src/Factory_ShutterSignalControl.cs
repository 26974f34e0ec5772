/*
 * Lights one signal object at a time to count down and then blink. After Play, the lit index moves
 * forward once per countDownTime; the move from index 4 to 5 fires onFinished, and from then on
 * the light alternates between indexes 5 and 6 every blinkTime. Awake lights index 0 and hides the
 * rest, so the full sequence needs at least seven entries.
 */
using UnityEngine;

public class Factory_ShutterSignalControl : MonoBehaviour
{
    [SerializeField] private float blinkTime = 1.0f;

    public GameObject[] signals;

    private bool isPlaying;
    private int signalIndex;
    private float countDownTime;
    private float counter;

    public FinishEvent onFinished;
    public delegate void FinishEvent();

    public void Play(float countDownTime)
    {
        // A zero or negative step time never starts the countdown.
        if(countDownTime <= 0.0f)
        {
            return;
        }
        this.countDownTime = countDownTime;
        isPlaying = true;
    }

    private void SignalCountDown(int signalIndex)
    {
        signals[signalIndex].SetActive(false);
        this.signalIndex++;
        signals[this.signalIndex].SetActive(true);

        // The parameter still holds the index from before the step, so this matches the fifth
        // step, from 4 to 5.
        if (signalIndex == 4)
        {
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }

    private void SignalIdling(int signalIndex)
    {
        signals[signalIndex].SetActive(false);
        // From 5 the index goes to 6 and from any other value it goes down by one, so 6 returns to
        // 5.
        this.signalIndex = (signalIndex == 5) ? this.signalIndex += 1 : this.signalIndex -= 1;
        signals[this.signalIndex].SetActive(true);
    }

    void Awake()
    {
        isPlaying = false;
        signalIndex = 0;
        signals[0].SetActive(true);
        for(int i = 1; i < signals.Length; i++)
        {
            signals[i].SetActive(false);
        }
    }

    void Update()
    {
        if (isPlaying)
        {
            counter += Time.deltaTime;

            // Index 5 marks the end of the countdown; from there the slower blink timing applies.
            if(signalIndex < 5)
            {
                if (counter > countDownTime)
                {
                    SignalCountDown(signalIndex);
                    counter = 0.0f;
                }
            }
            else if (counter > blinkTime)
            {
                SignalIdling(signalIndex);
                counter = 0.0f;
            }
        }
    }
}

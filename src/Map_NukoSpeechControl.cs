/*
 * While enabled, shows a random speech object or none, redrawing after a random wait of 0.5 to 1.0
 * seconds. On each draw there is a 50 percent chance of showing one regular speech different from
 * the last; the final array entry is kept apart and appears alongside it with a 5 percent chance.
 * OnEnable draws at once and OnDisable hides everything.
 */
using UnityEngine;

public class Map_NukoSpeechControl : MonoBehaviour
{
    public GameObject[] speeches;

    private bool idling;
    private int currentNumber;
    private float counter;
    private float idleTime;
    private static int hiddenRate = 50;         //非表示になる確率
    private static int rareSpeechRate = 5;      //まれセリフの出る確率
    private static int minIdleTime = 5;
    private static int maxIdleTime = 11;

    private bool RandomizeProbabillity(int rate)
    {
        // Random.Range(0, 100) gives 0 to 99, so rate is a percentage: 50 is true about half the
        // time.
        return Random.Range(0, 100) < rate ? true : false;
    }

    private int RandomizeSpeech(int currentNumber)
    {
        int randomePoint;
        do
        {
            // The upper bound is excluded, so only indexes up to Length - 2 are picked, leaving
            // the last entry for the rare speech.
            randomePoint = Random.Range(0, speeches.Length - 1);

        } while (currentNumber == randomePoint);

        return currentNumber = randomePoint;
    }

    private float RandomizeIdleTime()
    {
        // Integer range 5 to 10, times 0.1, gives waits of 0.5 to 1.0 seconds.
        return Random.Range(minIdleTime, maxIdleTime) * 0.1f;
    }

    private void SetSpeech()
    {
        // Only the current speech is hidden here; the last entry is set on or off in the branch
        // that shows a speech, and the other branch hides all.
        speeches[currentNumber].SetActive(false);

        if (RandomizeProbabillity(hiddenRate))
        {
            //ランダムでう中身のセッティング
            currentNumber = RandomizeSpeech(currentNumber);
            speeches[currentNumber].SetActive(true);

            //まれセリフ(wwでも機能を作っておく)
            speeches[speeches.Length - 1].SetActive(RandomizeProbabillity(rareSpeechRate));
        }
        else
        {
            foreach (GameObject speech in speeches) speech.SetActive(false);
        }
    }

    private void ResetSetting()
    {
        foreach (GameObject speech in speeches) speech.SetActive(false);
        counter = 0.0f;
    }

    void OnEnable()
    {
        idling = true;
        ResetSetting();
        SetSpeech();
        idleTime = RandomizeIdleTime();
    }

    void OnDisable()
    {
        idling = false;
        ResetSetting();
    }

    void Update()
    {
        if (idling)
        {
            counter += Time.deltaTime;

            if (counter > idleTime)
            {
                SetSpeech();
                idleTime = RandomizeIdleTime();
                counter = 0.0f;
            }
        }
    }
}

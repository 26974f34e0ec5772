/*
 * Plays a group of particle systems, plus an Animation on the same object when one exists, for a
 * set time and then hides the whole object. Play activates the object and each particle, and
 * Update counts time from zero; once past playTime it stops all particles once and waits until
 * none is alive. OnFinished then resets the counters, hides the particle objects and this object,
 * and calls onFinished last.
 */
using UnityEngine;

public class Effect_NukoConditionControl : MonoBehaviour
{
    public ParticleSystem[] particles;

    private Animation anim;
    private bool onceAction;    //一度しか動かないように宣言
    private float playTime;     //エフェクトの再生時間
    private float counter;      //再生時間測定用

    public FinishEvent onFinished = null;
    public delegate void FinishEvent();

    public void Play(float playTime = 1.0f)
    {
        // An empty array or a non-positive time returns without showing anything.
        if(particles.Length <= 0 || playTime <= 0.0f)
        {
            return;
        }
        gameObject.SetActive(true);
        // Resetting first zeroes the counter and fetches anim, which the lines below rely on.
        ResetSettings();

        this.playTime = playTime;

        //アニメーションがついているなら再生
        if (animation != null)
        {
            anim.Play();
        }

        foreach(ParticleSystem particle in particles)
        {
            particle.gameObject.SetActive(true);
            particle.Play();
        }
    }

    private void OnFinished()
    {
        ResetSettings();
        gameObject.SetActive(false);

        //終了イベントがあるなら呼んでやる
        if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// Every particle in the array decides the result; true means none of them is still alive.
    /// </summary>
    private bool ParticleAliveCheck(ParticleSystem[] particles)
    {
        bool check = true;
        foreach (ParticleSystem particle in particles)
        {
            check = particle.IsAlive() ? false : check;
        }
        return check;
    }

    private void ParticleStop(ParticleSystem[] particles)
    {
        foreach (ParticleSystem particle in particles)
        {
            particle.Stop();
        }
    }
    
    private void ResetSettings()
    {
        onceAction = false;
        counter = 0.0f;

        // The Animation is looked up on every reset rather than once, so anim is set before Play
        // uses it.
        anim = GetComponent<Animation>();
        if (anim != null)
        {
            anim.Rewind();
        }
        // Play turns these objects back on right after resetting; after OnFinished they stay off.
        foreach (ParticleSystem particle in particles)
        {
            particle.gameObject.SetActive(false);
        }
    }
    
    void Update()
    {
        counter += Time.deltaTime;
        if(counter > playTime)
        {
            // onceAction keeps Stop from being sent again on the frames spent waiting for
            // particles to die out.
            if (!onceAction)
            {
                ParticleStop(particles);
                onceAction = true;
            }
            //すべてのstopが終わったらpooling
            if (ParticleAliveCheck(particles))
            {
                OnFinished();
            }
        }
    }
}

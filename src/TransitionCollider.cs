/*
 * Runs the footstamp transition through the singleton instance. Play and PlayOverWrite enable this
 * object's collider, add onFinish to the transition's OnFinish event, start the transition and
 * play the transition sound. PlayOverWrite also sets this object's UIPanel depth. Stop disables
 * the collider and stops the transition, which clears every OnFinish subscriber.
 */
using UnityEngine;

public class TransitionCollider : SingletonMonoBehaviour<TransitionCollider>
{
    public TransitionFootStamp transition;
    public AudioClip SETransition;		// トランジション音

    public bool isPlaying_;

    #region MonoBehaviour methods

    void Start ()
    {
        gameObject.collider.enabled = false; 
    }
    
    #endregion

    /// <summary>
    /// 再生
    /// </summary>
    public void Play(TransitionFootStamp.DelegateOnFinishHandler onFinish)
    {
        isPlaying_ = true;
        gameObject.collider.enabled = true; 
        // Handlers accumulate with each call until Stop clears them, so two Play calls without a
        // Stop run both callbacks.
        TransitionCollider.Instance.transition.OnFinish += onFinish;
        TransitionCollider.Instance.transition.Play();

        TinyAudio.PlaySE (SETransition);		// トランジション音
    }
    
    public void PlayOverWrite(TransitionFootStamp.DelegateOnFinishHandler onFinish , int depth)
    {
        isPlaying_ = true;
        gameObject.collider.enabled = true; 
        gameObject.GetComponent<UIPanel>().depth = depth;        
        TransitionCollider.Instance.transition.OnFinish += onFinish;
        TransitionCollider.Instance.transition.Play();

        TinyAudio.PlaySE (SETransition);		// トランジション音
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        isPlaying_ = false;
        gameObject.collider.enabled = false; 

        TransitionCollider.Instance.transition.Stop();
    }

}

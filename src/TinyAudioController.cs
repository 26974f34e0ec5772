/*
 * Drives one AudioSource for a container that supplies masterVolume; clips either play at once
 * through Play or wait in a queue of clip and loop pairs. Update starts the next queued clip once
 * the source has stopped and is not paused. This is how a non-looping primary is followed by its
 * secondary, and how a smooth switch waits for the fade-out to end. DoFadeOut ramps the volume
 * down, stops the source and clears isFade. Initialize must run before volume is used, because
 * every volume calculation reads owner.masterVolume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class TinyAudioController : MonoBehaviour
{
    public string id { get; private set; }
    public TinyAudioContainer owner { get; private set; }

    private float volume_;
    
    private class Item {
        public AudioClip clip;
        public bool loop;
        public Item(AudioClip clip, bool loop) { this.clip = clip; this.loop = loop; }
    }
    /// <summary>
    /// PlayClip, the queued PlayClip overload and StopClip all clear this queue first;
    /// PlayClip1Shot and PauseClip leave it untouched.
    /// </summary>
    private Queue<Item> queue = new Queue<Item>();

    /// <summary>
    /// ボリュームを取得または設定
    /// </summary>
    public float volume { get { return volume_; } set { volume_ = Mathf.Clamp01(value); audio.volume = owner.masterVolume * volume_; } }
    /// <summary>
    /// This is the effective level: masterVolume 0.5 with volume 0.8 gives 0.4.
    /// </summary>
    public float currentVolume { get { return owner.masterVolume * volume; } }

    /// <summary>
    /// フェードアウト中か
    /// </summary>
    public bool isFade { get; private set; }

    /// <summary>
    /// ポース中か
    /// </summary>
    public bool isPause { get; private set; }

    /// <summary>
    /// Remembers whether the source was playing when the pause began, so resuming does not start a
    /// source that had already stopped.
    /// </summary>
    private bool pausedWhilePlaying;

    void Update()
    {
		// A paused controller never advances the queue. A stopped source with queued clips starts
		// the next one on the following Update.
		if(queue.Count > 0 && !audio.isPlaying && !isPause){

			// A non-looping clip can end naturally while DoFadeOut is still running. The fade is
			// cancelled so it cannot stop or lower the clip about to start.
			if (isFade) {
				StopFadeOut ();
			}
			
			// オーディオキューに格納されている音を再生
			var item = queue.Dequeue ();
			Play (item.clip, item.loop);
			
		}
    }
	
	void OnDestroy(){
		Finalize_();
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="owner">. 親</param>
	/// <param name="id">. Audio ID</param>
	public void Initialize (TinyAudioContainer owner, string id)
	{
		queue.Clear();
		// Re-initializing detaches from the previous owner through Finalize_ before the new owner
		// is set.
		if (this.owner != null) {
			Finalize_();
		}
		
		this.id = id;
		name = id;
		volume_ = 1f;
		this.owner = owner;
	}

	/// <summary>
	/// 後始末
	/// ※OnDestroy內でも実施されます
	/// </summary>
    public void Finalize_()
    {
		if (owner != null)
		{
			owner.RemoveController(this);
			// owner is cleared so repeated calls, including the one from OnDestroy, remove the
			// controller only once.
			owner = null;
		}
    }

    /// <summary>
    /// クリップを再生
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="loop"></param>
    public void PlayClip(AudioClip clip, bool loop)
    {
        // キュー、ポーズ解除
        queue.Clear();
        isPause = false;
        if (isFade) { StopFadeOut(); }
        Play(clip, loop);
    }

    /// <summary>
    /// クリップを再生
    /// </summary>
    public void PlayClip1Shot(AudioClip clip)
    {
        // Sets the shared source volume, which also affects any clip already playing; the one-shot
        // leaves clip, loop and queue as they are.
        audio.volume = currentVolume;
        audio.PlayOneShot(clip);
    }
    
    /// <summary>
    /// 前のクリップが終わってから次のクリップを再生
    /// </summary>
    /// <param name="primary"></param>
    /// <param name="secondary"></param>
    /// <param name="loop"></param>
    /// <param name="smooth"></param>
    public void PlayClip(AudioClip primary, AudioClip secondary, bool loop, bool smooth)
    {
        queue.Clear();
        isPause = false;

        if (audio.isPlaying)
        {
            if (audio.clip == primary)			// 同一の BGM を鳴らしている場合は loop フラグのみ反映させる
            {
                // primaryが一致していたら、次の曲がセットされていたら取消
                if (!isFade)
                {
                    // The same primary is already playing and keeps going. With a secondary,
                    // looping is turned off so the current play ends, and Update then starts the
                    // queued secondary.
                    if (secondary == null)
                    {
                        audio.loop = loop;
                    }
                    else
                    {
                        audio.loop = false;
                        queue.Enqueue(new Item(secondary, loop));
                    }
                }
                else
                {
                    // フェードアウト中だったら、流してないとおかしい
                    audio.loop = false;
                    // While fading, smooth waits for DoFadeOut to stop the source and lets Update
                    // replay primary from the queue. Otherwise the fade is cancelled and primary
                    // restarts now at full currentVolume.
                    if (secondary == null)
                    {
                        //フェード中に、すぐに次の再生
                        if (smooth)
                        {
                            queue.Enqueue(new Item(primary, loop));
                        }
                        else
                        {
                            StopFadeOut();
                            Play(primary, loop);
                        }
                    }
                    else
                    {
                        if (smooth)
                        {
                            queue.Enqueue(new Item(primary, false));
                        }
                        else
                        {
                            StopFadeOut();
                            Play(primary, false);
                        }
                        queue.Enqueue(new Item(secondary, loop));
                    }
                }
            }
            else if (audio.clip == secondary)	// ダブルクリックなどで Next を連打したとき
            {
                // The secondary is already playing with no fade, so only its loop flag changes and
                // primary is not replayed.
                if (!isFade)
                {
                    audio.loop = loop;
                }
                else
                {
                    // フェード中
                    audio.loop = false;
                    if (secondary == null)
                    {
                        //フェード中に、すぐに次の再生
                        if (smooth)
                        {
                            queue.Enqueue(new Item(primary, loop));
                        }
                        else
                        {
                            StopFadeOut();
                            Play(primary, loop);
                        }
                    }
                    else
                    {
                        if (smooth)
                        {
                            queue.Enqueue(new Item(primary, false));
                        }
                        else
                        {
                            StopFadeOut();
                            Play(primary, false);
                        }
                        queue.Enqueue(new Item(secondary, loop));
                    }
                }
            }
            else								// 異なる bgm を流した場合, フェードアウトさせる
            {
                if (smooth)
                {
                    
                    if(!isFade)
                    {
                        // The fade is fixed at one second; a fade that is already running keeps
                        // its own length.
                        FadeOut(1f);
                    }
                    if (secondary == null)
                    {
                        queue.Enqueue(new Item(primary, loop));
                    }
                    else
                    {
                        queue.Enqueue(new Item(primary, false));
                        queue.Enqueue(new Item(secondary, loop));
                    }
                }
                else
                { // 即座に
                    if (isFade) 
					{
                        StopFadeOut ();
                    }
					
                    if (secondary == null)
                    {
                        Play(primary, loop);
                    }
                    else
                    {
                        Play(primary, false);
                        queue.Enqueue(new Item(secondary, loop));
                    }
                }
            }
        }
        else
        {
            // Nothing is playing, so primary starts at once. With a secondary, primary plays once
            // and the secondary follows from the queue.
            if (secondary == null)
            {
                Play(primary, loop);
            }
            else
            {
                Play(primary, false);
                queue.Enqueue(new Item(secondary, loop));
            }
        }
    }

    /// <summary>
    /// 再生を中止（fadeTime が 0 より大きければフェードアウト）
    /// </summary>
    /// <param name="fadeTime"></param>
    public void StopClip(float fadeTime)
    {
        queue.Clear();
        // The queue was cleared first, so nothing follows the fade; a non-positive time stops the
        // source at once.
        if (fadeTime > 0f)
        {
            FadeOut(fadeTime);
        }
        else
        {
            if (isFade) { StopFadeOut(); }
            audio.Stop();
        }
    }

    /// <summary>
    /// 一時停止/再開
    /// </summary>
    /// <param name="pause"></param>
    public void PauseClip(bool pause)
    {
        // pausedWhilePlaying is captured only on the first pause, so a second pause call does not
        // overwrite it with false.
        if (pause && !isPause) { pausedWhilePlaying = audio.isPlaying; }
        isPause = pause;
        if (isPause)
        {
            audio.Pause();
        }
        else
        {
            // Only a source that was playing at pause time is restarted; the flag is then reset.
            if (pausedWhilePlaying) { audio.Play(); }
            pausedWhilePlaying = false;
        }
    }

    /// <summary>
    /// マスターボリュームが変更されたときに呼ばれます 
    /// </summary>
    public void OnChangeMasterVolume()
    {
        audio.volume = currentVolume;
    }

    public bool FadeOut(float time)
    {
        if (isFade) { return false; }
        // The coroutine is started by name so StopFadeOut can stop it by the same name.
        StartCoroutine("DoFadeOut", time);
        return true;
    }

    /// <summary>
    /// フェードアウトを中止
    /// </summary>
    public void StopFadeOut()
    {
        // The volume stays where the fade left it until Play or the volume setter writes it again.
        StopCoroutine("DoFadeOut");
        isFade = false;
    }

    IEnumerator DoFadeOut(float time)
    {
        isFade = true;
        // Looping is turned off so the clip can end during the fade instead of restarting.
        audio.loop = false;
        float startVolume = currentVolume;

        float elapsed = 0f;
        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            // Example: with time 2 and 0.5 seconds elapsed, delta is 0.25, giving 75 percent of
            // the starting volume. elapsed uses scaled time, so with timeScale 0 the fade never
            // ends.
            if (audio.isPlaying)
            {
                float delta = Mathf.Clamp01(elapsed / time);
                audio.volume = startVolume * (1 - delta);
            }
            yield return null;
        }
        // Stopping the source lets Update start any queued clip on a later frame.
        audio.Stop();
        isFade = false;
    }

    void Play(AudioClip clip, bool loop)
    {
        audio.clip = clip;
        audio.loop = loop;
        // Each play reapplies currentVolume, which undoes any partial fade.
        audio.volume = currentVolume;
        audio.Play();
    }
}

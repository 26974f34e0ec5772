/*
 * TutorialData holds one page: an image, a caption and a description. TutorialDialog pages through
 * an array of these. Perform goes back to the first page, shows contents and plays its tweens
 * forward. When OnFinished is called after that forward play, closing is allowed; when it is
 * called after the reverse play, contents is hidden and isPlaying is cleared. Hide, reached
 * through the close button or the Escape key, plays the tweens in reverse.
 */
using UnityEngine;
using System;
 
public class TutorialData : ScriptableObject
{
    public Texture2D texture;
    public string caption;
    public string description;
}

public class TutorialDialog : SingletonMonoBehaviour<TutorialDialog>
{
    public GameObject contents;
    public UILabel caption;
    public UILabel description;
    public UILabel page;
    public UIEventListener prev;
    public UIEventListener next;
    public UIEventListener close;
    public UITexture texture;
    public TutorialData[] data;
    public Clip clip;

    /// <summary>
    /// reverse records which way the tweens were last played. enableButton lets Hide act only after
    /// opening has finished, and only once per opening.
    /// </summary>
    private bool reverse, enableButton;
    private int index;

    public bool isPlaying { get; private set; }

    private void Start()
    {
        close.onClick = OnClickClose;
        prev.onClick = OnClickPrev;
        next.onClick = OnClickNext;
        contents.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Hide();
        }
    }

    /// <summary>
    /// Performs this instance.
    /// </summary>
    public void Perform()
    {
        // Calls made while the dialog is already open are ignored.
        if (isPlaying) { return; }
        index = 0;
        ApplyData();
        isPlaying = true;
        TinyAudio.PlaySE(clip.open);
        reverse = false;
        contents.SetActive(true);
        UITweener[] tweens = contents.GetComponents<UITweener>();
        foreach (UITweener tween in tweens) {
            tween.PlayForward();
        }
    }
    
    /// <summary>
    /// Places the specified data.
    /// </summary>
    /// <param name="data">Data.</param>
    public void Place(TutorialData[] data)
    {
        this.data = data;
        // Keeps the dialog and its data across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// Raises the finished event.
    /// </summary>
    public void OnFinished()
    {
        if (reverse) {
            contents.SetActive(false);
            isPlaying = false;
        } else {
            enableButton = true;
        }
    }

    private void OnClickClose(GameObject sender)
    {
        Hide();
    }

    private void OnClickPrev(GameObject sender)
    {
        // At the first or last page the index stays the same and no sound plays, but the page is
        // applied again.
        if (index > 0) {
            index--;
            TinyAudio.PlaySE(clip.rew);
        }
        ApplyData();
    }
    
    private void OnClickNext(GameObject sender)
    {
        if (index < data.Length - 1) {
            index++;
            TinyAudio.PlaySE(clip.ff);
        }
        ApplyData();
    }
    
    private void ApplyData()
    {
        // For example, index 0 of 3 pages shows "1/3". The next button is hidden on the last page
        // and the prev button on the first page.
        page.text = (index + 1) + "/" + data.Length;
        caption.text = data[index].caption;
        description.text = data[index].description;
        texture.mainTexture = data[index].texture;
        next.gameObject.SetActive(index < data.Length - 1);
        prev.gameObject.SetActive(index > 0);
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    private void Hide()
    {
        // The flag is cleared before the reverse play starts, so pressing close or Escape again
        // does not play the reverse or its sound a second time.
        if (enableButton) {
            enableButton = false;
            reverse = true;
            TinyAudio.PlaySE(clip.close);
            UITweener[] tweens = contents.GetComponents<UITweener>();
            foreach (UITweener tween in tweens) {
                tween.PlayReverse();
            }
        }
    }

    [Serializable]
    public class Clip
    {
        public AudioClip open;
        public AudioClip close;
        public AudioClip ff;
        public AudioClip rew;
    }
}

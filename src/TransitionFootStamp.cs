/*
 * Plays the footstamp animation and fades a mask sprite to full opacity, then raises OnFinish.
 * Play shows the mask at alpha 0 and the footstamp root, plays the root's legacy animation and
 * starts MaskWhiteOut by name. Stop clears OnFinish, stops that coroutine and hides both objects,
 * as Awake also does.
 */
using UnityEngine;
using System.Collections;

public class TransitionFootStamp : MonoBehaviour {

	public delegate void DelegateOnFinishHandler();
	public event DelegateOnFinishHandler OnFinish;

    public UISprite MaskUISprite;
    public GameObject RootFootStamp;

    private Color alpha_color;

    private IEnumerator MaskWhiteOut()
    {
        // Timeline: a 0.5 s scaled wait, a 1 s fade measured in real time, then another 0.5 s
        // scaled wait before OnFinish. Halfway through the fade, alpha is 0.5.
        yield return new WaitForSeconds(0.5f);
        float start_time = Time.realtimeSinceStartup;        
        while (Time.realtimeSinceStartup - start_time < 1.0f)
        {
            alpha_color.a = Mathf.Lerp(0.0f, 1.0f, Time.realtimeSinceStartup - start_time );
            if ( MaskUISprite != null)
            {
                MaskUISprite.color = alpha_color;
            }
            yield return null;
        }
        // Alpha is set to exactly 1 because the loop exits before its last step reaches 1.
        alpha_color.a = 1.0f;
        if ( MaskUISprite != null)
        {
            MaskUISprite.color = alpha_color;
        }
        yield return new WaitForSeconds(0.5f);
        if (OnFinish != null)
        {
            OnFinish();
        }
    }

	public void Play()
	{
        alpha_color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
        if (MaskUISprite != null)
        {
            MaskUISprite.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
            MaskUISprite.gameObject.SetActive(true);
        }
        RootFootStamp.SetActive(true);        
		RootFootStamp.animation.Play();
        StartCoroutine("MaskWhiteOut");
	}
	
	public void Stop()
	{
		OnFinish = null;
        StopCoroutine("MaskWhiteOut");
        alpha_color = new Color(255.0f, 255.0f, 255.0f, 0.0f);

        if (MaskUISprite != null)
        {
            MaskUISprite.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
            MaskUISprite.gameObject.SetActive(false);
        }
		RootFootStamp.SetActive(false);        
	}
	
	void Awake () 
	{
        alpha_color = new Color(255.0f, 255.0f, 255.0f, 0.0f);

        if (MaskUISprite != null)
        {
            MaskUISprite.color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
            MaskUISprite.gameObject.SetActive(false);
        }
        RootFootStamp.SetActive(false);
	}

	// Use this for initialization
	void Start () 
	{
	}
}

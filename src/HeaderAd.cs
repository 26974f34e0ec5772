/*
 * Plays the confirm sound and shows an interstitial ad when the header ad is tapped, picking the
 * ad source by OnAppPass_.
 */
using UnityEngine;

public class HeaderAd : MonoBehaviour 
{
    public AudioClip SEKettei = null;
    private bool OnAppPass_;

    void Awake()
    {
        OnAppPass_ = false;
    }

    // Use this for initialization
    void Start () 
    {
    }

    // Update is called once per frame
    void Update () 
    {
    }

    public void OnClickHeaderAd()
    {
        TinyAudio.PlaySE(SEKettei);
        if (OnAppPass_)
        {
            SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowInterStitial();
        }
        else
        {
            // The sound has already played even when no ad is ready, because it comes before this
            // check.
            if (!FiveAdHelper.IsReadyForInterstitial())
                return;

            // Ad sound follows the user's BGM option.
            FiveAdHelper.EnableSound(UserData.Instance.userOption.enableBGM);
            FiveAdHelper.ShowInterstitial();
        }
    }
}

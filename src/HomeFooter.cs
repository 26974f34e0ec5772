/*
 * Handles the home footer's collection, option, friend and shop buttons. All of them share
 * isPlaying_ as one lock: it is set on tap and cleared by PlayEnd through each dialog's completion
 * callback, so only one footer action runs at a time. The collection button never clears the lock,
 * since it ends in a scene load. The shop path also turns on homeCollider and pauses ad loading
 * until the shop dialog closes.
 */
using UnityEngine;

public class HomeFooter : MonoBehaviour
{
    public AudioClip SEKettei = null;
    public GameObject homeCollider;

    // ダイアログ表示のフラグ.
    public bool isPlaying_;

    public GameObject ShopIcon;
    public GameObject DummyIcon;

    // アンロック準備
    private bool OnAppPass_;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // アンロック準備
        OnAppPass_ = false;

        {
            // Exactly one of the two icons is active, chosen by OnAppPass_.
            if (OnAppPass_)
            {
                DummyIcon.SetActive(true);
                ShopIcon.SetActive(false);
            }
            else
            {
                DummyIcon.SetActive(false);
                ShopIcon.SetActive(true);
            }
        }


        isPlaying_ = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// コレクションボタンに対するイベント.
    /// </summary>
    public void OnClickCollectionButton()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        // The transition plays first, and the scene loads only in its finish callback.
        SingletonMonoBehaviour<TransitionCollider>.Instance.Play(TransationFinishCollectionRoom);
    }
       
    private void TransationFinishCollectionRoom()
    {
        // Banner ads are hidden and destroyed before leaving the scene unless OnAppPass_ is set.
        if (!OnAppPass_)
        {
            AdMobManager.Instance.AdHide();
            AdMobManager.Instance.AdDestroy();
        }
		
        FiveAdHelper.StopLoading();
		
        Application.LoadLevel("Collection");
    }

    /// <summary>
    /// オプションボタンに対するイベント.
    /// </summary>
    public void OnClickOptionButotn()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowOptionDialog(PlayEnd);
    }

    /// <summary>
    /// フレンドボタンに対するイベント.
    /// </summary>
    public void OnClickFriendButton()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        // When not logged in, the friend list is not opened; a notice dialog appears instead, and
        // closing it also releases the lock.
        if (FB.IsLoggedIn)
        {
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowFriendListDialog(ShowComplete);
        }
        else
        {
            MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();
            detail.title = string.Empty;
            detail.message = "[000000]Facebookにログインするにゃ";

            detail.type = MenuCommonDialog.ButtonType.OKOnly;
            detail.onCloseComplete = ShowComplete;
            detail.position = -300f;
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
        }
    }
    
    // 一旦でボタン連打を防ぐ
    private void ShowComplete()
    {
        PlayEnd();
    }

    /// <summary>
    /// ショップボタンに対するイベント.
    /// </summary>
    public void OnClickShopButton()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        // Stays active while the shop is open; CloseShopDialog turns it off again.
        homeCollider.SetActive(true);

        FiveAdHelper.StopLoading();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowShopDialog(CloseShopDialog);
    }

    /// <summary>
    /// ショップダイアログを閉じる
    /// </summary>
    private void CloseShopDialog()
    {
        // Gems can change in the shop, so the header is refreshed on close before the lock is
        // released and ad loading restarts.
        SingletonMonoBehaviour<HeaderGem>.Instance.UpdateGem();
        homeCollider.SetActive(false);
        PlayEnd();
        FiveAdHelper.StartLoading();
    }

    // 一旦でボタン連打を防ぐ
    private void PlayEnd()
    {
        isPlaying_ = false;
    }
}

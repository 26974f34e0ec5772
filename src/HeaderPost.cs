/*
 * Shows the unread-message badge and opens either the post dialog or a plain OK notice when there
 * are no messages. isPlaying_ blocks repeated taps until the opened dialog's close callback runs
 * ShowComplete. isGet is passed to the post dialog once and then reset. CatUpdate is an optional
 * callback that UpdateCatAmount fires.
 */
using UnityEngine;

public class HeaderPost : SingletonMonoBehaviour<HeaderPost> 
{
    public AudioClip SEKettei = null;
    public PostNoticeCount noticeCount;

    public bool isGet { get; set; }

    // ダイアログ表示のフラグ.
    public bool isPlaying_;

    public System.Action CatUpdate;

	// Use this for initialization
	void Start () 
    {
        isPlaying_ = false;
        isGet = false;

        noticeCount.value = UserData.Instance.message.unreadCount;
    }
    // Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// メッセージ件数の更新.
    /// </summary>
    public void UpdatePost(int count = 0)
    {
        int num = 0;

        // A count of 0 means re-read the stored unread count. Any other value is stored first,
        // e.g. UpdatePost(3) saves 3 and shows 3, so 0 can never be written through this method.
        if (count == 0)
        {
            num = UserData.Instance.message.unreadCount;
        }
        else
        {
            UserData.Instance.message.SetUnreadCount(count);
            num = count;
        }

        noticeCount.value = num;
    }
    
    /// <summary>
    /// ポストダイアログ表示.
    /// </summary>
    public void ShowPostDialog()
    {
        if (isPlaying_)
            return;

        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);
	
        // The post dialog opens when there are unread messages or any messages at all; the notice
        // shows only when both counts are zero.
        if (UserData.Instance.message.unreadCount != 0
            || UserData.Instance.message.allCount != 0)         
        {
            // 遷移処理をスキップさせない
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;

            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowPostDialog(isGet, ShowComplete);

            // Reset after it is passed, so the flag applies to one opening only.
            isGet = false;
        }
        else 
        {
            MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();
            detail.title = string.Empty;

            detail.message = "[000000]メッセージはないにゃ";

            detail.type = MenuCommonDialog.ButtonType.OKOnly;
            detail.onCloseComplete = ShowComplete;
            detail.position = -300f;

            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
        }
    }
    
    // 一旦でボタン連打を防ぐ
    private void ShowComplete()
    {
        isPlaying_ = false;
    }

    public void UpdateCatAmount()
    {
        // Without a subscriber the call does nothing.
        if (CatUpdate != null)
            CatUpdate();
    }
}

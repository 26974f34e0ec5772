/*
 * Renders one mailbox message as a row and drives the work behind its button. SettingMessage fills
 * the row from a message record; a tap marks an unread message as read on the server, waits
 * briefly, then opens a window chosen by post type. Deleting sends a delete request, shows a
 * confirmation, and on closing it reports the row to OnDelete and destroys it, which fires
 * OnReposition. Every exit path, including the Error, Maintenance and Title callbacks, goes
 * through PlayEnd, which restores escape handling, stops the connecting indicator, releases
 * OnCollider and clears isPlaying_.
 */
using UnityEngine;
using System.Collections;

public class PostContent : MonoBehaviour
{
    //効果音
    public AudioClip SEKettei;

    public UserData.MessageDetail message_
    {
        // Readable by the owner, but written only through SettingMessage; the record's postRead
        // flag is still changed in place once the server accepts the read.
        get;
        private set;
    }

    public UIButton button;
    public UILabel buttonLabel;
    public UISprite buttonSprite;
    public UILabel messageLabel;
    public UISprite iconTexture;
    public UISprite backgroundTexture;

    /// <summary>
    /// Called with true when a tap starts and with false in PlayEnd, so the owner can block input
    /// while a request or window is pending.
    /// </summary>
    public System.Action<bool> OnCollider;
    public System.Action<PostContent> OnDelete;
    public System.Action OnDeleteStart;
    public System.Action OnReposition;

    private bool isPlaying_;
    /// <summary>
    /// Set once a delete begins, so closing the message window does not call PlayEnd a second time
    /// ahead of the delete path.
    /// </summary>
    private bool isDelete_;

    public PutPostReadController putPostReadController;
    public PutPostDeteleController putPostDeteleController;

    /// <summary>
    /// A single Detail object shared by the message window and the delete confirmation, so fields
    /// set for one carry over to the other unless overwritten.
    /// </summary>
    private MenuCommonDialog.Detail windowDetail;
    
    void Start()
    {
    }
    
    void Update()
    {
    }

    //ダイアログ表示前に呼ぶメッセージ情報設定
    public void SettingMessage(UserData.MessageDetail message)
    {
        // Resets both flags and the window detail, so a reused row starts idle.
        isPlaying_ = false;
        isDelete_ = false;
        windowDetail = new MenuCommonDialog.Detail();

        message_ = message;
        string iconSprite = string.Empty;

        // The item type is compared with each known item index in turn; any value that matches
        // none gets the Undefined icon.
        if (message.itemType == TypeItem.NekoCoin.ToIndex())      iconSprite = TypeItem.NekoCoin.ToSprite();
        else if (message.itemType == TypeItem.ActionPoint.ToIndex()) iconSprite = TypeItem.ActionPoint.ToSprite();
        else if (message.itemType == TypeItem.GoldTuna.ToIndex())    iconSprite = TypeItem.GoldTuna.ToSprite();
        else if (message.itemType == TypeItem.Cat.ToIndex())         iconSprite = TypeItem.Cat.ToSprite();
        else iconSprite = TypeItem.Undefined.ToSprite();

        // Read messages get the gray board, which is the same sprite OpenContentsReadWindow
        // switches to after reading.
        backgroundTexture.spriteName = message_.postRead ? "dialog_board02_gray" : "dialog_board02";
        iconTexture.spriteName = iconSprite;
        messageLabel.text = message.title;

        ChangeButton(message_.postType);
    }
    
    //ボタン情報変更
    private void ChangeButton(int type)
    {
        string buttonName = null;
        string buttonTextureName = null;
  
        // Only Present posts get the receive label and the button_02 sprite; every other type uses
        // the open label and button_01.
        if (type == TypeMessage.Present.ToIndex())
        {
            buttonName = "もらう";
            buttonTextureName = "button_02";
        }
        else
        {
            buttonName = "ひらく";
            buttonTextureName = "button_01";
        }

        buttonLabel.text = buttonName;
        button.normalSprite = buttonTextureName;
        buttonSprite.spriteName = buttonTextureName;
    }

    //表示ボタン押下
    public void OnClickContents()
    {
        // This guard blocks double taps. It stays set until PlayEnd runs, so a tap during the
        // escape animation returns before setting it.
        if (isPlaying_) return;
        if (SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.playingEscape) return;
        isPlaying_ = true;

        TinyAudio.PlaySE(SEKettei);

        if (OnCollider != null) 
        {
            OnCollider(true);
        }

        //未読時は「PUT/post/:type/:post_id/read」通信実行→成功時ウィンドウ処理
        if (!message_.postRead)
        {
            //通信処理
            SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
            SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

            // Sends postType and postId; success continues in ContentsRead, and each failure
            // callback ends in PlayEnd.
            putPostReadController.RequestPutPostRead(message_.postType, message_.postId, ContentsRead, Error, Maintenance, Title);
        }
        //既読時はウィンドウ処理
        else 
        {
            OpenContentsReadWindow();
        }
    }
    
    //お知らせ本文既読成功
    private void ContentsRead()
    {
        // Marking the record read here means a later tap on this row skips the request and opens
        // the window directly.
        message_.postRead = true;

        SingletonMonoBehaviour<HeaderPost>.Instance.UpdateCatAmount();
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        // The coroutine is started by its name, so the string must match the method name exactly.
        StartCoroutine("OpenContentsReadWindowWait");
    }
    
    //直後に通信するとメッセージダイアログのポスト取得処理と重なるのでちょっとディレイ
    private IEnumerator OpenContentsReadWindowWait()
    {
        yield return new WaitForSeconds(0.5f);

        OpenContentsReadWindow();

        yield return null;
    }

    //種別でウィンドウ処理を分岐
    private void OpenContentsReadWindow()
    {
        backgroundTexture.spriteName = "dialog_board02_gray";

        // Only five post types are handled; GameUserItem splits further on whether the item is
        // GoldTuna.
        if (message_.postType == TypeMessage.Present.ToIndex())
        {
            OpenPresentDialog();
        }
        else if (message_.postType == TypeMessage.News.ToIndex())
        {
            OpenNewsDialog();
        }
        else if (message_.postType == TypeMessage.GameUserItem.ToIndex())
        {
            //ジェム
            if (message_.itemType == TypeItem.GoldTuna.ToIndex())
            {
                OpenGameUserItemGemDialog();
            }
            //マタタビ
            else
            {
                OpenGameUserItemOtherDialog();
            }
        }
        else if (message_.postType == TypeMessage.FacebookUserItem.ToIndex())
        {
            OpenFacebookFriendInviteDialog();
        }
        else if (message_.postType == TypeMessage.UseFree.ToIndex())
        {
            OpenFreeDialog();
        }
    }

    //プレゼントウィンドウ
    private void OpenPresentDialog()
    {
        windowDetail.messageFont = MenuCommonDialog.FontType.Dynamic;
        windowDetail.type = MenuCommonDialog.ButtonType.OKOnly;

        OpenWindowCommon();
    }

    //お知らせウィンドウ
    private void OpenNewsDialog()
    {
        windowDetail.messageFont = MenuCommonDialog.FontType.Dynamic;
        windowDetail.type = MenuCommonDialog.ButtonType.DeleteClose;

        OpenWindowCommon();
    }

    //ゲーム内アイテム(ジェム)ウィンドウ
    private void OpenGameUserItemGemDialog()
    {
        // This path skips the common window; DeleteMessage is passed as the dialog's callback.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowPostInviteCodeDialog(message_.message, message_.itemQunantity, DeleteMessage);

        PlayEnd();
    }

    //ゲーム内アイテム(マタタビ・ネコ缶)ウィンドウ
    private void OpenGameUserItemOtherDialog()
    {
        windowDetail.messageFont = MenuCommonDialog.FontType.Dynamic;
        windowDetail.type = MenuCommonDialog.ButtonType.DeleteClose;

        OpenWindowCommon();
    }

    //Facebook友達招待受諾
    private void OpenFacebookFriendInviteDialog()
    {
        windowDetail.messageFont = MenuCommonDialog.FontType.Bitmap;
        windowDetail.type = MenuCommonDialog.ButtonType.DeleteClose;

        OpenWindowCommon();
    }

    //フリー
    private void OpenFreeDialog()
    { 
        windowDetail.messageFont = MenuCommonDialog.FontType.Dynamic;
        windowDetail.type = MenuCommonDialog.ButtonType.DeleteClose;

        OpenWindowCommon();
    }

    //ウィンドウ表示
    private void OpenWindowCommon()
    {
        windowDetail.title = string.Empty;
        windowDetail.message = message_.message;
        windowDetail.onClickButtonHandler = CloseContentsReadWindow;
        windowDetail.onCloseComplete = CloseWindowCommon;
        windowDetail.position = -300f;
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(windowDetail);

        // The busy state is released as soon as the window is shown, not when it closes, so other
        // rows respond while it is open.
        PlayEnd();
    }

    //ウィンドウ閉じる
    private void CloseContentsReadWindow(MenuCommonDialog.ClickButton clickButton)
    {
        // Only the Delete button starts a delete; any other button just lets the window close.
        if (clickButton == MenuCommonDialog.ClickButton.Delete)
        {
            //削除通信・表示ボタン削除
            DeleteMessage();
        }
    }
  
    //ウィンドウ閉じた後
    private void CloseWindowCommon()
    {
        //削除ウィンドウ以外 
        if (windowDetail.type == MenuCommonDialog.ButtonType.OKOnly)
        {
            // An OKOnly window here means a Present post, so the row is removed locally with no
            // delete request.
            DeleteMessageComplete();
        }
    
        // When a delete is running, its own path calls PlayEnd later, so it is skipped here.
        if (!isDelete_) PlayEnd();
    }

    //メッセージ削除コールバック
    private void DeleteMessage()
    {
        isDelete_ = true;
        // During the escape animation no request is sent; the busy state is released and isDelete_
        // stays set.
        if (SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.playingEscape)
        {
            PlayEnd();
            return;
        }

        //連続出し禁止用
        if (OnDeleteStart != null)OnDeleteStart();

        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

        // Success goes to ContentsDelete; the error callbacks are the same three as the read
        // request.
        putPostDeteleController.RequestPutPostDelete(message_.postType, message_.postId, ContentsDelete, Error, Maintenance, Title);
    }

    //メッセージ削除通信成功
    private void ContentsDelete()
    {
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        StartCoroutine("OpenContentsDeleteWindowWait");
    }
    //直後に通信するとメッセージダイアログのポスト取得処理と重なるのでちょっとディレイ
    private IEnumerator OpenContentsDeleteWindowWait()
    {
        yield return new WaitForSeconds(0.5f);

        OpenContentsDeleteWindow();

        yield return null;
    }

    //メッセージ削除ウィンドウ表示
    private void OpenContentsDeleteWindow()
    {
        // Overwrites type and onCloseComplete on the shared detail, while onClickButtonHandler
        // keeps the value OpenWindowCommon set.
        windowDetail.title = string.Empty;
        windowDetail.messageFont = MenuCommonDialog.FontType.Bitmap;
        windowDetail.type = MenuCommonDialog.ButtonType.OKOnly;
        windowDetail.message = "[000000]メッセージを削除したにゃ";
        windowDetail.onCloseComplete = CloseContentsDeleteWindow;
        windowDetail.position = -300f;
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(windowDetail);
        PlayEnd();
    }
    //メッセージ削除ウィンドウ閉じる
    private void CloseContentsDeleteWindow()
    {
        DeleteMessageComplete();
    }

    //削除メッセージ削除コールバック
    public void DeleteMessageComplete()
    {
        // The owner is told before the object is destroyed, so it can still use this reference.
        if (OnDelete != null) OnDelete(this);

        ContentDestroy();
    }

    //オブジェクト削除
    public void ContentDestroy()
    {
        // Unity destroys the object at the end of the frame, after which OnDestroy runs.
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Runs whenever the object is destroyed, including when its parent is, so the owner can
        // re-lay out the remaining rows.
        if (OnReposition != null) OnReposition();
    }

    //システムエラー(タイトル強制遷移ウィンドウ）
    private void Title()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();

        PlayEnd();
    }

    //システムエラー（リトライ）
    private void Error()
    {
        // Passes false to the manager's Error, then releases the busy state like the other failure
        // paths.
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);

        PlayEnd();
    }

    //システムエラー（メンテナンス）
    private void Maintenance()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();

        PlayEnd();
    }

    /// <summary>
    /// Undoes what OnClickContents and the request paths set: escape handling, the indicator, the
    /// collider callback and the tap guard.
    /// </summary>
    private void PlayEnd()
    {
        SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
        SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

        if (OnCollider != null) 
        {
            OnCollider(false);
        }

        isPlaying_ = false;
    }
}

/*
 * A configurable confirm dialog. Initialize copies a Detail into the component, sets the fonts and
 * text of the two labels, and shows one of four button groups. Show then gives open and close
 * completion callbacks to the shared HomeMenuDialogBase and starts its open animation. A button
 * click plays a sound, asks the base to close, and passes the pressed button to the Detail's
 * handler. When the close animation finishes, WindowClose runs the Show callback, then the
 * Detail's close callback, and destroys the dialog. Initialize must come before Show, because
 * WindowClose reads dialogDetail.
 */
using UnityEngine;
using System;

public class MenuCommonDialog : MonoBehaviour
{
	public enum FontType
	{
		Dynamic,
		Bitmap,
	}

	public enum ButtonType
	{
		OKOnly,
		OKCancel,
		YesNo,
		DeleteClose,
	}

	public enum ClickButton
	{
		OK,
		Cancel,
		Yes,
		No,
		Delete,
	}

	/// <summary>
	/// Settings a caller fills in before Initialize. The constructor's defaults give an OK-only
	/// dialog with empty bitmap-font text, no callbacks and a z position of -200.
	/// </summary>
	public class Detail
	{
		public string title;
		public FontType titleFont;
		public string message;
		public FontType messageFont;
		public ButtonType type;
		public Action<ClickButton> onClickButtonHandler;
		public Action onCloseComplete;
		/// <summary>
		/// Used as the dialog's local z coordinate in Initialize.
		/// </summary>
		public float position;

		public Detail()
		{
			title = string.Empty;
			titleFont = FontType.Bitmap;
			message = string.Empty;
			messageFont = FontType.Bitmap;
			type = ButtonType.OKOnly;
			onClickButtonHandler = null;
			onCloseComplete = null;
			position = -200f;
		}
	}

	public AudioClip SEKettei;
	public AudioClip SECancel;
	public Font Dynamic;
	public UIFont Bitmap;
	public GameObject buttonGroupOKOnly;
	public GameObject buttonGroupOKCancel;
	public GameObject buttonGroupYesNo;
	public GameObject buttonGroupDeleteClose;
	public UILabel titleLabel;
	public UILabel messageLabel;
	public Detail dialogDetail;
	public HomeMenuDialogBase dialogBase;
	private Action OnComplete;
	/// <summary>
	/// Set by a button click and cleared when the open or close animation completes. While it is
	/// true, further clicks are ignored, so a double tap passes only one button to the handler.
	/// </summary>
	private bool isPlaying_;

	private void Start()
	{
	}

	private void Update()
	{
	}

    public void Initialize(Detail detail)
    {

		// Each field is copied into a new Detail, so later changes to the caller's object do not
		// reach this dialog. The delegates are copied as references.
		dialogDetail = new Detail();
		dialogDetail.titleFont = detail.titleFont;
		dialogDetail.title = detail.title;
		dialogDetail.messageFont = detail.messageFont;
		dialogDetail.message = detail.message;
		dialogDetail.type = detail.type;
		dialogDetail.onClickButtonHandler = detail.onClickButtonHandler;
		dialogDetail.position = detail.position;
		dialogDetail.onCloseComplete = detail.onCloseComplete;
		MenuCommonSettings();

		// With the default position, this places the dialog at (0, 0, -200) in its parent's space.
		transform.localPosition = new Vector3(0f, 0f, dialogDetail.position);
		gameObject.collider.enabled = true;
    }

	private void MenuCommonSettings()
	{
        switch (dialogDetail.titleFont)
        {
        case FontType.Bitmap:
            titleLabel.bitmapFont = Bitmap;
            break;
        case FontType.Dynamic:
            titleLabel.trueTypeFont = Dynamic;
            break;
        // Reached only for values outside the enum, which fall back to the bitmap font.
        default:
            titleLabel.bitmapFont = Bitmap;
            break;
        }
        titleLabel.text = dialogDetail.title;

        switch (dialogDetail.messageFont)
        {
        case FontType.Bitmap:
            messageLabel.bitmapFont = Bitmap;
            break;
        case FontType.Dynamic:
            messageLabel.trueTypeFont = Dynamic;
            break;
        default:
            messageLabel.bitmapFont = Bitmap;
            break;
        }
        messageLabel.text = dialogDetail.message;
        // All four groups are hidden first so that only the group matching the type is shown. A
        // type outside the enum leaves none visible.
        buttonGroupYesNo.SetActive(false);
        buttonGroupOKOnly.SetActive(false);
        buttonGroupOKCancel.SetActive(false);
        buttonGroupDeleteClose.SetActive(false);
        switch (dialogDetail.type)
        {
        case ButtonType.OKCancel:
            buttonGroupOKCancel.SetActive(true);
            break;
        case ButtonType.YesNo:
            buttonGroupYesNo.SetActive(true);
            break;
        case ButtonType.OKOnly:
            buttonGroupOKOnly.SetActive(true);
            break;
		case ButtonType.DeleteClose:
			buttonGroupDeleteClose.SetActive(true);
			break;
        default:
            break;
        }
	}

	public void Show(Action onComplete = null)
	{
		this.OnComplete = onComplete;

		// Both callbacks are assigned before ShowStart so the base can call them when its
		// animations complete.
		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;
		dialogBase.ShowStart();
	}

	private void WindowOpen()
	{
		isPlaying_ = false;
	}

	/// <summary>
	/// On close, the Show callback runs first, then the Detail's close callback, then the object is
	/// destroyed. Both callbacks therefore run while the dialog still exists.
	/// </summary>
	private void WindowClose()
	{
		if (OnComplete != null)
		{
			OnComplete();
		}
        if (dialogDetail.onCloseComplete != null)
        {
            dialogDetail.onCloseComplete();
        }
		gameObject.collider.enabled = false;
		isPlaying_ = false;
		Destroy(gameObject);
	}

	/// <summary>
	/// True only when Initialize has run and a click handler was supplied. The click methods use it
	/// to skip the handler call while still closing the dialog.
	/// </summary>
	public bool isValidButtonHandlerParam()
	{
        if (dialogDetail != null && dialogDetail.onClickButtonHandler != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every click method follows this pattern: ignore the click while busy, play a sound, request
	/// the close, then call the handler with the button. The handler is called once the close has
	/// been requested.
	/// </summary>
	public void OnClickOK()
	{
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		dialogBase.OnClickClose();
		if (isValidButtonHandlerParam() == false)
		{
			return;
		}
		dialogDetail.onClickButtonHandler(ClickButton.OK);
	}

	/// <summary>
	/// Uses the cancel sound, as OnClickNo does. OK, Yes and Delete use the confirm sound.
	/// </summary>
	public void OnClickCancel()
	{
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE(SECancel);
		dialogBase.OnClickClose();
		if (isValidButtonHandlerParam() == false)
		{
			return;
		}
		dialogDetail.onClickButtonHandler(ClickButton.Cancel);
	}

	public void OnClickYes()
	{
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		dialogBase.OnClickClose();
		if (isValidButtonHandlerParam() == false)
		{
			return;
		}
		dialogDetail.onClickButtonHandler(ClickButton.Yes);
	}

	public void OnClickNo()
	{
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE(SECancel);
		dialogBase.OnClickClose();
		if (isValidButtonHandlerParam() == false)
		{
			return;
		}
		dialogDetail.onClickButtonHandler(ClickButton.No);
	}

    /// <summary>
    /// Plays the confirm sound, like OK and Yes, and passes Delete to the handler.
    /// </summary>
    public void OnClickDelete()
    {
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		dialogBase.OnClickClose();
		if (isValidButtonHandlerParam() == false)
		{
			return;
		}
		dialogDetail.onClickButtonHandler(ClickButton.Delete);
    }
}

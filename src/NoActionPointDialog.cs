/*
 * A prompt to restore action points for a price. Start fills the labels with the player's maximum
 * action points and the price from master data. Show stores the completion, yes, no and close
 * callbacks and starts the HomeMenuDialogBase animation. Ads are requested when the opening
 * finishes and hidden on close. OK and NG each put the yes or no callback into Execute, and
 * WindowClose runs the completion callback, Execute, then the close callback before destroying the
 * object.
 */
using UnityEngine;
using System;

public class NoActionPointDialog : MonoBehaviour
{
	public AudioClip SEKettei;
	public HomeMenuDialogBase dialogBase;
	public float zPosition;
	private Action OnComplete = null;
	private Action OnClose = null;
	private Action YesClick = null;
	private Action NoClick = null;
	private Action Execute = null;
	public UILabel noActionPointLabel1;
	public UILabel noActionPointLabel2;
	public UILabel noActionPointLabel3;
	public UILabel needGemLabel;

	private bool isPlaying_;
	private bool OnAppPass_;


	void Start()
	{
		Initialize();

    }

    void Update()
    {
    }

    private void Initialize()
    {
		OnAppPass_ = false;
		transform.localPosition = new Vector3(0f, 0f, zPosition);
		gameObject.collider.enabled = true;

		// Cleared so that closing without a button click runs neither the yes nor the no callback.
		Execute = null;
		noActionPointLabel1.text = "[E85D86]行動力[000000]が足りないのにゃ…。\n[E85D86]行動力[000000]を回復するには";
		noActionPointLabel2.text = "[000000]が必要なのにゃ！";
		// Prints the maximum with general formatting, so an integer 5 shows as 5.
		noActionPointLabel3.text = string.Format("[E85D86]行動力[000000]を[E85D86]{0:G}[000000]に回復するかにゃ？" , UserData.Instance.actionPointMax);
		needGemLabel.text = "[FF8C00]" + MasterData.payment.actionPoint.price.ToString();
    }

	public void Show(Action onComplete = null , Action yesClick = null , Action noClick = null , Action onclose = null)
	{
		OnComplete = onComplete;
		YesClick = yesClick;
		NoClick = noClick;
		OnClose = onclose;
		dialogBase.OnCompleteScaleUp = WindowOpen; // ウィンドウを開いたあとの処理.
		dialogBase.OnCompleteScaleDown = WindowClose; // ウィンドウを閉じたあとの処理.
		dialogBase.ShowStart();	// ウィンドウ表示開始
	}

	private void WindowOpen()
	{
		isPlaying_ = false;
		if (OnAppPass_) {
			SingletonMonoBehaviour<MitanexAdManager>.Instance.ShowBanner();
		}
		else {
			AdMobManager.Instance.SetTarget(AdMobManager.AdMobData.Target.menu);
			AdMobManager.Instance.Request();
		}
	}

	private void WindowClose()
	{
		if (OnComplete != null)
		{
			OnComplete();
		}

		if (Execute != null)
		{
			Execute();
		}

		if (OnClose != null) {
			OnClose();
		}

		if (OnAppPass_) {
			SingletonMonoBehaviour<MitanexAdManager>.Instance.HideContent();
		}
		else {
			AdMobManager.Instance.AdHide();
		}

		gameObject.collider.enabled = false;
		Destroy(gameObject);
	}

	public void OnClickOK() {
        if (isPlaying_)
        {
            return;
        }
        isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);
		Execute = YesClick;
		dialogBase.OnClickClose();
	}

	/// <summary>
	/// No sound plays on this path, and isPlaying_ stays true until the object is destroyed.
	/// </summary>
	public void OnClickNG() {
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		Execute = NoClick;
		dialogBase.OnClickClose(true);
	}
}

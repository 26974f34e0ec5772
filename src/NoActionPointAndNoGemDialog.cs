/*
 * A purchase prompt for when a resource runs short. The caller must call Initialize, because Start
 * is empty; it positions the dialog, picks the first line of text from the given state and shows
 * the action-point price from master data. Show stores four callbacks and starts the
 * HomeMenuDialogBase animation. OK or NG records which callback to run. WindowClose then runs the
 * completion callback, that choice and the close callback, before hiding the ad and destroying the
 * dialog.
 */
using UnityEngine;
using System;

public class NoActionPointAndNoGemDialog : MonoBehaviour
{
	public enum state{
		actionpointwindow,
		stageunlock,
		stagesetting,
	};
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
	/// <summary>
	/// Chooses between the two ad managers on open and close. Initialize sets it to false, so the
	/// AdMob branch is taken.
	/// </summary>
	private bool OnAppPass_;


	void Start()
	{

	}

	void Update()
	{
	}

	public void Initialize(state state)
	{
		transform.localPosition = new Vector3(0f, 0f, zPosition);
		gameObject.collider.enabled = true;
		OnAppPass_ = false;

		Execute = null;
		string noActionPointText = null;
		switch (state) {
		case state.actionpointwindow:
			noActionPointText = "[E85D86]行動力[000000]を回復するには";
			break;
		case state.stageunlock:
			noActionPointText = "[000000]すてーじをアンロックするには";
			break;
		case state.stagesetting:
			noActionPointText = "[E85D86]金のまぐろ[000000]が足りないのにゃ…。\n[E85D86]行動力[000000]を回復するには";
			break;
		}
		noActionPointLabel1.text = noActionPointText;
		noActionPointLabel2.text = "[000000]が必要なのにゃ！";
		noActionPointLabel3.text = "[000000]を購入するかにゃ？";
		needGemLabel.text = "[FF8C00]" + MasterData.payment.actionPoint.price.ToString();
	}

	public void Show(Action onComplete = null , Action yesClick = null , Action noClick = null , Action onClose = null)
	{
		OnComplete = onComplete;
		YesClick = yesClick;
		NoClick = noClick;
		OnClose = onClose;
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

	public void OnClickOK()
	{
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
	/// Declines without a sound and passes true to OnClickClose. Execute becomes the no callback,
	/// which runs in WindowClose between the other two callbacks.
	/// </summary>
	public void OnClickNG()
	{
		if (isPlaying_) {
			return;
		}
		isPlaying_ = true;
		Execute = NoClick;
		dialogBase.OnClickClose(true);
	}
}

/*
 * Shows a notice for an invite code reward. PostInviteCodeSettings fills in the message and the
 * gem label and stores an optional handler for the × button. Show starts the open animation. A tap
 * on × runs that handler right away and then closes the dialog; the close animation runs
 * OnComplete and destroys the object.
 */
using UnityEngine;
using System;

//システムからのお便りダイアログ
public class PostInviteCodeDialog : MonoBehaviour {

	//SE
	public AudioClip SEKettei;

	//ダイアログ
	public HomeMenuDialogBase dialogBase;

	//照準重なりへの対応
	public float zPosition = 0;

	//OnComplete
	private Action OnComplete = null;

	//========PostInviteCodeDialogパーツ=========
	//messageLabel
	public UILabel messageLabel;
	//gemLabel
	public UILabel gemLabel;
	//×ボタン押下時のメソッドが格納
	private Action deleteClick_ = null;

	//再生中フラグ trueで再生中 falseで停止中
	public bool isPlaying_ = false;

	//Start
	void Start() {
		Initialize();
	}

	//Update
	void Update() {
	}


	//未承認招待コード受け取り用PostDialog設定
	public void PostInviteCodeSettings(string message, int gem, Action deleteClick = null) {
		//メッセージ
		messageLabel.text = message;
		//報酬表示
		gemLabel.text = "[FF8C00]" + gem.ToString();
		//×
		deleteClick_ = deleteClick;
	}

	//初期化
	void Initialize() {
		//照準重なり暫定対応
		transform.localPosition = new Vector3(0, 0, zPosition);
		//コライダー
		this.gameObject.collider.enabled = true;
	}
	//ダイアログの作成
	public void Show(Action onComplete = null) {
		// The hooks are set before ShowStart so that the end of each animation reaches WindowOpen
		// and WindowClose.
		OnComplete = onComplete;

		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;

		dialogBase.ShowStart();
	}

	//ダイアログが開かれた時
	private void WindowOpen() {
		// Taps are accepted only after the open animation has finished.
		isPlaying_ = false;
	}

	//ダイアログが閉じられた時
	private void WindowClose() {
		if(OnComplete != null) {
			OnComplete();
		}
		// Turned off before the deferred Destroy so no further touches reach the dialog.
		this.gameObject.collider.enabled = false;
		UnityEngine.Object.Destroy(this.gameObject);
	}

	//クローズヴオタンが押された時(x)
	public void OnClickDelete() {
		//再生中か
		if (isPlaying_) {
			return;
		}
		// Blocks a second tap while the close animation plays.
		isPlaying_ = true;

		TinyAudio.PlaySE(SEKettei);

		if (deleteClick_ != null) {
			// Runs at tap time, before the close animation, whereas OnComplete waits for
			// WindowClose.
			deleteClick_();
		}
		dialogBase.OnClickClose(false);
	}
}

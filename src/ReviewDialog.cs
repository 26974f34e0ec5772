/*
 * Asks the player to leave a review. Pressing OK stores OpenReview and closes the dialog. After
 * the close animation, WindowClose runs OnComplete, OnClose and then OnReview, so the store URL
 * opens only when OK was pressed. The object is destroyed afterwards.
 */
using UnityEngine;
using System;

//レビューページに飛ぶためのダイアログ
public class ReviewDialog : MonoBehaviour {

	//SE
	public AudioClip SEKettei;

	//ダイアログ
	public HomeMenuDialogBase dialogBase;

	//照準重なりへの対応
	public float zPosition = 0;

	//OnComplete
	private Action OnComplete = null;
	//nullでない場合ダイアログクローズ
	private Action OnClose = null;

	//オープンレビュー
	private Action OnReview = null;

	//再生中フラグ
	private bool isPlaying_ = false;

	//Start
	void Start() {
		Initialize();
	}

	//Update
	void Update() {
	}

	//初期化
	void Initialize() {
		//照準重なり暫定対応
		transform.localPosition = new Vector3(0, 0, zPosition);
		//コライダー
		this.gameObject.collider.enabled = true;

	}

	//ダイアログの作成
	public void Show(Action onComplete = null, Action onClose = null) {
		OnComplete = onComplete;
		OnClose = onClose;
		// Reset so that only an OK press leads to opening the store.
		OnReview = null;
		//イベントの登録
		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;

		dialogBase.ShowStart();
	}

	//ダイアログが開かれた時
	private void WindowOpen() {
		isPlaying_ = false;
	}

	//ダイアログが閉じられた時
	private void WindowClose() {
		if(OnComplete != null) {
			OnComplete();
		}

		if (OnClose != null)
		{
			OnClose();
		}

		// Runs after the other callbacks and only when OnClickOK set it.
		if(OnReview != null) {
			OnReview();
		}

		this.gameObject.collider.enabled = false;
		UnityEngine.Object.Destroy(this.gameObject);
	}

	//OKボタンが押された時
	public void OnClickOK() {
		//再生中か
		if (isPlaying_) {
			return;
		}
		// Blocks repeated taps once OK has been handled.
		isPlaying_ = true;
		TinyAudio.PlaySE(SEKettei);


		OnReview = OpenReview;
		dialogBase.OnClickClose(false);
	}

	//レビュー画面へ遷移
	private void OpenReview() {
		// Opens the store link taken from GameData.
		Application.OpenURL(GameData.Instance.linkStoreURL);
	}
}

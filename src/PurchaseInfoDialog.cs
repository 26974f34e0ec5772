/*
 * Shows purchase information fetched from the server. When the open animation ends, it locks
 * escape, shows the connecting indicator and calls getPurchaseInfoController. On success the two
 * labels are filled from the controller's fields. Error, maintenance and title results go to the
 * dialog manager. Every result and the close itself end in PlayEnd, and closing runs both
 * callbacks before destroying the object.
 */
using UnityEngine;
using System;

//課金ダイアログ
public class PurchaseInfoDialog : MonoBehaviour {

	//SE
	public AudioClip SEKettei;

	//ダイアログ
	public HomeMenuDialogBase dialogBase;

	//照準重なりへの対応
	public float zPosition = 0;

	//=====他のクラスから設定されるため、スクリプトには一見使われているように見えないプロパティ定義=====//
	//OnComplete
	private Action OnComplete_ = null;
	//nullでない場合ダイアログクローズ
	private Action OnClose = null;
	//=====GameDatasを取得するコンポーネント=====//
	//課金情報取得用のコンポーネント
	public GetPurchaseInfoController getPurchaseInfoController;

	//========課金ダイアログパーツ=========
	//金マグロ　
	public UILabel goldTuna;
	//初回課金で貰える金マグロ
	public UILabel goldTunaFree;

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
		//ラベルをブランクに
		goldTuna.text = null;
		// The labels stay blank until GetPurchaseInfoComplete writes the server values.
		goldTunaFree.text = null;
	}

	//ダイアログの作成
	public void Show(Action onComplete = null, Action onClose = null) {
		OnComplete_ = onComplete;
		OnClose = onClose;

		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;

		dialogBase.ShowStart();
	}

	//ダイアログが開かれた時
	private void WindowOpen() {
		
		// Set for the length of the request; PlayEnd clears it.
		isPlaying_ = true;
		//エラーダイアログを閉じられないように設定
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
		//コネクト開始
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal);

		// Exactly one of the four handlers is passed the result, and each of them ends in PlayEnd.
		getPurchaseInfoController.RequestGetPurchaseInfo(GetPurchaseInfoComplete, Error, Maintenance, Title);
	}

	//課金情報の取得が成功した時
	private void GetPurchaseInfoComplete() {
		//課金情報をダイアログに反映
		goldTuna.text = getPurchaseInfoController.purchaseGoldTuna.ToString();
		// The values are read from the controller, which the request fills before calling back.
		goldTunaFree.text = getPurchaseInfoController.purchaseGoldTunaFree.ToString();

		PlayEnd();
	}

	//ダイアログが閉じられた時
	private void WindowClose() {
		if(OnComplete_ != null) {
			OnComplete_();
		}

		if (OnClose != null)
		{
			OnClose();
		}

		this.gameObject.collider.enabled = false;
		// PlayEnd here also stops the indicator if the dialog closes while a request is still
		// pending.
		PlayEnd();
		UnityEngine.Object.Destroy(this.gameObject);
	}

	//タイトル画面へ遷移する
	private void Title() {
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
		PlayEnd();
	}

	//エラー
	private void Error() {
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
		PlayEnd();
	}

	//メンテナンスエラー
	private void Maintenance() {
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
		PlayEnd();
	}

	private void PlayEnd() {
		//エラーダイアログを閉じられるように設定
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		//コネクト終了
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		//動作ストップ
		isPlaying_ = false;
	}
}

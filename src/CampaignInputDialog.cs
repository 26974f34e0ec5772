/*
 * Lets the player type a serial code for the campaign given to CampaignSettings and sends it with
 * PutCampaignCodeController. isPlaying_ blocks the OK button from the tap until PlayEnd runs,
 * which happens on an empty code, on any server failure and in WindowClose. On success the dialog
 * closes itself, and the thank-you notice waits in getItemProcess_ until WindowClose runs it.
 */
using UnityEngine;
using System;

public class CampaignInputDialog : MonoBehaviour
{
	public AudioClip SEKettei;
	public UILabel inputCampaignCode; // キャンペーンコード入力ラベル
	public UILabel boardMessage; // メッセージボード入力ラベル
	public HomeMenuDialogBase dialogBase;
	public float zPosition;
	private Action OnComplete_;
	private Action OnClose;
	private Action getItemProcess_;
	private bool isPlaying_;	//ボタンを受付制御
	public PutCampaignCodeController putCampaignCodeController; // キャンペーンAPI接続
	/// <summary>
	/// Campaign id from CampaignSettings, sent with the code; it stays 0 until that call.
	/// </summary>
	private int id_;

	// Use this for initialization
	void Start ()
	{
		Initialize ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Call before OK can be pressed, since it sets id_ and clears the input label.
	/// </summary>
	public void CampaignSettings (int campaignid)
	{
		id_ = campaignid;
		inputCampaignCode.text = string.Empty;
		boardMessage.text = "[000000]" + "シリアルコードを入力して\n" 
			+ "[FF0000]" + "報酬" + "[000000]" + "をゲットにゃ！";
	}

	//! @brief 初期化
	void Initialize ()
	{
		
		transform.localPosition = new Vector3 (0.0f, 0.0f, zPosition);
		gameObject.collider.enabled = true;	//誤タップ防止用
	}

	public void Show (Action onComplete = null, Action onClose = null)
	{
		OnComplete_ = onComplete;
		OnClose = onClose;
		
		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;
		dialogBase.ShowStart ();
	}
	
	void WindowOpen ()
	{
		isPlaying_ = false;
	}
	
	void WindowClose ()
	{
		if (OnComplete_ != null) {
			OnComplete_ ();
		}
		if (OnClose != null) {
			OnClose ();
		}
		if (getItemProcess_ != null) {
			getItemProcess_ ();
		}
		gameObject.collider.enabled = false;

		// PlayEnd here restores isEscape and stops the indicator even when the close follows a
		// successful request.
		PlayEnd ();
		Destroy (gameObject);
	}

	//! @brief OKボタン
	public void OnClickSend ()
	{
		if (isPlaying_) {
			return;
		}

		isPlaying_ = true;

		TinyAudio.PlaySE (SEKettei);

		//シリアルコード入力コメントを表示
		if (string.IsNullOrEmpty (inputCampaignCode.text)) {
			// An empty label stops before any request, and the notice's close only releases the
			// lock through CampaignCodeUsed.
			MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
			detail.title = string.Empty;
			detail.message = "[000000]" + "シリアルコードを入力するにゃ";
			detail.type = MenuCommonDialog.ButtonType.OKOnly;
			detail.onCloseComplete = CampaignCodeUsed;
			detail.position = -300f;
			
			HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
			return;
		} 
		
		// Back navigation stays off and the indicator runs until GetItem, Error, Maintenance or
		// Title handles the reply.
		HomeMenuDialogManager.Instance.isEscape = false;
		ConnectingIndicator.Instance.Play (ConnectingIndicator.Type.Normal, false);
		
		putCampaignCodeController.RequestPutCampaignCode (id_, inputCampaignCode.text
		                                                  , GetItem, Error, Maintenance, Title);

	}

	void CampaignCodeUsed ()
	{
		PlayEnd ();
	}

	//! @brief コード入力完了、アイテムをゲットしました
	//! OKは何かを受け取る
	void GetItem ()
	{
		HomeMenuDialogManager.Instance.isEscape = true;
		ConnectingIndicator.Instance.Stop ();
		
		// The thank-you notice is stored rather than shown, so WindowClose opens it only after
		// this dialog has scaled down.
		getItemProcess_ = OpenGetItem;
		dialogBase.OnClickClose (false);
	}
	
	void OpenGetItem ()
	{
		MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
		detail.title = string.Empty;
		detail.message = "[000000]" + "シリアルコードを入力して\nくれてありがとうにゃ！\n"
			+ "メッセージから"
			+ "プレゼント" + "を\n受け取るのにゃ"
			;
		detail.type = MenuCommonDialog.ButtonType.OKOnly;
		detail.position = -300f;
		
		HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
	}

	//! @brief タイトルに戻る
	void Title ()
	{
		HomeMenuDialogManager.Instance.Title ();
		PlayEnd ();
	}
	
	//! @brief エラー
	void Error ()
	{
		bool isError = false;
		string errorMessage = null;
		
		// id_error and id_limit share one message, code_error and code_used each get their own,
		// and any other type goes to the manager's common error.
		switch (putCampaignCodeController.errorType) {
		case PutCampaignCodeController.ErrorType.id_error:
			errorMessage = "[000000]"
				+ "そのキャンペーンはやって\nいないみたいだにゃ\n"
					+ "もう一度キャンペーンの\n内容を確認して欲しいにゃ";
			break;
		case PutCampaignCodeController.ErrorType.id_limit:
			errorMessage = "[000000]" 
			+ "そのキャンペーンはやって\nいないみたいだにゃ\n"
			+ "もう一度キャンペーンの\n内容を確認して欲しいにゃ";
			break;
		case PutCampaignCodeController.ErrorType.code_error:
			errorMessage = "[000000]" 
			+ "そのシリアルコードは\n存在しないのにゃ\n"
			+ "シリアルコードを\n見直してみて欲しいにゃ";
			break;
		case PutCampaignCodeController.ErrorType.code_used:
			errorMessage = "[000000]" 
			+ "そのシリアルコードは\nすでに使われているのにゃ";
			break;
		default: // unknow
			isError = true;	//共通
			break;
		}
		
		if (isError) {
			HomeMenuDialogManager.Instance.Error (false);
		} else {
			//エラー表示
			MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
			detail.title = string.Empty;
			detail.message = errorMessage;
			detail.type = MenuCommonDialog.ButtonType.OKOnly;
			detail.position = -300f;
			
			HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
		}

		// The lock is released in each case, so the dialog stays open and the player can fix the
		// code and press OK again.
		PlayEnd ();
	}
	
	//! @brief メンテナンス
	void Maintenance ()
	{
		HomeMenuDialogManager.Instance.Maintenance ();
		PlayEnd ();
	}
	
	//! @brief プレイ終了
	void PlayEnd ()
	{
		HomeMenuDialogManager.Instance.isEscape = true;
		ConnectingIndicator.Instance.Stop ();
		isPlaying_ = false;
	}
}

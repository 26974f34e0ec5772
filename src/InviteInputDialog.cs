/*
 * Shows the player's own invite code, shares it through LINE, Twitter or Facebook, and sends a
 * friend's invite code to the server. Every button is gated by isPlaying_, which stays set across
 * the whole share, message dialog or server request. It is cleared only in PlayEnd, the shared
 * exit that also restores the menu's escape and stops the connecting indicator. A Facebook invite
 * first sends the invited list to the server and then shows a confirmation. A successful code
 * entry closes this dialog and, after the close callbacks, opens a completion message that
 * refreshes the header coin display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InviteInputDialog : MonoBehaviour
{
	//SE設定
	public AudioClip SEKettei;
	//招待IDラベル
	public UILabel myInviteCode;
	//入力用コード
	public UILabel inputInviteCode;
	//掲示板メッセージ欄
	public UILabel boardMessage;
	//ウィンドウオープンクローズ管理
	public HomeMenuDialogBase dialogBase;
	//Z座標
	public float zPosition;
	//アニメーション終了時処理
	private System.Action OnComplete_;
	//ウィンドウが閉じきったら呼ばれる
	private System.Action OnClose;
	//閉じきった後報酬GET
	private System.Action getItemProcess_;
	//連打防止
	private bool isPlaying_;
	//招待ログインゲットAPI用
	public PutEnterInviteCodeController putEnterInviteCodeController;
	//Facebook一括招待API用
	public PutFacebookInviteController putFacebookInviteController;
	//AdMemo/AppPass
	private bool OnAppPass_;
	// ------------------------------------------------------------------------
	// MonoBehaviour
	
	// 初期化。
	void Start () {
		Initialize();
		// InviteSettings runs after Initialize and sets OnAppPass_ to false, so every share
		// message gets the shared link appended.
		InviteSettings();
	}
	
	void Update()
	{
	}

	void InviteSettings()
	{
		// 自分の招待コードを表示
		string inviteCode = UserData.Instance.inviteCode;
		myInviteCode.text = inviteCode;
		boardMessage.text = "[000000]お友達を招待して[FF0000]報酬[000000]をゲットにゃ！";
		OnAppPass_ = false;
	}
	
	//初期設定
	void Initialize()
	{
		// 位置調整
		this.transform.localPosition = new Vector3(0.0f, 0.0f, zPosition);
		// コライダーの有効化
		this.gameObject.collider.enabled = true;


	}
	//---------------------------
	//外部呼び出し用
	//---------------------------
	/// <summary>
	/// Shows the invite input dialog.
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void Show(System.Action onComplete = null, System.Action onClose = null)
	{
		OnComplete_ = onComplete;
		OnClose = onClose;
		dialogBase.OnCompleteScaleDown = WindowClose;
		dialogBase.OnCompleteScaleUp = WindowOpen;

		dialogBase.ShowStart();
	}
	
	//コンプリート（Scale拡大後
	void WindowOpen()
	{
		isPlaying_ = false;

	}
	//コンプリート（Scale縮小後
	void WindowClose()
	{
		if(OnComplete_ != null)
		{
			OnComplete_();
		}
		if(OnClose != null)
		{
			OnClose();
		}
		// getItemProcess_ is set only by GetItem, so the completion message runs after the
		// caller's callbacks and only when a code was accepted.
		if(getItemProcess_ != null)
		{
			getItemProcess_();
		}
		// コライダーを無効化
		this.gameObject.collider.enabled = false;

		Destroy(this.gameObject);
	}
	//---------------------------
	//イベントコールバック
	//---------------------------
	/// <summary>
	/// LINE送信
	/// </summary>
	public void OnClickLINE()
	{
			if(isPlaying_)
			{
				return;
			}	
			
			isPlaying_ = true;

			TinyAudio.PlaySE(SEKettei);
			string message ;
			
			// Same message as the Twitter and Facebook paths: the player's invite code and a fixed
			// line, followed by a space and GameData's shared link when OnAppPass_ is false.
			message =  string.Format("招待ID:{0:G},みっちり爽快ぼうりんぐゲームなのにゃ！",UserData.Instance.inviteCode);
			if(OnAppPass_){
					message += "";
				}else{
					message = message + " "+ GameData.Instance.linkCommon;
			}

			// ShareComplete, and so PlayEnd, runs once the post call reports back; until then taps
			// are ignored.
			SingletonMonoBehaviour<LINEandTwitterController>.Instance.LINEPost(message, ShareComplete);
			
		}
		
		private void ShareComplete()
		{
			PlayEnd();
		}
		/// <summary>
		/// twitter送信
		/// </summary>
		public void OnClickTwitter()
		{
			if(isPlaying_)
			{
				return;
			}	
			
			isPlaying_ = true;
			
			TinyAudio.PlaySE(SEKettei);
			
			string message ;
			
			message =  string.Format("招待ID:{0:G},みっちり爽快ぼうりんぐゲームなのにゃ！",UserData.Instance.inviteCode);
			if(OnAppPass_){
				message += "";
			}else{
				message = message + " "+ GameData.Instance.linkCommon;
			}
			SingletonMonoBehaviour<LINEandTwitterController>.Instance.TwitterPost(message, ShareComplete);
			
		}
		/// <summary>
		/// FB送信
		/// </summary>
		public void OnClickFB()
		{
		if(isPlaying_)
		{
			return;
		}	
		
		isPlaying_ = true;
			
		TinyAudio.PlaySE(SEKettei);
			
		// Facebookにログインしているかどうか
		if (! FB.IsLoggedIn)
		{
			MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();
			detail.title = string.Empty;
			detail.message = "[000000]Facebookにログインするにゃ";
			detail.type = MenuCommonDialog.ButtonType.OKOnly;
			detail.onCloseComplete = NoFacebookLogin;
			detail.position = -300;
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
		}
		else
		{
			string message ;
			
			message =  string.Format("招待ID:{0:G},みっちり爽快ぼうりんぐゲームなのにゃ！",UserData.Instance.inviteCode);
			if(OnAppPass_){
				message += "";
			}else{
				message = message + " "+ GameData.Instance.linkCommon;
			}
			// The last argument is passed as null; FacebookFriendInviteComplete runs when the
			// invite flow reports back.
			SingletonMonoBehaviour<FacebookController>.Instance.FacebookFriendInvite(GameData.Instance.title, message, FacebookFriendInviteComplete, null);
		}
	}
	private void NoFacebookLogin()
	{
		PlayEnd();
	}
	// Facebook フレンド招待完了
	public void FacebookFriendInviteComplete()
	{
		// A failed invite or an empty invite list ends here without contacting the server;
		// otherwise the invited list is sent.
		if (!SingletonMonoBehaviour<FacebookController>.Instance.facebookInviteStatus || SingletonMonoBehaviour<FacebookController>.Instance.facebookInviteList.Length == 0)
		{
			PlayEnd();
		}
		else
		{
			RequestPutFacebookInvite();
		}
	}
	private void RequestPutFacebookInvite()
	{
		// Escape is blocked while the request runs; the success, error, maintenance and title
		// callbacks all restore it.
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
		// 通信中インジケータ起動
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play(ConnectingIndicator.Type.Normal, false);
		// Facebook招待情報送信
		putFacebookInviteController.RequestPutFacebookInvite(SingletonMonoBehaviour<FacebookController>.Instance.facebookInviteList, PutFacebookInviteComplete, Error, Maintenance, Title);
	}
	// Facebook招待情報送信成功時
	private void PutFacebookInviteComplete()
	{
		// メニューシーンのエスケープを解除しておく
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
		// 通信中インジケータ停止
		SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();
		
		// Started by name, so the string must match OpenInviteCompleteWindowWait; the half-second
		// wait falls after the indicator stops and before the confirmation opens.
		StartCoroutine ("OpenInviteCompleteWindowWait");
	}
	private IEnumerator OpenInviteCompleteWindowWait() {
		// 待機処理
		yield return new WaitForSeconds(0.5f);
		OpenInviteCompleteWindow();

	}
	private void OpenInviteCompleteWindow()
	{
		MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();
		detail.title = string.Empty;
		detail.message = "[000000]Facebookフレンドに\n招待メッセージを送ったにゃ";
		detail.type = MenuCommonDialog.ButtonType.OKOnly;
		// Closing the confirmation is what finally clears isPlaying_ on the Facebook path.
		detail.onCloseComplete = OpenInviteCompleteWindowEnd;
		detail.position = -300;
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
	}
	private void OpenInviteCompleteWindowEnd()
	{
		PlayEnd();
	}
	
	
	/// <summary>
	/// 招待コード送信
	/// </summary>
	public void OnClickSend()
	{
		if(isPlaying_)
		{
			return;
		}
		
		isPlaying_ = true;
			
			TinyAudio.PlaySE(SEKettei);
			
			// A player who has already entered a code, or who leaves the input empty, gets an
			// OK-only notice and no request; closing either notice ends through
			// InviteInputCodeUsed.
			if (UserData.Instance.inviteCodeInputStatus) {
				MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
				detail.title = string.Empty;
				detail.message = "[000000]招待コードは入力済みにゃ";
				detail.type = MenuCommonDialog.ButtonType.OKOnly;
				detail.onCloseComplete = InviteInputCodeUsed;
				detail.position = -300;
				SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog (detail);
			} else {
				if (string.IsNullOrEmpty (inputInviteCode.text)) {
					
					MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
					detail.title = string.Empty;
					detail.message = "[000000]招待コードを入力するにゃ";
					detail.type = MenuCommonDialog.ButtonType.OKOnly;
					detail.onCloseComplete = InviteInputCodeUsed;
					detail.position = -300;
					SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog (detail);
				} else {
					// 送信
					SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = false;
					// 通信中インジケータ起動
					SingletonMonoBehaviour<ConnectingIndicator>.Instance.Play (ConnectingIndicator.Type.Normal, false);

					// The label's text is sent unchanged; GetItem handles success, and the other
					// three callbacks end in PlayEnd as in the Facebook request.
					putEnterInviteCodeController.RequestPutEnterInviteCode(inputInviteCode.text, GetItem, Error, Maintenance, Title);
				}

			}
			
		}
		
		private void InviteInputCodeUsed()
		{
			PlayEnd();
		}
		
		/// <summary>
		/// Unlike PlayEnd, this leaves isPlaying_ set, so no button can start another action while
		/// the dialog closes; setting getItemProcess_ before OnClickClose makes WindowClose open
		/// the completion message.
		/// </summary>
		private void GetItem()
		{
			// メニューシーンのエスケープを解除しておく
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
			// 通信中インジケータ停止
			SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

			//招待の報酬受け取り
			getItemProcess_ = OpenGetItem;
			// ウィンドウクローズ
			dialogBase.OnClickClose(false);
		}
		private void OpenGetItem()
		{
			MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail();
			detail.title = string.Empty;
			detail.message = "[000000]招待コードの入力が完了したにゃ";
			detail.type = MenuCommonDialog.ButtonType.OKOnly;
			detail.onCloseComplete = GetItemHandler;
			detail.position = -300;
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowMenuCommonDialog(detail);
		}
		private void GetItemHandler()
		{
			// Refreshes the header coin display once the completion message is closed.
			SingletonMonoBehaviour<HeaderCoin>.Instance.UpdateCoin();
		}
		private void Title()
		{
			// タイトルダイアログ表示(タイトルに戻る：強制)
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title();
			PlayEnd();
		}
		
		private void Error()
		{
			// エラーメッセージ(終了：強制)
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error(false);
			PlayEnd();
		}
		
		private void Maintenance()
		{
			// メンテナンスダイアログ表示
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance();
			PlayEnd();
		}
		/// <summary>
		/// Called on every finished, cancelled or failed path, including ones that never started
		/// the indicator.
		/// </summary>
		private void PlayEnd()
		{
			// メニューシーンのエスケープを解除しておく
			SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.isEscape = true;
			// 通信中インジケータ停止
			SingletonMonoBehaviour<ConnectingIndicator>.Instance.Stop();

			// 再連打OK
			isPlaying_ = false;
		}
}

/*
 * Asks the game server to delete one post identified by a type and an ID, then reloads the
 * returned message list and the header's unread count. RequestPutPostDelete stores the IDs and end
 * handlers, and the next Update starts the PutPostDelete coroutine through StartPutPostDelete. The
 * coroutine retries failing statuses up to Global.NETWORK_CONNECT_RETRY_COUNT times, choosing an
 * end handler into execute_ and a follow-up step into updator_. ProcessEnd clears isProcessing and
 * calls the handler.
 */
using System;
using UnityEngine;
using System.Collections;
using GameDataEditor;

/// <summary>
/// ポスト削除実行コントローラ
/// </summary>
public class PutPostDeteleController : MonoBehaviour
{
	//----------------
	//プロパティ
	//----------------
	
	/// <summary>
	/// 処理中かどうか
	/// </summary>
	public bool isProcessing { get { return this.isProcessing_; } }
	
	/// <summary>
	/// ゲームエラーコード
	/// </summary>
	public int gameErrorCode { get { return this.gameErrorCode_; } }
	
	/// <summary>
	/// ゲームエラー状態
	/// </summary>
	public bool gameErrorStatus { get { return this.gameErrorStatus_; } }
	
	//----------------
	//変数
	//----------------

	/// <summary>
	/// 更新関数
	/// </summary>
	private Action updator_;

	/// <summary>
	/// 処理中かどうか
	/// </summary>
	private bool isProcessing_ = false;

	// 画面遷移
	private int gameErrorCode_ = 0;
	/// <summary>
	/// Reset at each start and set only once all attempts are used up.
	/// </summary>
	private bool gameErrorStatus_ = false;
	
	// 終了時実行関数
	private	Action retry_;
	private	Action gameError_;
	private	Action gameMaintenance_;
	private	Action normalEnd_;
	private	Action goTitle_;
	/// <summary>
	/// Handler ProcessEnd calls once. After failed attempts it holds the last attempt's choice.
	/// </summary>
	private	Action execute_;
	
	// リクエスト用データ
	private int postType_;
	/// <summary>
	/// Both values are cast to ushort when sent, so they must fit in 0 to 65535 to reach the server
	/// as given.
	/// </summary>
	private int postId_;
	
	
	
	/// <summary>
	/// 起動時に実行
	/// </summary>
	void Awake()
	{
	}
	
	/// <summary>
	/// 初回起動を実行
	/// </summary>
	void Start()
	{
	}
	
	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update()
	{
		//====================
		//更新関数の実行
		//====================
		if (this.updator_ != null) {
			// Executes the pending step once, since each step clears updator_ on entry.
			this.updator_();
		}
	}
	
	
	/// <summary>
	/// ポスト削除API実行
	/// </summary>
	public void RequestPutPostDelete(int posttype, int postid, Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		this.postType_ = posttype;
		this.postId_ = postid;
		
		this.normalEnd_ = normal;
		this.goTitle_ = title;
		this.gameError_	= error;
		this.gameMaintenance_	= maintenance;
		this.retry_	= this.StartPutPostDelete;
		// The request is not sent here; it begins on the next Update.
		this.updator_ = this.StartPutPostDelete;
	}
	
	/// <summary>
	/// ポスト削除処理開始
	/// </summary>
	void StartPutPostDelete()
	{
		this.updator_ = null;
		// Cleared so no stale handler from an earlier run is called.
		this.execute_ = null;
		
		this.isProcessing_ = true;
		this.gameErrorStatus_ = false;
		this.gameErrorCode_ = 0;
		
		// The name string must match the coroutine method below.
		StartCoroutine ("PutPostDelete");
	}

	/// <summary>
	/// ポスト削除実行メイン処理
	/// </summary>
	IEnumerator PutPostDelete()
	{
		//チャレンジ回数
		int retryCount = Global.NETWORK_CONNECT_RETRY_COUNT;
		// Example: with a count of 2, an invalid response then a success takes retryCount from 2
		// to 1 and breaks at 1, so no error step follows.
		while (retryCount > 0) {
			//=====================
			//ポスト削除実行
			//=====================
			GameServer.Connection connection = NetworkHelper.PutPostDelete.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				FB.UserId,
				(ushort)postType_,
				(ushort)postId_
			);
			while (connection.isDone == false) {
				// Polls completion once per frame.
				yield return null;
			}
			
			// 通信できたかどうかをチェック
			if (connection.isValidResponse == true) {
				//=====================
				//レスポンスデータの取得
				//=====================
				NetworkHelper.PutPostDelete response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutPostDelete>(connection);

				//ステータスチェック
				if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.SUCCESS)
				{
					//メッセージ更新
					UserData.Instance.message.Import(response.PostList);
					//ヘッダー未読件数表示も更新
					HeaderPost.Instance.UpdatePost(UserData.Instance.message.unreadCount);
					
					//エンド遷移指定
					this.execute_ = normalEnd_;
					// The message list and header count are already refreshed when normalEnd_
					// runs.
					this.updator_ = this.PutPostDeleteEnd;
					break;
					
				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_SERVER_MAINTENANCE) {

					//エンド遷移指定
					this.execute_ = goTitle_;
					this.updator_ = this.PutPostDeleteEnd;
					break;
					
				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_NEED_RELOGIN) {
					
					// 再ログインコントローラーを起動
					ReLoginController.Instance.RequestReLogin(
						this.DoRetry,
						HomeMenuDialogManager.Instance.Error,
						HomeMenuDialogManager.Instance.Maintenance,
						HomeMenuDialogManager.Instance.Title);
					
					//エンドは再ログイン完了待ち（完了待ちから終了遷移する為、ここでは遷移先をnull指定）
					this.execute_ = null;
					// DoRetry, given to ReLoginController above, reruns StartPutPostDelete with
					// the same stored type and ID.
					this.updator_ = this.ReLogin;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_ADMIN_MAINTENANCE) {
					//リトライ確認
					this.execute_ = gameMaintenance_;
					// Without a break, admin maintenance is sent again on the next pass.
					this.gameErrorCode_ = (int)response.Status;
					
				} else {
					//リトライ確認
					this.execute_ = gameError_;
					this.gameErrorCode_ = (int)response.Status;
				}
				
			} else {
				//リトライ確認
				this.execute_ = gameError_;
				// Code recorded when the response fails the validity check.
				this.gameErrorCode_ = 9999;
			}

			//次は無いので、解放しておく
			connection = null;

			retryCount--;
		}

		// リトライ回数終了
		if (retryCount <= 0) {
			// Reached only after every attempt failed without a break.
			this.updator_ = this.ShowGameError;
		}
	}
	
	/// <summary>
	/// ポスト削除終了
	/// </summary>
	void PutPostDeleteEnd()
	{
		this.updator_ = null;
		
		// 使い回されないように変数クリア
		this.retry_				= null;
		
		// retry_ is already null here, so the handler can't restart this request through DoRetry.
		this.ProcessEnd();
	}
	
	/// <summary>
	/// 再ログイン待ち
	/// </summary>
	void ReLogin()
	{
		// isProcessing stays true while waiting for relogin to call DoRetry.
		this.updator_ = null;
	}
	
	/// <summary>
	/// リトライの実行
	/// </summary>
	public void DoRetry()
	{
		if (this.retry_ != null) {
			this.retry_();
		}
	}
	
	/// <summary>
	/// 処理終了
	/// </summary>
	void ProcessEnd()
	{
		// Cleared first so the handler sees the run as finished.
		this.isProcessing_ = false;

		if (this.execute_ != null) {
			this.execute_();
		}
	}
		
	/// <summary>
	/// ゲームエラー表示遷移
	/// </summary>
	void ShowGameError()
	{
		this.updator_ = null;
		
		// Set before ProcessEnd so the error or maintenance handler can read it.
		this.gameErrorStatus_ = true;
		
		this.ProcessEnd();
	}
}

/*
 * Sends an energy gift request to the game server and reports the result through callbacks and
 * polled properties, driven one step per frame. RequestPutGiveEnergy stores the recipient list and
 * end handlers, then the next Update starts the PutGiveEnergy coroutine. The coroutine stores the
 * chosen handler in execute_ and the next step in updator_. Update runs that step once, and each
 * step clears updator_ before acting. Success and server maintenance end through PutGiveEnergyEnd,
 * a relogin status hands DoRetry to ReLoginController, and running out of attempts ends through
 * ShowGameError. Callers can poll isProcessing, gameErrorStatus and gameErrorCode.
 */
using System;
using UnityEngine;
using System.Collections;
using GameDataEditor;

/// <summary>
/// エネルギー贈与実行コントローラ
/// </summary>
public class PutGiveEnergyController : MonoBehaviour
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
	/// Set true only by ShowGameError after every attempt has failed, and reset at each start, so
	/// it always reflects the latest run.
	/// </summary>
	private bool gameErrorStatus_ = false;
	
	// 終了時実行関数
	private	Action retry_;
	private	Action gameError_;
	private	Action gameMaintenance_;
	private	Action normalEnd_;
	private	Action goTitle_;
	/// <summary>
	/// Handler that ProcessEnd calls once at the end. Null means nothing is called, as during the
	/// relogin wait.
	/// </summary>
	private	Action execute_;
	
	
	// リクエストパラメータ
	private NetworkHelper.PutGiveEnergy.PostList[] postList_;

	
	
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
			// Every step assigned here nulls updator_ first, so each one runs on a single frame
			// only.
			this.updator_();
		}
	}
	
	
	/// <summary>
	/// エネルギー贈与API実行
	/// </summary>
	/// <param name="list">贈与先リスト</param>
	public void RequestPutGiveEnergy(NetworkHelper.PutGiveEnergy.PostList[] list,
		Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		this.postList_ = list;
		this.normalEnd_ = normal;
		this.goTitle_ = title;
		this.gameError_	= error;
		this.gameMaintenance_	= maintenance;
		// Lets DoRetry restart the same request with the stored list after a relogin. The normal
		// or maintenance end clears it.
		this.retry_	= this.StartPutGiveEnergy;
		// Nothing is sent inside this call; the request begins when the next Update runs
		// StartPutGiveEnergy.
		this.updator_ = this.StartPutGiveEnergy;
	}
	
	/// <summary>
	/// エネルギー贈与処理開始
	/// </summary>
	void StartPutGiveEnergy()
	{
		this.updator_ = null;
		// Cleared so ProcessEnd calls nothing unless this run's coroutine picks a handler.
		this.execute_ = null;

		this.isProcessing_ = true;
		this.gameErrorStatus_ = false;
		this.gameErrorCode_ = 0;
		
		// Started by name, so the string must match the coroutine method's name exactly.
		StartCoroutine ("PutGiveEnergy");
	}

	/// <summary>
	/// エネルギー贈与実行メイン処理
	/// </summary>
	IEnumerator PutGiveEnergy()
	{
		//チャレンジ回数
		int retryCount = Global.NETWORK_CONNECT_RETRY_COUNT;
		// Example: with a count of 3 and three failed attempts, retryCount goes 3, 2, 1, 0 and the
		// loop ends. A break leaves it at 1 or more, which skips ShowGameError. A count of 0 sends
		// nothing and goes straight to ShowGameError with no handler.
		while (retryCount > 0) {
			//=====================
			//エネルギー贈与実行
			//=====================
			GameServer.Connection connection = NetworkHelper.PutGiveEnergy.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				FB.UserId,
				UserData.Instance.facebookNickname,
				this.postList_
			);
			while (connection.isDone == false) {
				// Yields one frame at a time until the connection reports done.
				yield return null;
			}
			
			// 通信できたかどうかをチェック
			if (connection.isValidResponse == true) {
				//=====================
				//レスポンスデータの取得
				//=====================
				NetworkHelper.PutGiveEnergy response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutGiveEnergy>(connection);

				//ステータスチェック
				if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.SUCCESS)
				{
					//エンド遷移指定
					this.execute_ = normalEnd_;
					this.updator_ = this.PutGiveEnergyEnd;
					break;
					
				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_SERVER_MAINTENANCE) {

					//エンド遷移指定
					this.execute_ = goTitle_;
					this.updator_ = this.PutGiveEnergyEnd;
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
					this.updator_ = this.ReLogin;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_ADMIN_MAINTENANCE) {
					//リトライ確認
					this.execute_ = gameMaintenance_;
					// There is no break here, so an admin maintenance status is sent again like an
					// error. The handler from the last attempt is the one ProcessEnd runs.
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
			// Reached only when no attempt broke out of the loop. The error step runs on a
			// following Update.
			this.updator_ = this.ShowGameError;
		}
	}
	
	/// <summary>
	/// エネルギー贈与終了
	/// </summary>
	void PutGiveEnergyEnd()
	{
		this.updator_ = null;
		
		// 使い回されないように変数クリア
		this.retry_				= null;
		
		this.ProcessEnd();
	}
	
	/// <summary>
	/// 再ログイン待ち
	/// </summary>
	void ReLogin()
	{
		// This only stops polling: isProcessing stays true and retry_ stays set until
		// ReLoginController calls DoRetry, which restarts the request at once.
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
		// Cleared before the handler runs, so a handler that checks isProcessing or issues a new
		// request sees this run as finished.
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
		
		// Set before ProcessEnd so the stored error or maintenance handler can read it.
		this.gameErrorStatus_ = true;
		
		this.ProcessEnd();
	}
}

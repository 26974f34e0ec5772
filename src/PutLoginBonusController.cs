/*
 * Asks the game server to grant the login bonus. On success it copies the returned login progress,
 * bonus table, coin and gem totals and cat ownership into UserData and GameData.
 * RequestPutLoginBonus only stores the end handlers and schedules StartPutLoginBonus, which Update
 * runs on the next frame to reset state and launch the PutLoginBonus coroutine. The coroutine
 * tries up to Global.NETWORK_CONNECT_RETRY_COUNT times and leaves the next step in updator_ and
 * the end handler in execute_. ProcessEnd then clears isProcessing and calls that handler.
 * getBonus tells callers whether this run reached success.
 */
using System;
using UnityEngine;
using System.Collections;
using GameDataEditor;

/// <summary>
/// ログインボーナス付与実行コントローラ
/// </summary>
public class PutLoginBonusController : MonoBehaviour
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
	
	/// <summary>
	/// ボーナスを獲得したかどうか
	/// </summary>
	public bool getBonus { get; private set; }
	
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
	/// Becomes true only when all attempts are used up, and is read by the error or maintenance
	/// handler through gameErrorStatus.
	/// </summary>
	private bool gameErrorStatus_ = false;
	
	// 終了時実行関数
	private	Action retry_;
	private	Action gameError_;
	private	Action gameMaintenance_;
	private	Action normalEnd_;
	private	Action goTitle_;
	/// <summary>
	/// Overwritten on each failed attempt, so after the attempts run out it holds the choice made
	/// by the final one.
	/// </summary>
	private	Action execute_;
	
	
	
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
			// Steps chosen inside the coroutine run here on a later frame, outside the coroutine.
			this.updator_();
		}
	}
	
	
	/// <summary>
	/// ログインボーナスAPI実行
	/// </summary>
	public void RequestPutLoginBonus(Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		this.normalEnd_ = normal;
		this.goTitle_ = title;
		this.gameError_	= error;
		this.gameMaintenance_	= maintenance;
		this.retry_	= this.StartPutLoginBonus;
		// Sending starts on the next Update. Calling this again before then only replaces the
		// stored handlers.
		this.updator_ = this.StartPutLoginBonus;
	}
	
	/// <summary>
	/// ログインボーナス処理開始
	/// </summary>
	void StartPutLoginBonus()
	{
		this.updator_ = null;
		this.execute_ = null;
		
		this.isProcessing_ = true;
		this.gameErrorStatus_ = false;
		this.gameErrorCode_ = 0;
		// Reset together with the error fields so a bonus from an earlier run isn't reported for
		// this one.
		this.getBonus = false;
		
		StartCoroutine ("PutLoginBonus");
	}
	
	/// <summary>
	/// ログインボーナス実行メイン処理
	/// </summary>
	IEnumerator PutLoginBonus()
	{
		//チャレンジ回数
		int retryCount = Global.NETWORK_CONNECT_RETRY_COUNT;
		// Each pass sends one request. Only success, server maintenance and relogin break out;
		// every other status loops until the count reaches zero.
		while (retryCount > 0) {
			//=====================
			//ログインボーナス実行
			//=====================
			GameServer.Connection connection = NetworkHelper.PutLoginBonus.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				FB.UserId
			);
			while (connection.isDone == false) {
				// Waits frame by frame; the connection object is polled, not awaited.
				yield return null;
			}
			
			// 通信できたかどうかをチェック
			if (connection.isValidResponse == true) {
				//=====================
				//レスポンスデータの取得
				//=====================
				NetworkHelper.PutLoginBonus response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutLoginBonus>(connection);
				
				//ステータスチェック
				if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.SUCCESS)
				{
					//ログインボーナス情報更新
					UserData.Instance.loginLap			= response.LoginLap;
					UserData.Instance.loginDays			= response.LoginDays;
					UserData.Instance.loginBonusReceive = response.BonusReceive;
					UserData.Instance.loginBonusType	= response.BonusType;
					UserData.Instance.loginBonusItem	= (int)response.BonusItem;
					UserData.Instance.loginBonusCount	= response.BonusCount;
					
					// ログインボーナスの一覧保存
					GameData.Instance.loginBonusList = new NetworkHelper.PutLoginBonus.LoginTableList[response.LoginTable.Length];
					// Rebuilds the table entry by entry into new LoginTableList objects copied
					// field by field. An empty LoginTable leaves a zero-length list.
					for (int i = 0; i < response.LoginTable.Length; i++) {
						GameData.Instance.loginBonusList[i] = new NetworkHelper.PutLoginBonus.LoginTableList();
						GameData.Instance.loginBonusList[i].Days = response.LoginTable[i].Days;
						GameData.Instance.loginBonusList[i].RewardType = response.LoginTable[i].RewardType;
						GameData.Instance.loginBonusList[i].RewardId = response.LoginTable[i].RewardId;
						GameData.Instance.loginBonusList[i].RewardCount = response.LoginTable[i].RewardCount;
					}

					//獲得キャットコイン情報更新
					UserData.Instance.money = (int)response.CatCoin;
					
					//獲得ゴールデンツナ情報更新
					UserData.Instance.gem = (int)response.GoldTuna;

					//キャット所有情報更新
					UserData.Instance.ownership.Import(response.CatList);

					// Set only after all user data above is written, so a true value means the
					// stored data reflects this response.
					this.getBonus = true;
					
					//エンド遷移指定
					this.execute_ = normalEnd_;
					this.updator_ = this.PutLoginBonusEnd;
					// Breaking keeps retryCount above zero, which skips the ShowGameError step
					// after the loop.
					break;
					
				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_SERVER_MAINTENANCE) {
					
					//エンド遷移指定
					this.execute_ = goTitle_;
					this.updator_ = this.PutLoginBonusEnd;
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
					// The relogin flow was given DoRetry, which reruns StartPutLoginBonus through
					// retry_ and so begins a fresh run with a full attempt count.
					this.updator_ = this.ReLogin;
					break;
					
				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_ADMIN_MAINTENANCE) {
					//リトライ確認
					this.execute_ = gameMaintenance_;
					// With no break the request is sent again on the next pass.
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
			// Example: with a count of 2 and two invalid responses, retryCount falls 2, 1, 0 and
			// gameErrorCode is 9999. ShowGameError then calls the stored error handler on the next
			// Update.
			this.updator_ = this.ShowGameError;
		}
	}
	
	/// <summary>
	/// ログインボーナス処理終了
	/// </summary>
	void PutLoginBonusEnd()
	{
		this.updator_ = null;
		
		// 使い回されないように変数クリア
		this.retry_				= null;
		
		// retry_ is cleared before the handler runs, so DoRetry does nothing until a new request
		// is made.
		this.ProcessEnd();
	}
	
	/// <summary>
	/// 再ログイン待ち
	/// </summary>
	void ReLogin()
	{
		// Leaves isProcessing true while the relogin runs. This run ends only when DoRetry
		// restarts it.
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
		// Cleared before the handler is called so the handler sees the run as finished.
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
		
		// Marks the run as failed for pollers before the error or maintenance handler is invoked.
		this.gameErrorStatus_ = true;
		
		this.ProcessEnd();
	}
}

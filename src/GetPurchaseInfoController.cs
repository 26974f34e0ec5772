/*
 * Fetches the player's purchased gold tuna counts from the game server and reports the outcome
 * through callbacks supplied by the caller. A request only stores the callbacks and queues
 * StartGetPurchaseInfo in updator_, which Update runs on the next frame. That step starts the
 * GetPurchaseInfo coroutine, which makes up to three attempts and then queues a finishing step in
 * updator_. The finishing step clears isProcessing and invokes whichever callback the coroutine
 * chose in execute_.
 */
using UnityEngine;
using System.Collections;

public class GetPurchaseInfoController : MonoBehaviour {

	/// <summary>
	/// Holds at most one pending step, and Update calls it every frame. Each step clears it first,
	/// so a step runs only once.
	/// </summary>
	private System.Action	updator_;
	private bool				isProcessing_;
	private int				gameErrorCode_;
	private bool				gameErrorStatus_;
	private System.Action		retry_;
	private System.Action		gameError_;
	private System.Action		gameMaintenance_;
	private System.Action		normalEnd_;
	private System.Action		goTitle_;
	private System.Action		execute_;

	public bool isProcessing {
		get{ return isProcessing_; }
	}
	public int gameErrorCode {
		get{ return gameErrorCode_; }
	}
	public bool gameErrorStatus {
		get{ return gameErrorStatus_; }
	}
	public int purchaseGoldTuna {
		get; private set;
	}
	public int purchaseGoldTunaFree {
		get; private set;
	}

	void Awake() {
	}
	
	void Start() {
	}
	
	void Update() {
		if( null != updator_ ) {
			updator_();
		}
	}
	
	/// <summary>
	/// Nothing is sent in this call; the request starts on the next Update, so callers wait for a
	/// callback or poll isProcessing.
	/// </summary>
	public void RequestGetPurchaseInfo( System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null ) {
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		// DoRetry uses retry_ to restart from scratch. A success or maintenance end clears it, but
		// the final-error path keeps it, so DoRetry still works after a failure.
		retry_ = StartGetPurchaseInfo;
		updator_ = StartGetPurchaseInfo;
	}
	
	private void StartGetPurchaseInfo() {
		// フラグリセット
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		// The counts are zeroed when each request starts, so a failed request reads as 0 rather
		// than a previous result.
		purchaseGoldTuna  = 0;
		purchaseGoldTunaFree = 0;
		
		// The coroutine is started by name, so this string must match the method name.
		StartCoroutine( "GetPurchaseInfo" );
	}
	
	private IEnumerator GetPurchaseInfo() {
		// The pre-decrement gives three attempts: 4 becomes 3, 2 and 1, and the loop exits at 0. A
		// break leaves retryCount above 0, which is how the check after the loop tells a handled
		// status apart from three failures.
		int retryCount = 4;//試行回数
		while( --retryCount > 0 ) {
			GameServer.Connection connection = NetworkHelper.GetPurchaseInfo.Connect(UserData.Instance.userId, UserData.Instance.apiKey);
			while( connection.isDone == false ) {
				yield return null;
			}
			
			// 通信成功
			if( true == connection.isValidResponse ) {
				NetworkHelper.GetPurchaseInfo response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetPurchaseInfo>(connection);
				if( (int)NetworkHelper.GetPurchaseInfo.StatusCode.Success == response.Status ) {
					purchaseGoldTuna = (int)response.GoldTuna;
					purchaseGoldTunaFree = (int)response.GoldTunaFree;
					
					execute_ = normalEnd_;
					updator_ = GetPurchaseInfoEnd;
					break;
				}
				else
				// メンテナンス時
				if( (int)NetworkHelper.GetPurchaseInfo.StatusCode.Maintenance == response.Status ) {
					execute_ = goTitle_;
					updator_ = GetPurchaseInfoEnd;
					break;
				}
				// 再ログインチェック時
				else
				if( (int)NetworkHelper.StatusCode.ReLoginCheck == response.Status ) {
					// DoRetry is passed as the re-login controller's first callback, so the whole
					// request reruns from StartGetPurchaseInfo if that controller calls it. Until
					// then isProcessing stays true.
					SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin( DoRetry,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title );
					execute_ = null;
					updator_ = ReLogin;
					break;
				}
				else 
				if( (int)NetworkHelper.StatusCode.ServerMaintenance == response.Status ) {
					// メンテナンス
					execute_ = gameMaintenance_;
					// Neither this branch nor the ones below break, so the next attempt starts at
					// once.
					gameErrorCode_ = response.Status;
				}
				else{	// エラーダイアログ表示対応
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			}
			else{	// 通信失敗
				execute_ = gameError_;
				gameErrorCode_ = (int)NetworkHelper.StatusCode.ParseError;	// その他エラー
			}
			connection = null;
		}
		
		// Only reached after all three attempts end without a break. The callback then run is the
		// maintenance or error callback chosen by the last attempt, with gameErrorStatus already
		// true.
		if( 0 == retryCount ) {
			updator_ = ShowGameError;
		}
	}

	private void GetPurchaseInfoEnd(){
		updator_ = null;
		retry_ = null;
		
		ProcessEnd();
	}

	private void ReLogin(){
		updator_ = null;
	}


	public void DoRetry() {
		if( null != retry_ ) {
			retry_();
		}
	}


	private void ProcessEnd() {
		// Cleared before the callback runs, so the callback sees the request as finished and may
		// start another.
		isProcessing_ = false;
		if( null != execute_ ) {
			execute_();
		}
	}
	
	private void ShowGameError() {
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}

}

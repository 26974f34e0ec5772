/*
 * Sends a barricade unlock for one id to the game server. On success it refreshes the local
 * barricade list, sets the gem count from the gold tuna value returned, and redraws the header.
 * RequestPutBarricadeUnlock stores the id and callbacks and queues StartPutBarricadeUnlock for the
 * next Update. That step resets the flags and starts the PutBarricadeUnlock coroutine, which makes
 * up to three attempts and sets a finishing step in updator_. Each finishing step clears
 * isProcessing and runs the callback picked in execute_, such as noGem when the server answers
 * NoGem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PutBarricadeUnlockController : MonoBehaviour {

	private System.Action	updator_;
	private bool				isProcessing_;
	private int				gameErrorCode_;
	private bool				gameErrorStatus_;
	private System.Action		retry_;
	private System.Action		gameError_;
	private System.Action		gameMaintenance_;
	private System.Action		normalEnd_;
	private System.Action		noGem_;
	private System.Action		goTitle_;
	private System.Action		execute_;
	/// <summary>
	/// Cast to uint on every attempt. A new request while one is running changes the id sent by
	/// later attempts.
	/// </summary>
	private int					barricadeId_;

	public bool isProcessing {
		get{ return isProcessing_; }
	}
	public int gameErrorCode {
		get{ return gameErrorCode_; }
	}
	public bool gameErrorStatus {
		get{ return gameErrorStatus_; }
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
	/// nogem runs for the NoGem status, which ends the request without marking it as an error.
	/// </summary>
	public void RequestPutBarricadeUnlock( int barricadeId, System.Action normal = null, System.Action nogem = null, System.Action error = null, System.Action maintenance = null, System.Action title = null ) {
		barricadeId_ = barricadeId;
		normalEnd_ = normal;
		noGem_ = nogem;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartPutBarricadeUnlock;
		// Queued rather than run, so the request goes out on the next Update.
		updator_ = StartPutBarricadeUnlock;
	}
	
	private void StartPutBarricadeUnlock() {
		// フラグリセット
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		
		StartCoroutine( "PutBarricadeUnlock" );
	}
	
	private IEnumerator PutBarricadeUnlock() {
		// Three attempts (4 becomes 3, 2, 1). A break keeps retryCount above 0, so only three
		// unbroken attempts reach ShowGameError.
		int retryCount = 4;//試行回数
		while( --retryCount > 0 ) {
			GameServer.Connection connection = NetworkHelper.PutBarricadeUnlock.Connect(UserData.Instance.userId, UserData.Instance.apiKey, (uint)barricadeId_);
			while( connection.isDone == false ) {
				yield return null;
			}
			
			// 通信成功
			if( true == connection.isValidResponse ) {
				NetworkHelper.PutBarricadeUnlock response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutBarricadeUnlock>(connection);
				if( (int)NetworkHelper.PutBarricadeUnlock.StatusCode.Success == response.Status ) {
					// Local state and the header are updated before the finishing step is queued,
					// so normalEnd already sees the new barricade list and gem count.
					UserData.Instance.barricade.Import(response.BarricadeList);
					UserData.Instance.gem = (int)response.GoldTuna;
					SingletonMonoBehaviour<HeaderGem>.Instance.UpdateGem();
					// This analytics event is logged only on a successful unlock.
					Hashtable events = new Hashtable();
					events.Add("Attribute", "UnlockStage");
					FlurryManager.logEvent("UsedTuna", events);
					execute_ = normalEnd_;
					updator_ = PutBarricadeUnlockEnd;
					break;
				}
				else
				if( (int)NetworkHelper.PutBarricadeUnlock.StatusCode.NoGem == response.Status ) {
					execute_ = noGem_;
					// NoGem goes through the same end step as success, which clears retry_, so
					// DoRetry does nothing afterwards and gameErrorStatus stays false.
					updator_ = PutBarricadeUnlockEnd;
					break;
				}
				else
				// メンテナンス時
				if( (int)NetworkHelper.PutBarricadeUnlock.StatusCode.Maintenance == response.Status ) {
					execute_ = goTitle_;
					updator_ = PutBarricadeUnlockEnd;
					break;
				}
				// 再ログインチェック時
				else
				if( (int)NetworkHelper.StatusCode.ReLoginCheck == response.Status ) {
					// DoRetry is passed as the re-login controller's first callback, so the unlock
					// is resent through retry_ if that controller calls it. Until then
					// isProcessing stays true.
					SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin( DoRetry,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title );
					execute_ = null;
					updator_ = ReLogin;
					break;
				}
				else 
				if( (int)NetworkHelper.StatusCode.ServerMaintenance == response.Status ) {
					// メンテナンス
					execute_ = gameMaintenance_;
					// No break here or in the next branch, so another attempt follows at once.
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
		
		// The callback run after three failed attempts is the maintenance or error callback chosen
		// by the last attempt.
		if( 0 == retryCount ) {
			updator_ = ShowGameError;
		}
	}
	
	private void PutBarricadeUnlockEnd(){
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
		isProcessing_ = false;
		if( null != execute_ ) {
			execute_();
		}
	}
	
	/// <summary>
	/// retry_ is not cleared here, so DoRetry can resend the same barricade id after a final error.
	/// </summary>
	private void ShowGameError() {
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}

}

/*
 * Submits an id and a campaign code to the game server. On success it updates the player's message
 * and unread counts and the post header. RequestPutCampaignCode stores the id, code and callbacks
 * and queues StartPutCampaignCode for the next Update. That step resets state, including
 * errorType, and starts the PutCampaignCode coroutine. The coroutine makes up to three attempts
 * and sets updator_ to a finishing step, which clears isProcessing and runs the callback chosen in
 * execute_.
 */
using UnityEngine;
using System.Collections;

public class PutCampaignCodeController : MonoBehaviour {

	/// <summary>
	/// Set from the server's rejection statuses; normal_error covers every other failure, including
	/// connection and parse errors.
	/// </summary>
	public enum ErrorType {
		normal_error,			//その他のエラー
		id_error,				//ID再入力
		id_limit,				//再入力規定数オーバー
		code_error,				//コード再入力
		code_used,				//使用済みコード
	}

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
	private int					id_;
	private string				code_;

	public bool isProcessing {
		get{ return isProcessing_; }
	}
	public int gameErrorCode {
		get{ return gameErrorCode_; }
	}
	public bool gameErrorStatus {
		get{ return gameErrorStatus_; }
	}

	/// <summary>
	/// Reset to normal_error at every start, so it only describes the latest request.
	/// </summary>
	public ErrorType errorType {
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
	
	public void RequestPutCampaignCode( int id, string code, System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null ) {
		id_ = id;
		code_ = code;
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartPutCampaignCode;
		updator_ = StartPutCampaignCode;
	}
	
	private void StartPutCampaignCode() {
		// フラグリセット
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		// Reset with the other flags so that a retried request does not keep the previous
		// errorType.
		errorType = ErrorType.normal_error;
		
		StartCoroutine( "PutCampaignCode" );
	}
	
	private IEnumerator PutCampaignCode() {
		int retryCount = 4;//試行回数
		// Three attempts (4 becomes 3, 2, 1). A break keeps retryCount above 0, so only three
		// unbroken attempts reach ShowGameError.
		while( --retryCount > 0 ) {
			// Sends the Facebook SDK user id along with the stored id, cast to ulong, and the
			// code.
			GameServer.Connection connection = NetworkHelper.PutCampaignCode.Connect(UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId, (ulong)id_, code_);
			while( connection.isDone == false ) {
				yield return null;
			}
			
			// 通信成功
			if( true == connection.isValidResponse ) {
				NetworkHelper.PutCampaignCode response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutCampaignCode>(connection);
				if( (int)NetworkHelper.PutCampaignCode.StatusCode.Success == response.Status ) {
					// The counts are stored before the finishing step is queued, so normalEnd sees
					// the updated message totals.
					UserData.Instance.message.SetCount((int)response.PostCount);
					UserData.Instance.message.SetUnreadCount((int)response.NewPostCount);
					SingletonMonoBehaviour<HeaderPost>.Instance.UpdatePost(0);
					SingletonMonoBehaviour<HeaderPost>.Instance.isGet = true;
					execute_ = normalEnd_;
					updator_ = PutCampaignCodeEnd;
					break;
				}
				else
				if( (int)NetworkHelper.PutCampaignCode.StatusCode.Id_limit == response.Status ) {
					// The four rejection statuses below end at once through ShowGameError.
					// gameErrorStatus becomes true and gameError runs, but gameErrorCode stays 0
					// from the reset, so errorType is the only way to tell them apart. retry_
					// stays set, so DoRetry resends the same id and code.
					errorType = ErrorType.id_limit;
					execute_ = gameError_;
					updator_ = ShowGameError;
					break;
				}
				else
				if( (int)NetworkHelper.PutCampaignCode.StatusCode.Id_error == response.Status ) {
					errorType = ErrorType.id_error;
					execute_ = gameError_;
					updator_ = ShowGameError;
					break;
				}
				else
				if( (int)NetworkHelper.PutCampaignCode.StatusCode.Code_error == response.Status ) {
					errorType = ErrorType.code_error;
					execute_ = gameError_;
					updator_ = ShowGameError;
					break;
				}
				else
				if( (int)NetworkHelper.PutCampaignCode.StatusCode.Code_used == response.Status ) {
					errorType = ErrorType.code_used;
					execute_ = gameError_;
					updator_ = ShowGameError;
					break;
				}
				else
				// メンテナンス時
				if( (int)NetworkHelper.PutCampaignCode.StatusCode.Maintenance == response.Status ) {
					// Maintenance from this endpoint ends through the normal end step, so
					// gameErrorStatus stays false and retry_ is cleared.
					execute_ = goTitle_;
					updator_ = PutCampaignCodeEnd;
					break;
				}
				// 再ログインチェック時
				else
				if( (int)NetworkHelper.StatusCode.ReLoginCheck == response.Status ) {
					// DoRetry is passed as the re-login controller's first callback, so the code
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
					// No break here or in the next branch, so another attempt follows at once and
					// errorType stays normal_error.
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
		
		// Only reached after three unbroken attempts. The callback is the one chosen by the last
		// attempt.
		if( 0 == retryCount ) {
			updator_ = ShowGameError;
		}
	}
	
	private void PutCampaignCodeEnd(){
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
	
	/// <summary>
	/// isProcessing is cleared before the callback, so the callback sees the request as finished
	/// and can read errorType and gameErrorCode.
	/// </summary>
	private void ProcessEnd() {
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

/*
 * Loads the report card for a given friend id from the game server and writes it into a
 * PlayerRecordData as one entry per master-data stage. SetGetReportCardParam must come first to
 * supply the target record and friend id. RequestGetReportCard then stores the callbacks and
 * starts the request within the same call. The GetReportCardList coroutine makes up to three
 * attempts and builds the stage list on success. It then hands a finishing step to Update through
 * updator_, which clears isProcessing and invokes the callback chosen in execute_.
 */
using UnityEngine;
using System.Collections;

public class GetReportCardController : MonoBehaviour {

	private System.Action updator_;
	private bool isProcessing_;
	private int gameErrorCode_;
	private bool gameErrorStatus_;
	private System.Action retry_;
	private System.Action gameError_;
	private System.Action gameMaintenance_;
	private System.Action normalEnd_;
	private System.Action goTitle_;
	private System.Action execute_;
	/// <summary>
	/// Both are read by the coroutine rather than at request time: the friend id on every attempt
	/// and the record only on success. Changing them while a request is running changes what that
	/// request uses.
	/// </summary>
	private PlayerRecordData mPlayerRecord;
	private string mFriendId;
	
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
	/// Stores the record that a later successful request imports its stage list into, and the
	/// friend id sent to the server.
	/// </summary>
	public void SetGetReportCardParam(ref PlayerRecordData record, string friendId) {
		mPlayerRecord = record;
		mFriendId = friendId;
	}
	
	public void RequestGetReportCard( System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null ) {
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartGetReportCard;
		// This starts at once instead of on the next Update, so isProcessing is already true when
		// this method returns.
		StartGetReportCard();
	}
	
	private void StartGetReportCard() {
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		
		StartCoroutine( "GetReportCardList" );
	}
	
	private IEnumerator GetReportCardList() {
		int retryCount = 4;//試行回数
		// Three attempts (4 becomes 3, 2, 1). A break keeps retryCount above 0, so only three
		// unbroken attempts reach ShowGameError.
		while( --retryCount > 0 ) {
			GameServer.Connection connection = NetworkHelper.GetReportCard.Connect(UserData.Instance.userId, UserData.Instance.apiKey, mFriendId);
			while( connection.isDone == false ) {
				yield return null;
			}
			
			// 通信成功
			if( true == connection.isValidResponse ) {
				NetworkHelper.GetReportCard response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetReportCard>(connection);
				if( (int)NetworkHelper.GetReportCard.StatusCode.Success == response.Status ) {
					// The list is sized from the master stage count, not from the response, so
					// every master stage gets an entry even when the report card holds fewer.
					PlayerRecordData.RecordStageList[] sList = new PlayerRecordData.RecordStageList[MasterData.stages.Count];
					int responseCount = 0;
					for( int i=0; i<sList.Length; ++i ) {
						sList[i] = new PlayerRecordData.RecordStageList();
						sList[i].StageId = MasterData.stages.details[i].level;
						
						// Report entries are consumed in order. The pointer only advances on an id
						// match, so entries must come in the same stage order as the master data.
						// For example, reports for stages 1 and 3 against master stages 1, 2, 3
						// fill stage 1, leave stage 2 at defaults, then fill stage 3.
						// Once every report entry is read, the remaining stages keep their defaults.
						if( responseCount < response.ReportCard.Length && (int)response.ReportCard[responseCount].StageId == MasterData.stages.details[i].level ) {	// レポートカードにないのはスキップ
							sList[i].Score = (int)response.ReportCard[responseCount].Score;
							sList[i].Achievement = response.ReportCard[responseCount].Achievement;
							// Only a value of exactly 1 sets Unlock or ExtraMissionClear; any
							// other value leaves them false.
							sList[i].Unlock = false;
							if( response.ReportCard[responseCount].Unlock == 1 ) {
								sList[i].Unlock = true;
							}
							sList[i].ExtraMissionClear = false;
							if( response.ReportCard[responseCount].ExtraMissionClear == 1 ) {
								sList[i].ExtraMissionClear = true;
							}
							sList[i].Pins = response.ReportCard[responseCount].PinCount;
							responseCount++;	//チェックしたので加算する
						}
						// Stage id 1 is always unlocked, whether or not the report card lists it
						// or marks it locked.
						if(sList[i].StageId == 1) {
							sList[i].Unlock = true;
						}
					}
					// The whole list goes into the record in one Import call. On any other status
					// the record is left unchanged.
					mPlayerRecord.stage.Import( sList );
					execute_ = normalEnd_;
					updator_ = GetReportCardListEnd;
					break;
				}
				else
					// メンテナンス時
				if( (int)NetworkHelper.GetReportCard.StatusCode.Maintenance == response.Status ) {
					execute_ = goTitle_;
					updator_ = GetReportCardListEnd;
					break;
				}
					// 再ログインチェック時
				else
				if( (int)NetworkHelper.StatusCode.ReLoginCheck == response.Status ) {
					// DoRetry is passed as the re-login controller's first callback, so the
					// request reruns through retry_ if that controller calls it. Until then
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
		
		// The callback run after three failed attempts is the one chosen by the last attempt, with
		// gameErrorStatus set first.
		if( 0 == retryCount ) {
			updator_ = ShowGameError;
		}
	}
	
	private void GetReportCardListEnd() {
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
	/// isProcessing is cleared before the callback, so the callback sees the request as done.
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

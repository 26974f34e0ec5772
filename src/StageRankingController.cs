/*
 * Loads a stage's ranking from the server into RankingData as a singleton component, sending
 * Facebook credentials when the user is logged in. The request step captures the stage id and
 * those credentials; Update then starts a coroutine that polls the connection and tries up to
 * three times. The chosen outcome callback waits in execute_ until ProcessEnd runs it from Update.
 * A re-login status passes DoRetry to ReLoginController so the whole request can restart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージランキングのコントローラ
/// 
/// StageRankingController.cs
/// </summary>
public class StageRankingController : SingletonMonoBehaviour<StageRankingController>
{
	// メソッドリスト
	private Action updator_;
	
	// 通信プロセス中フラグ
	private bool isProcessing_ = false;
	public bool isProcessing { get { return isProcessing_; } }
	
	// ゲームコード
	private int gameErrorCode_ = 0;
	public int gameErrorCode { get { return gameErrorCode_; } }
	
	// ゲームエラーフラグ
	private bool gameErrorStatus_ = false;
	public bool gameErrorStatus { get { return gameErrorStatus_; } }
	
	// リトライメソッド
	private Action retry_;
	
	// ゲームエラーメソッド
	private Action gameError_;

	// ゲームメンテメソッド
	private Action gameMaintenance_;

	// 正常終了メソッド
	private Action normalEnd_;

	// タイトル再生成メソッド
	private Action goTitle_;
	private Action execute_;
	
	private int stageId_;
	/// <summary>
	/// Snapshot taken at request time; both stay null when Facebook is not logged in, and retries
	/// reuse them.
	/// </summary>
	private string facebookId_;
	private string facebookAccessToken_;

	//____________________
	// メソッド
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (updator_ != null) {
			updator_();
		}
	}
	
	//____________________
	// リクエスト
	public void RequestStageRanking(int id, Action normal = null, Action error = null
									, Action maintenance = null, Action title = null)
	{
		stageId_ = id;
		if (FB.IsLoggedIn) {
			facebookId_ = FB.UserId;
			facebookAccessToken_ = FB.AccessToken;
		} else {
			facebookId_ = null;
			facebookAccessToken_ = null;
		}
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartGetStageRanking;
		
		updator_ = StartGetStageRanking;
	}

	// ステージランキング取得プロセスの開始
	private void StartGetStageRanking()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		
		StartCoroutine("GetStageRanking");
	}
	
	// ステージランキング取得プロセス
	private IEnumerator GetStageRanking()
	{
		int retryCount = 4;
		// The pre-decrement gives three attempts before retryCount reaches 0.
		while (--retryCount > 0) {
			GameServer.Connection connection = NetworkHelper.GetStageRanking.Connect(UserData.Instance.userId, UserData.Instance.apiKey, (ulong)stageId_, facebookId_, facebookAccessToken_);
			
			while (!connection.isDone) {
				yield return null;
			}
			
			if (connection.isValidResponse) {
				NetworkHelper.GetStageRanking response =
					NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetStageRanking>(connection);
				
				if (response.Status == 0) {
					// 正常終了
					RankingData.Instance.Import(response);
					
					execute_ = normalEnd_;
					updator_ = GetStageRankingEnd;
					
					break;
				} else if (response.Status == 9500) {
					// 別端末からの同一ログインの可能性があるのでタイトルから起動
					execute_ = goTitle_;
					updator_ = GetStageRankingEnd;
					break;
				} else if (response.Status == 9800) {
					// 再ログインの必要がある
					SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(
						DoRetry
						, HomeMenuDialogManager.Instance.Error
						, HomeMenuDialogManager.Instance.Maintenance
						, HomeMenuDialogManager.Instance.Title);
					execute_ = null;
					// ReLogin only clears updator_, so the process stays marked as running until
					// DoRetry restarts it.
					updator_ = ReLogin;
					break;
				} else if (response.Status == 9900) {
					// メンテ中
					execute_ = gameMaintenance_;
					// Without a break, maintenance and other error statuses are retried; the last
					// attempt sets the callback and code that are reported.
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else {
				execute_ = gameError_;
				gameErrorCode_ = 9999;
			}
		}
		
		// Only a loop that ran out without breaking leaves retryCount at 0.
		if (retryCount == 0) {
			updator_ = ShowGameError;
		}
	}
	
	// ステージランキング取得プロセスの終了
	private void GetStageRankingEnd()
	{
		updator_ = null;
		// Once the request has finished, DoRetry no longer restarts it.
		retry_ = null;
		
		ProcessEnd();
	}
	
	// 再ログイン受
	private void ReLogin()
	{
		updator_ = null;
	}
	
	// リトライするメソッド
	public void DoRetry()
	{
		if (retry_ != null) {
			retry_();
		}
	}

	// ステージランキングプロセスの終了
	private void ProcessEnd()
	{
		isProcessing_ = false;
		
		if (execute_ != null) {
			execute_();
		}
	}
	
	// ゲームエラー表示
	private void ShowGameError()
	{
		updator_ = null;
		
		// Set before ProcessEnd, so the error callback already sees gameErrorStatus as true.
		gameErrorStatus_ = true;
		
		ProcessEnd();
	}
	
	public void DoDestroy()
	{
		// Destroys the whole GameObject, which ends this singleton's Update loop and any coroutine
		// it is running.
		Destroy(gameObject);
	}
}

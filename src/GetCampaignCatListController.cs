/*
 * Fetches campaign cat data from the server into the sale event data, run as a small state
 * machine. A request only stores callbacks and sets updator_, which Update runs on the next frame
 * to start a coroutine. The coroutine polls the connection, tries up to three times and stores the
 * chosen callback in execute_. Completion is again deferred to Update, where ProcessEnd clears
 * isProcessing and invokes execute_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャンペーンねこ情報取得処理のコントローラ
///
/// GetCampaignCatListController.cs
/// </summary>
public class GetCampaignCatListController : MonoBehaviour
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
	
	//____________________
	// メソッド
	
	private void Awake()
	{
	}
	
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Whatever step updator_ holds runs once per frame, and each step clears it so it runs
		// only once.
		if (updator_ != null) {
			updator_();
		}
	}
	
	//____________________
	// リクエスト
	public void RequestGetCampaignCatList(Action normal = null, Action error = null
									, Action maintenance = null, Action title = null)
	{
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		// Kept so DoRetry can restart the request, for example after re-login or after every
		// attempt fails.
		retry_ = StartGetCampaignCatList;
		
		updator_ = StartGetCampaignCatList;
	}
	
	// キャンペーンねこ取得プロセスの開始
	private void StartGetCampaignCatList()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		
		StartCoroutine("GetCampaignCatList");
	}
	
	// キャンペーンねこ取得プロセス
	private IEnumerator GetCampaignCatList()
	{
		int retryCount = 4;
		// The pre-decrement gives three attempts: 4→3, 3→2 and 2→1 run the body, and 1→0 ends the
		// loop.
		while (--retryCount > 0) {
			GameServer.Connection connection = NetworkHelper.GetCampaignCatList.Connect(UserData.Instance.userId, UserData.Instance.apiKey);
			
			while (!connection.isDone) {
				yield return null;
			}
			
			if (connection.isValidResponse) {
				NetworkHelper.GetCampaignCatList response =
					NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetCampaignCatList>(connection);
				
				if (response.Status == 0) {
					// 正常終了
					GameData.Instance.saleEventData.Import(response);
					
					execute_ = normalEnd_;
					updator_ = GetCampaignCatListEnd;
					
					break;
				} else if (response.Status == 9500) {
					// 別端末からの同一ログインの可能性があるのでタイトルから起動
					execute_ = goTitle_;
					updator_ = GetCampaignCatListEnd;
					break;
				} else if (response.Status == 9800) {
					// 再ログインの必要がある
					SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(
						DoRetry
						, HomeMenuDialogManager.Instance.Error
						, HomeMenuDialogManager.Instance.Maintenance
						, HomeMenuDialogManager.Instance.Title);
					execute_ = null;
					// ReLogin only clears updator_, so isProcessing stays true until the re-login
					// flow calls DoRetry.
					updator_ = ReLogin;
					break;
				} else if (response.Status == 9900) {
					// メンテ中
					execute_ = gameMaintenance_;
					// Maintenance and other error statuses do not break, so the request is tried
					// again; only the last attempt's callback and code remain.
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
		
		// retryCount reaches 0 only when no attempt broke out, that is, after three failures in a
		// row.
		if (retryCount == 0) {
			updator_ = ShowGameError;
		}
	}
	
	// キャンペーンねこ取得プロセスの終了
	private void GetCampaignCatListEnd()
	{
		updator_ = null;
		// Clearing retry_ turns later DoRetry calls into no-ops once the request has finished.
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

	// プロセスの終了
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
		
		gameErrorStatus_ = true;
		
		ProcessEnd();
	}
}

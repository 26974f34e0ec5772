/*
 * Sends an entry request with a platform id and a device id, and reports the outcome through
 * callbacks that the caller supplies. The reply carries no data that this code reads.
 * RequestPostEntry saves the ids and callbacks and arms updator_, so the next Update calls
 * StartPostEntry, which resets the status and starts the PostEntry coroutine. The coroutine makes
 * up to three attempts and hands its outcome back through updator_. Callbacks therefore run from
 * Update on a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PostEntryContolloer : MonoBehaviour
{
	#region --- 変数 ---

	// 実行する更新
	System.Action	updator_ = null;
	// 処理中
	bool			isProcessing_ = false;
	public bool		isProcessing { get { return isProcessing_; } }
	// ゲームエラーコード
	int				gameErrorCode_ = 0;
	public int		gameErrorCode { get { return gameErrorCode_; } }
	// ゲームエラー状態
	bool			gameErrorStatus_ = false;
	public bool 	gameErrorStatus { get { return gameErrorStatus_; } }
	// 再試行
	System.Action	retry_ = null;
	// ゲームエラーの時実行する処理
	private System.Action gameError_ = null;
	// ゲームメンテナンスのの時実行する処理
	private System.Action gameMaintenance_ = null;
	// 終了のの時実行する処理
	private System.Action normalEnd_ = null;
	// タイトルのの時実行する処理
	private System.Action goTitle_ = null;
	// 実行する処理
	private System.Action execute_ = null;

	// プラットフォームｉｄ
	private string platformId_ = null;
	// デバイスのユニークid
	private string uuId_ = null;
	#endregion

	#region システム

	void Awake()
	{
	}

	void Start()
	{
	}

	#endregion

	#region アップデート

	void Update()
	{
		if(updator_ != null)
		{
			updator_();
		}
	}

	#endregion

	#region PUBLIC METHODS
	public void RequestPostEntry(string platformid , string uuid , System.Action normal = null , System.Action error = null , System.Action maintenance = null ,System.Action title = null)
	{
		this.platformId_ = platformid;
		// The stored ids are reused by every attempt and by DoRetry, which reruns StartPostEntry.
		this.uuId_ = uuid;
		//正常時のりターン処理を保存
        this.normalEnd_ = normal;
        this.goTitle_ = title;
        //エラー時のりターン処理を保存
        this.gameError_ = error;
        this.gameMaintenance_ = maintenance;
        this.retry_ = this.StartPostEntry;
		// The request starts on the next Update, not during this call.
		this.updator_ = this.StartPostEntry;
    }

	#endregion

	#region PRIVATE MEHTODS

	// エントリー処理を開始する
	void StartPostEntry()
	{
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		// Resetting the status here means a retry does not carry over the previous failure's code.
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
        this.StartCoroutine("PostEntry");
	}
	private IEnumerator PostEntry()
	{
		// At most three attempts: the loop body runs while retryCount is 3, 2 and 1.
		int retryCount = 4;
        while(--retryCount > 0)
        {
            GameServer.Connection connection = NetworkHelper.PostEntry.Connect(
				this.platformId_ , 
				this.uuId_
			);
            while(connection.isDone == false)
            {
                yield return null;
            }

            if(connection.isValidResponse)
            {
                NetworkHelper.PostEntry response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostEntry>(connection);
                if(response.Status == 0)
                {
					// No part of the response is read on success; only the status decides what
					// happens.
					execute_ = normalEnd_;
					updator_ = PostEntryEnd;
                    break;
				}
                else if(response.Status == 9500)
				{
					execute_ = goTitle_;
					updator_ = PostEntryEnd;
					break;
				}
                else if(response.Status == 9900)
                {
					execute_ = gameMaintenance_;
					// The maintenance status is recorded, and another attempt follows without a
					// pause.
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else
            {
				execute_ = gameError_;
				// An invalid response is recorded with the fixed code 9999.
				gameErrorCode_ = 9999;
			}
            connection = null;
        }
        // Only three straight failures leave the count at 0. A break always leaves it between 1
        // and 3.
        if (retryCount == 0)
        {
            updator_ = ShowGameError;
        }
    }
    void PostEntryEnd()
	{
		// ボタンを押した時の正常時ボタン処理を削除
		this.updator_ = null;
		// 再試行ボタンを削除
		this.retry_ = null;
		// 処理終了
		ProcessEnd();
	}
	#endregion
	#region PUBLIC METHODS
	// 再試行
	public void DoRetry()
	{
		if(retry_ != null)
		{
			retry_();
		}
	}
	#endregion
	#region PRIVATE METHODS

	// 処理終了
	private void ProcessEnd()
	{
		isProcessing_ = false;
		if(execute_ != null)
		{
			// The chosen callback runs after isProcessing_ has been cleared.
			execute_();
		}
	}

	// ゲームエラー表示
	private void ShowGameError()
	{
		updator_ = null;
		// The flag lets callers tell a failed run from a finished one after isProcessing turns
		// false.
		gameErrorStatus_ = true;
		ProcessEnd();
	}

	#endregion
}

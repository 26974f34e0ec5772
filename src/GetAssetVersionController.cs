/*
 * Fetches the per-file asset version table for the current user from the game server, then reports
 * the result through callbacks that the caller supplies. RequestGetAssetVersion only stores the
 * callbacks and arms updator_, so the request starts on the next Update. StartGetAssetVersion then
 * resets the status fields and launches the GetAssetVersion coroutine. When that coroutine
 * finishes, it sets execute_ to the chosen callback and updator_ to a finishing step. A later
 * Update runs the finishing step, which marks the controller idle and invokes execute_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetAssetVersionController : MonoBehaviour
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
	// アセットバージョンデータ
	public Dictionary<string, int> assetVersionData { get; private set; }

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

	// アセットバージョン情報を取得する
	public void RequestGetAssetVersion( System.Action normal = null , System.Action error = null , System.Action maintenance = null ,System.Action title = null)
	{
		//正常時のりターン処理を保存
        this.normalEnd_ = normal;
        this.goTitle_ = title;
        //エラー時のりターン処理を保存
        this.gameError_ = error;
        this.gameMaintenance_ = maintenance;
        // retry_ holds the start method so that DoRetry can rerun the whole request after a
        // failure. Only a status 0 or status 9500 ending clears it.
        this.retry_ = this.StartGetAssetVersion;
		this.updator_ = this.StartGetAssetVersion;
    }

	#endregion

	#region PRIVATE MEHTODS

	// アセットバージョンを取得する
	void StartGetAssetVersion()
	{
		// Disarming updator_ first makes Update call the start method once, not on every frame.
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
        this.StartCoroutine("GetAssetVersion");
	}
	private IEnumerator GetAssetVersion()
	{
		// The pre-decrement loop makes at most three attempts: retryCount is 3, 2 and 1, and the
		// test fails at 0. A break leaves the count between 1 and 3, so only three straight
		// failures reach the check at the end.
		int retryCount = 4;
        while(--retryCount > 0)
        {
            GameServer.Connection connection = NetworkHelper.GetAssetVersion.Connect(
                UserData.Instance.userId,
                UserData.Instance.apiKey
            );
            // Polls once per frame until the connection is done. This loop has no timeout of its
            // own.
            while(connection.isDone == false)
            {
                yield return null;
            }

            if(connection.isValidResponse)
            {
                NetworkHelper.GetAssetVersion response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetAssetVersion>(connection);
                if(response.Status == 0)
                {
                    // A new dictionary replaces the old one only on status 0. If two entries share
                    // a FileName, the later version wins because the indexer overwrites it.
                    assetVersionData = new Dictionary<string, int>();
                    for(int i = 0; i < response.VersionDataList.Length; i++)
                    {
                        this.assetVersionData[response.VersionDataList[i].FileName] = (int)response.VersionDataList[i].Version;
                    }
					execute_ = normalEnd_;
					updator_ = GetAssetVersionEnd;
                    break;
				}
                else if(response.Status == 9500)
				{
					execute_ = goTitle_;
					updator_ = GetAssetVersionEnd;
					break;
				}
				else if (response.Status == 9900)
                {
					execute_ = gameMaintenance_;
					// Status 9900 and all other statuses only record the code and the callback.
					// The loop then reconnects at once, with no wait.
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else
            {
				execute_ = gameError_;
				// An invalid response is recorded under the fixed code 9999 and also leads to
				// another attempt.
				gameErrorCode_ = 9999;
			}
            connection = null;
        }
        // This holds only after the third failure. execute_ and gameErrorCode_ still hold the
        // values from that last attempt.
        if (retryCount == 0)
        {
            updator_ = ShowGameError;
        }
    }
    void GetAssetVersionEnd()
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
		// isProcessing_ is cleared before the callback runs, so the callback already sees the
		// controller as idle.
		isProcessing_ = false;
		if(execute_ != null)
		{
			execute_();
		}
	}

	// ゲームエラー表示
	private void ShowGameError()
	{
		updator_ = null;
		// Unlike the success path, this path leaves retry_ set, so the error or maintenance
		// callback can call DoRetry.
		gameErrorStatus_ = true;
		ProcessEnd();
	}

	#endregion
}

/*
 * Logs in to the server with a platform id and a device id, and on status 0 stores the returned
 * user id and API key in UserData.Instance. RequestPostLogin saves the ids and callbacks and arms
 * updator_, so the next Update calls StartPostLogin, which resets the status and starts the
 * PostLogin coroutine. The coroutine makes up to three attempts and hands its outcome back through
 * updator_, so callbacks run from Update. The stored user id and API key are what
 * GetAssetVersionController sends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PostLoginController : MonoBehaviour
{
	#region --- 変数 ---

	// プラットフォームID
	private string 	platformId_ = null;
	// デバイスのユニークID
	private string 	uuId_ = null;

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
	// ポストログイン
	public void RequestPostLogin(string platformid , string uuid , System.Action normal = null , System.Action error = null , System.Action maintenance = null ,System.Action title = null)
	{
		this.platformId_ = platformid;
		// The ids are saved so that each attempt and each retry sends the same values.
		this.uuId_ = uuid;
		//正常時のりターン処理を保存
        this.normalEnd_ = normal;
        this.goTitle_ = title;
        //エラー時のりターン処理を保存
        this.gameError_ = error;
        this.gameMaintenance_ = maintenance;
        this.retry_ = this.StartPostLogin;
		// Deferring the start to Update means the first attempt begins one frame after this call.
		this.updator_ = this.StartPostLogin;
    }

	#endregion

	#region PRIVATE MEHTODS

	// ログイン処理を開始する
	void StartPostLogin()
	{
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
        this.StartCoroutine("PostLogin");
	}
	private IEnumerator PostLogin()
	{
		// The loop condition gives three attempts: 3, 2, 1, then it stops at 0.
		int retryCount = 4;
        while(--retryCount > 0)
        {
            GameServer.Connection connection = NetworkHelper.PostLogin.Connect(
            	this.platformId_ ,
				this.uuId_
            );
            // Checks the connection once per frame until it is done.
            while(connection.isDone == false)
            {
                yield return null;
            }

            if(connection.isValidResponse)
            {
                NetworkHelper.PostLogin response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLogin>(connection);
                if(response.Status == 0)
                {
					// ユーザＩＤとapikeyを保存
					UserData.Instance.userId = response.UserId;
					// The credentials are overwritten only on status 0. Failed attempts keep
					// whatever was stored before.
					UserData.Instance.apiKey = response.ApiKey;
					execute_ = normalEnd_;
					updator_ = PostLoginEnd;
                    break;
				}
                else if(response.Status == 9500)
				{
					execute_ = goTitle_;
					updator_ = PostLoginEnd;
					break;
				}
                else if(response.Status == 9900)
                {
					execute_ = gameMaintenance_;
					// The maintenance status is not final here. If a later attempt succeeds, both
					// the code and the callback are replaced.
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else
            {
				execute_ = gameError_;
				gameErrorCode_ = 9999;
			}
            connection = null;
        }
        // This is true only after three failed attempts. execute_ then holds the last attempt's
        // error or maintenance callback.
        if (retryCount == 0)
        {
            updator_ = ShowGameError;
        }
    }
    void PostLoginEnd()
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
		// Cleared before the callback, so the callback can issue the next request straight away.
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
		// retry_ is still set on this path, so the callback can call DoRetry.
		gameErrorStatus_ = true;
		ProcessEnd();
	}

	#endregion
}

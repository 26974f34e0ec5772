/*
 * Fetches the store link from the server and stores it in GameData.Instance.linkStoreURL,
 * reporting the outcome through callbacks that the caller supplies. RequestGetStoreURL saves the
 * callbacks and arms updator_, so the next Update calls StartGetStoreURL, which resets the status
 * and starts the GetStoreURL coroutine. The coroutine makes up to three attempts. Each outcome is
 * handed back through updator_, so callbacks run from Update on a later frame. For status 9800,
 * the request is handed to ReLoginController, which calls DoRetry on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetStoreURLController : MonoBehaviour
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

	// ストアURLを取得する
	public void RequestGetStoreURL( System.Action normal = null , System.Action error = null , System.Action maintenance = null ,System.Action title = null)
	{
		//正常時のりターン処理を保存
        this.normalEnd_ = normal;
        this.goTitle_ = title;
        //エラー時のりターン処理を保存
        this.gameError_ = error;
        this.gameMaintenance_ = maintenance;
        this.retry_ = this.StartGetStoreURL;
		// The request does not start here. The next Update call starts it.
		this.updator_ = this.StartGetStoreURL;
    }

	#endregion

	#region PRIVATE MEHTODS

	// ストアURLの取得を開始する
	void StartGetStoreURL()
	{
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
        this.StartCoroutine("GetStoreURL");
	}
	private IEnumerator GetStoreURL()
	{
		// The loop runs with retryCount equal to 3, 2 and 1, which gives three attempts. Any break
		// leaves the count above 0.
		int retryCount = 4;
        while(--retryCount > 0)
        {
            GameServer.Connection connection = NetworkHelper.GetStoreUrl.Connect();
            while(connection.isDone == false)
            {
                yield return null;
            }

            if(connection.isValidResponse)
            {
                NetworkHelper.GetStoreUrl response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetStoreUrl>(connection);
                if(response.Status == 0)
                {
                    // linkStoreURL is written only on status 0. Any other status leaves the
                    // previous value in place.
                    GameData.Instance.linkStoreURL = response.StoreUrl;
					execute_ = normalEnd_;
					updator_ = GetStoreURLEnd;
                    break;
				}
                else if(response.Status == 9500)
				{
					execute_ = goTitle_;
					updator_ = GetStoreURLEnd;
					break;
				}
                //ログイン切れだったら
                else if (response.Status == 9800)
                {
                    // ReLogin処理を走らせる
                    ReLoginController reLoginContoller = SingletonMonoBehaviour<ReLoginController>.Instance;
                    // DoRetry is passed as the relogin success callback, so a successful relogin
                    // restarts this request through retry_. The relogin's error, maintenance and
                    // title handlers come from HomeMenuDialogManager rather than from this
                    // controller's callbacks.
                    reLoginContoller.RequestReLogin(this.DoRetry , SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error , SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
                    // execute_ is cleared so that no callback of this controller fires for the
                    // handoff.
                    execute_ = null;
                    updator_ = ReLogin;
                    break;
                }
                else if (response.Status == 9900)
                {
					execute_ = gameMaintenance_;
					gameErrorCode_ = response.Status;
				} else {
					// Statuses that are not handled above are recorded as game errors, and the
					// loop tries again.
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
        // After three failures, ShowGameError runs on the next Update with the last attempt's
        // callback and code.
        if (retryCount == 0)
        {
            updator_ = ShowGameError;
        }
    }
    void GetStoreURLEnd()
	{
		// ボタンを押した時の正常時ボタン処理を削除
		this.updator_ = null;
		// 再試行ボタンを削除
		this.retry_ = null;
		// 処理終了
		ProcessEnd();
	}
    /// <summary>
    /// Only stops the per-frame update. isProcessing_ stays true and retry_ stays set until DoRetry
    /// restarts the request.
    /// </summary>
    void ReLogin()
    {
        updator_ = null;
    }
	#endregion
	#region PUBLIC METHODS
	// 再試行
	public void DoRetry()
	{
		if(retry_ != null)
		{
			// After a successful end, retry_ is null, so this does nothing. After a failure or a
			// relogin handoff, it runs StartGetStoreURL again.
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
			execute_();
		}
	}

	// ゲームエラー表示
	private void ShowGameError()
	{
		updator_ = null;
		gameErrorStatus_ = true;
		// gameErrorStatus_ is set before the callback runs, so the callback can read it along with
		// gameErrorCode.
		ProcessEnd();
	}

	#endregion
}

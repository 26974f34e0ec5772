/*
 * Fetches the user's data from the server with the credentials given to Initialize, and imports
 * the reply into UserData.Instance. Initialize must be called before RequestGetUserData. The
 * request only stores the credentials, which are sent on every attempt, including retries.
 * RequestGetUserData saves the callbacks and arms updator_; the next Update then calls
 * StartGetUserData, which starts the GetUserData coroutine. That coroutine makes up to three
 * attempts. Its result runs on a later Update as either a callback, a Facebook relogin, or a
 * handoff to ReLoginController. The relogin and the handoff both come back through DoRetry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetUserDataController : MonoBehaviour
{
	#region --- 変数 ---

	// userid
	private ulong userId_ = 0;
	// apikey
	private string apiKey_ = null;
	// facebookID
	private string facebookId_ = null;
	// facebookトークン
	private string accessToken_ = null;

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
	/// <summary>
	/// Only stores the values. They are read when each connection is made, so a call made between
	/// attempts changes what later attempts send.
	/// </summary>
	public void Initialize(ulong userid , string apikey , string facebookid , string accesstoken)
	{
		this.userId_ = userid;
		this.apiKey_ = apikey;
		this.facebookId_ = facebookid;
		this.accessToken_ = accesstoken;
	}
	// ユーザーデータを取得する
	public void RequestGetUserData( System.Action normal = null , System.Action error = null , System.Action maintenance = null ,System.Action title = null)
	{
		//正常時のりターン処理を保存
        this.normalEnd_ = normal;
        this.goTitle_ = title;
        //エラー時のりターン処理を保存
        this.gameError_ = error;
        this.gameMaintenance_ = maintenance;
        this.retry_ = this.StartGetUserData;
		// Arming updator_ defers the start to the next frame's Update rather than starting it
		// inside this call.
		this.updator_ = this.StartGetUserData;
    }

	#endregion

	#region PRIVATE MEHTODS

	// ユーザーデータの取得を開始する
	void StartGetUserData()
	{
		// Clearing the previous run's code and flags means each retry starts from a clean status.
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
        this.StartCoroutine("GetUserData");
	}
	private IEnumerator GetUserData()
	{
		// Three attempts at most: retryCount counts 3, 2, 1 and the loop stops when it reaches 0.
		int retryCount = 4;
        while(--retryCount > 0)
        {
            GameServer.Connection connection = NetworkHelper.GetUserData.Connect(
                this.userId_,
	            this.apiKey_,
	            this.facebookId_,
	            this.accessToken_
            );
            // Waits frame by frame until the connection completes.
            while(connection.isDone == false)
            {
                yield return null;
            }

            if(connection.isValidResponse)
            {
                NetworkHelper.GetUserData response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetUserData>(connection);
                if(response.Status == 0)
                {
                    // UserData is updated only on status 0. Failed attempts leave it as it was.
                    UserData.Instance.Import(response);
					execute_ = normalEnd_;
					updator_ = GetUserDataEnd;
                    break;
				}
                //facebookの再ログインが必要なら
                else if(response.Status == 1402)
				{
					// 実行するものを未設定にする
					execute_ = null;
					// facebook再ログインを行う
					updator_ = FacebookReLogin;
					break;
				}
				// 終了していたら
				else if(response.Status == 9500)
				{
					// 終了ボタンを押した時の処理を設定
					execute_ = goTitle_;
					// 処理終了
					updator_ = GetUserDataEnd;
					break;
				}
                //ログイン切れだったら
                else if (response.Status == 9800)
                {
                    // ReLogin処理を走らせる
                    ReLoginController reLoginContoller = SingletonMonoBehaviour<ReLoginController>.Instance;
                    // DoRetry is the relogin success callback, so a successful relogin restarts
                    // this request with the credentials already stored.
                    reLoginContoller.RequestReLogin(this.DoRetry , SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error , SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
                    execute_ = null;
                    updator_ = ReLogin;
                    break;
                }
                else if (response.Status == 9900)
                {
					execute_ = gameMaintenance_;
					gameErrorCode_ = response.Status;
				} else {
					// Any unlisted status counts as a game error, and the loop tries again
					// immediately.
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else
            {
				execute_ = gameError_;
				// A response that is not valid uses the fixed code 9999.
				gameErrorCode_ = 9999;
			}
            connection = null;
        }
        // Reached only when all three attempts fail. A break always leaves the count above zero.
        if (retryCount == 0)
        {
            updator_ = ShowGameError;
        }
    }
    void GetUserDataEnd()
	{
		// ボタンを押した時の正常時ボタン処理を削除
		this.updator_ = null;
		// 再試行ボタンを削除
		this.retry_ = null;
		// 処理終了
		ProcessEnd();
	}
	// facebookの再ログイン処理をする
	void FacebookReLogin()
	{
		// 現在行う処理を削除
		updator_ = null;
		
		// The second argument is null. The first one, DoRetry, restarts the request when retry_ is
		// still set, which it is on this path.
		SingletonMonoBehaviour<FacebookController>.Instance.FacebookInitToLogin(this.DoRetry, null);
	}
	void ReLogin()
    {
        // Only stops the update. isProcessing_ stays true while the relogin is running.
        updator_ = null;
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
			execute_();
		}
	}

	// ゲームエラー表示
	private void ShowGameError()
	{
		// Leaves retry_ set so that the error callback can offer DoRetry.
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}

	#endregion
}

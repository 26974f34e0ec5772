/*
 * Asks the server whether the Facebook user for this platform id and device id is logged in, and
 * stores the answer in isLogin. The ids come from RequestLoginCheckFacebook, and the Facebook user
 * id is read from FB.UserId at each connection. The request is deferred to the next Update, where
 * StartPostLoginCheckFacebook resets the status and starts the PostLoginCheckFacebook coroutine.
 * The coroutine makes up to three attempts and reports back through updator_, so callbacks run
 * from Update. For status 9800, the request is handed to ReLoginController, which calls DoRetry on
 * success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginCheckFacebookContoller : MonoBehaviour
{
	#region --- 変数 ---

	//プラットフォームID
	private string platformId_ = null;
	//デバイスのユニークID
	private string uuId_ = null;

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
	// ユーザーがログインしているかどうか
	public bool isLogin { get; private set; }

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

	// ログインチェックを行うＦｂ
	public void RequestLoginCheckFacebook(string platformid , string uuid ,  System.Action normal = null , System.Action error = null , System.Action maintenance = null ,System.Action title = null)
	{
		// The ids are saved here so that every attempt and every retry through DoRetry sends the
		// same values.
		this.platformId_ = platformid;
		this.uuId_ = uuid;
		//正常時のりターン処理を保存
        this.normalEnd_ = normal;
        this.goTitle_ = title;
        //エラー時のりターン処理を保存
        this.gameError_ = error;
        this.gameMaintenance_ = maintenance;
        this.retry_ = this.StartPostLoginCheckFacebook;
		// Nothing is sent during this call. The next Update calls StartPostLoginCheckFacebook.
		this.updator_ = this.StartPostLoginCheckFacebook;
    }

	#endregion

	#region PRIVATE MEHTODS

	// ログインチェックを開始する
	void StartPostLoginCheckFacebook()
	{
		updator_ = null;
		execute_ = null;
		// isProcessing_ stays true until ProcessEnd runs, or for the whole relogin handoff.
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
        this.StartCoroutine("PostLoginCheckFacebook");
	}
	private IEnumerator PostLoginCheckFacebook()
	{
		// Pre-decrement gives three attempts, with retryCount at 3, 2 and 1. The loop exits at 0
		// only when none of them breaks.
		int retryCount = 4;
        while(--retryCount > 0)
        {
            GameServer.Connection connection = NetworkHelper.PostLoginCheckFacebook.Connect(
            	this.platformId_ ,
				this.uuId_ ,
                FB.UserId
            );
            while(connection.isDone == false)
            {
                yield return null;
            }

            if(connection.isValidResponse)
            {
                NetworkHelper.PostLoginCheckFacebook response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLoginCheckFacebook>(connection);
                if (response.Status == 0)
                {
					// Any nonzero Login field counts as logged in. For example, 0 gives false and
					// 1 or 2 gives true.
					this.isLogin = response.Login != 0;
                    
					execute_ = normalEnd_;
					updator_ = PostLoginCheckFacebookEnd;
                    break;
				}
                else if(response.Status == 9500)
				{
					execute_ = goTitle_;
					updator_ = PostLoginCheckFacebookEnd;
					break;
				}
                //ログイン切れだったら
                else if (response.Status == 9800)
                {
                    // ReLogin処理を走らせる
                    ReLoginController reLoginContoller = SingletonMonoBehaviour<ReLoginController>.Instance;
                    // DoRetry as the success callback makes a successful relogin rerun this check
                    // with the saved ids. The other three handlers come from
                    // HomeMenuDialogManager.
                    reLoginContoller.RequestReLogin(this.DoRetry , SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error , SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance,SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
                    execute_ = null;
                    // ReLogin only clears updator_, so no callback of this controller fires for
                    // this status.
                    updator_ = ReLogin;
                    break;
                }
                else if (response.Status == 9900)
                {
					execute_ = gameMaintenance_;
					// The maintenance status is recorded, but the loop still tries again. The
					// maintenance callback runs only if all three attempts fail.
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
        // A break leaves the count at 1 or more, so this runs only after three failures. It uses
        // the last attempt's callback and code.
        if (retryCount == 0)
        {
            updator_ = ShowGameError;
        }
    }
    void PostLoginCheckFacebookEnd()
	{
		// ボタンを押した時の正常時ボタン処理を削除
		this.updator_ = null;
		// 再試行ボタンを削除
		this.retry_ = null;
		// 処理終了
		ProcessEnd();
	}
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
			retry_();
		}
	}
	#endregion
	#region PRIVATE METHODS

	// 処理終了
	private void ProcessEnd()
	{
		// The flag is cleared before the callback, so the callback can start a new request.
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
		// The error flag stays set until the next start resets it.
		gameErrorStatus_ = true;
		ProcessEnd();
	}

	#endregion
}

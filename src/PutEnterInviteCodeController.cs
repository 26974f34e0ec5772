/*
 * Sends an invite code to the server and, on success, stores the returned coin balance in
 * UserData.money. The request records the code and callbacks and arms updator_. On the next frame
 * Update starts the PutEnterInviteCode coroutine, which makes up to three attempts and sets the
 * callback to run in execute_ and the finishing step in updator_. The finishing step clears
 * isProcessing_ and invokes that callback. A re-login response pauses the request until
 * ReLoginController calls DoRetry.
 */
using UnityEngine;
using System.Collections;

public class PutEnterInviteCodeController : MonoBehaviour {
	System.Action updator_;
	/// <summary>
	/// The code is held between frames, so every attempt, including a restart after re-login, sends
	/// the same value.
	/// </summary>
	string inviteId_;

	/// <summary>
	/// 招待コード入力の処理中か
	/// </summary>
	bool isProcessing_ = false;
	public bool isProcessing{get{return isProcessing_;}}

	int gameErrorCode_ = 0;
	public int gameErrorCode{get{return gameErrorCode_;}}

	bool gameErrorStatus_ = false;
	public bool gameErrorStatus{get{return gameErrorStatus_;}}

	System.Action retry_;
	System.Action gameError_;
	System.Action gameMaintenance_;
	System.Action normalEnd_;
	System.Action goTitle_;
	System.Action execute_;

	// Use this for initialization
	void Awake () {
	}

	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if(updator_ != null) updator_();
	}

	/// <summary>
	/// 招待コードの送信
	/// </summary>
	public void RequestPutEnterInviteCode(string id, System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		inviteId_ = id;

		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartPutEnterInviteCode;
		// Nothing is sent yet; Update calls StartPutEnterInviteCode on the next frame.
		updator_ = StartPutEnterInviteCode;
	}

	/// <summary>
	/// 招待コードの送信開始
	/// </summary>
	void StartPutEnterInviteCode()
	{
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		StartCoroutine("PutEnterInviteCode");
	}
	
	IEnumerator PutEnterInviteCode()
	{
		int retryCount = 4;
		while(--retryCount > 0)
		{
			
			// A new connection is made for each attempt, and the coroutine yields one frame at a
			// time until it completes.
			GameServer.Connection connection = NetworkHelper.PutEnterInviteCode.Connect(UserData.Instance.userId, UserData.Instance.apiKey,inviteId_);
			while( !connection.isDone ){ yield return null; }
			
			if(connection.isValidResponse)
			{
				NetworkHelper.PutEnterInviteCode response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutEnterInviteCode>(connection);
				
				if(response.Status == 0)
				{
					// The coin balance is replaced by the server's value, not added to.
					UserData.Instance.money = (int)response.CatCoin;
					execute_ = normalEnd_;
					updator_ = PutEnterInviteCodeEnd;
						
					break;
						
				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.TITLE_REQUIRED)
				{
					execute_ = goTitle_;
					updator_ = PutEnterInviteCodeEnd;
						
					break;
						
				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.RELOGIN_REQUIRED)
				{
					ReLoginController.Instance.RequestReLogin(DoRetry, 
					                                          HomeMenuDialogManager.Instance.Error,
					                                          HomeMenuDialogManager.Instance.Maintenance,
					                                          HomeMenuDialogManager.Instance.Title);

					execute_ = null;
					updator_ = ReLogin;

					break;
						
				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.SERVER_MAINTENANCE_ERROR)
				{
					execute_ = gameMaintenance_;
					gameErrorCode_ = response.Status;
				}
				else
				{
					execute_ = gameError_;
					// The server status is kept as the error code; if later attempts fail as well,
					// the last one's code is what gameErrorCode reports.
					gameErrorCode_ = response.Status;
				}
				
			}
			else
			{
				execute_ = gameError_;
				// A response that is not valid is recorded as a client error and retried the same
				// way as a server error.
				gameErrorCode_ = (int)NetworkHelper.Utility.ResultCode.CLIENT_ERROR;
			}
			
			connection = null;
		}
		
		if(retryCount == 0) updator_ = ShowGameError;
	}

	
	void PutEnterInviteCodeEnd()
	{
		updator_ = null;
		retry_ = null;
		ProcessEnd();
	}

	void ReLogin()
	{
		updator_ = null;
	}
	
	public void DoRetry()
	{
		if(retry_ != null) retry_();
	}
	
	void ProcessEnd()
	{
		
		isProcessing_ = false;
		if(execute_ != null) execute_();
	}
	
	void ShowGameError()
	{
		updator_ = null;
		// Set only after all three attempts have failed, and read by callers through
		// gameErrorStatus.
		gameErrorStatus_ = true;
		ProcessEnd();
	}
}

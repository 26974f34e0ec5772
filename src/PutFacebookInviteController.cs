/*
 * Sends a list of Facebook friend ids as invites and, on success, updates the player's message
 * counts and the header post display. The request turns the id array into an InviteList array and
 * arms updator_. On the next frame Update starts the PutFacebookInvite coroutine, which makes up
 * to three attempts, each sending the same list with the current Facebook user id. The step left
 * in updator_ ends the request by clearing isProcessing_ and invoking the callback chosen in
 * execute_. After a re-login response the request waits for DoRetry.
 */
using UnityEngine;
using System.Collections;

public class PutFacebookInviteController : MonoBehaviour {
	System.Action updator_;

	/// <summary>
	/// Public, and rebuilt on each request; retries reuse it unchanged.
	/// </summary>
	public NetworkHelper.PutFacebookInvite.InviteList[] inviteList;

	/// <summary>
	/// Facebook招待情報の処理中か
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
	/// Facebook招待情報の送信
	/// </summary>
	public void RequestPutFacebookInvite(string[] list,System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		// A null list throws here, before any callback or state is stored; an empty list gives an
		// empty array, which is still sent.
		inviteList = new NetworkHelper.PutFacebookInvite.InviteList[list.Length];
		for ( int i = 0 ; i < list.Length ; ++i ){
			inviteList[i] = new NetworkHelper.PutFacebookInvite.InviteList();
			inviteList[i].friend_id = list[i];
		}

		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartPutFacebookInvite;
		updator_ = StartPutFacebookInvite;
	}

	/// <summary>
	/// Facebook招待情報の送信開始
	/// </summary>
	void StartPutFacebookInvite()
	{
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		StartCoroutine("PutFacebookInvite");
	}
	
	IEnumerator PutFacebookInvite()
	{
		int retryCount = 4;
		while(--retryCount > 0)
		{
			
			GameServer.Connection connection = NetworkHelper.PutFacebookInvite.Connect(UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId, inviteList);
			while( !connection.isDone ){ yield return null; }
			
			if(connection.isValidResponse)
			{
				NetworkHelper.PutFacebookInvite response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutFacebookInvite>(connection);
				
				if(response.Status == 0)
				{

					// The server's total and unread message counts replace the stored ones.
					UserData.Instance.message.SetCount((int)response.PostCount);
					UserData.Instance.message.SetUnreadCount((int)response.NewPostCount);
					
					// The header is refreshed only after both counts have been stored.
					HeaderPost.Instance.UpdatePost(0);

					HeaderPost.Instance.isGet = true;

					execute_ = normalEnd_;
					updator_ = PutFacebookInviteEnd;

					break;

				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.TITLE_REQUIRED)
				{
					execute_ = goTitle_;
					updator_ = PutFacebookInviteEnd;
					
					break;
					
				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.RELOGIN_REQUIRED)
				{
					ReLoginController.Instance.RequestReLogin(DoRetry, 
					                                          HomeMenuDialogManager.Instance.Error,
					                                          HomeMenuDialogManager.Instance.Maintenance,
					                                          HomeMenuDialogManager.Instance.Title);

					execute_ = null;
					// ReLogin clears updator_ but leaves isProcessing_ true and retry_ set, so the
					// request stays pending until the re-login flow calls DoRetry.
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
					gameErrorCode_ = response.Status;
				}
				
			}
			else
			{
				execute_ = gameError_;
				gameErrorCode_ = (int)NetworkHelper.Utility.ResultCode.CLIENT_ERROR;
			}
			
			connection = null;
		}
		
		// Only three failed attempts in a row lead here; the handler and error code from the last
		// attempt are what ShowGameError reports.
		if(retryCount == 0) updator_ = ShowGameError;
	}
	
	
	void PutFacebookInviteEnd()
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
		// Before the request finishes, this restarts it from StartPutFacebookInvite, which resets
		// the error state; afterwards it does nothing, because finishing clears retry_.
		if(retry_ != null) retry_();
	}
	
	void ProcessEnd()
	{
		
		isProcessing_ = false;
		// execute_ is null when the matching callback was not passed in, and then the request ends
		// without any notification.
		if(execute_ != null) execute_();
	}
	
	void ShowGameError()
	{
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}
}

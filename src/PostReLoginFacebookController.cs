/*
 * Re-logs in with a platform id, uuid and Facebook id. RequestReLoginFacebook stores them with the
 * callbacks and sets updator_, so the request starts on the next Update rather than inside the
 * caller. On a normal status, the returned user id and API key replace those in UserData before
 * the normal callback runs. A client-update status ends immediately with the title callback. Any
 * other outcome is retried, and after three failed attempts ShowGameError raises gameErrorStatus
 * and runs the callback chosen by the final attempt.
 */
using UnityEngine;
using System.Collections;

using static GameServer;


public class PostReLoginFacebookController : MonoBehaviour {

	System.Action updator_;

	bool isProcessing_;

	int gameErrorCode_;
	bool gameErrorStatus_;

	System.Action retry_;
	System.Action gameError_;
	System.Action gameMaintenance_;
	System.Action normalEnd_;
	System.Action goTitle_;
	System.Action execute_;

	string platformId_;
	string uuId_;
	string facebookId_;

	public bool isProcessing {
		get { return isProcessing_; }
	}

	public int gameErrorCode {
		get { return gameErrorCode_; }
	}

	public bool gameErrorStatus {
		get { return gameErrorStatus_; }
	}


	void Awake()
	{
	}


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (updator_ != null)
			updator_();
	}


	public void	RequestReLoginFacebook(string platformid, string uuid, string facebookid, System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		platformId_ = platformid;
		uuId_		= uuid;
		facebookId_	= facebookid;
		normalEnd_	= normal;
		goTitle_	= title;
		gameError_	= error;
		gameMaintenance_ = maintenance;
		// DoRetry uses this to restart from scratch. A finished success or client-update clears
		// it, so a retry after that does nothing.
		retry_		= StartPostReLoginFacebook;
		updator_	= StartPostReLoginFacebook;
	}


	void StartPostReLoginFacebook()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;

		StartCoroutine("PostReLoginFacebook");
	}


	IEnumerator PostReLoginFacebook()
	{
		// The loop body runs for 3, 2 and 1; retryCount reaches 0 only when no attempt broke out.
		int			retryCount = 3 + 1;

		while (--retryCount > 0) {
			Connection	connection = NetworkHelper.PostReloginFacebook.Connect(platformId_, uuId_, facebookId_);

			while (connection.isDone == false)
				yield return null;

			if (connection.isValidResponse == true) {
				var		response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostReloginFacebook>(connection);

				if (response.Status == (int)NetworkHelper.ErrorCode.Normal) {
					UserData.Instance.userId = response.UserId;
					UserData.Instance.apiKey = response.ApiKey;
					execute_ = normalEnd_;
					updator_ = PostReLoginFacebookEnd;
					break;
				} else if (response.Status == ((int)NetworkHelper.ErrorCode.GodError + (int)NetworkHelper.ErrorCode.ClientUpdate)) {
					execute_ = goTitle_;
					updator_ = PostReLoginFacebookEnd;
					break;
				} else if (response.Status == ((int)NetworkHelper.ErrorCode.GodError + (int)NetworkHelper.ErrorCode.Maintenance)) {
					execute_ = gameMaintenance_;
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else {
				execute_ = gameError_;
				gameErrorCode_ = (int)NetworkHelper.ErrorCode.UnityGuiError;
			}
		}

		if (retryCount == 0)
			updator_ = ShowGameError;
	}


	void PostReLoginFacebookEnd()
	{
		updator_ = null;
		retry_ = null;

		ProcessEnd();
	}


	public void DoRetry()
	{
		if (retry_ != null)
			retry_();
	}


	void ProcessEnd()
	{
		isProcessing_ = false;

		if (execute_ != null)
			execute_();
	}


	void ShowGameError()
	{
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}
}

/*
 * Logs in with a platform id, uuid and Facebook id through a per-frame dispatcher:
 * RequestLoginFacebook stores the ids and callbacks and sets updator_, so the next Update starts
 * the coroutine. A normal response stores the user id and API key in UserData and ends with the
 * normal callback. A client-update status ends at once with the title callback. Other statuses and
 * invalid responses are retried up to three attempts, after which ShowGameError runs whichever
 * callback the last attempt chose.
 */
using UnityEngine;
using System.Collections;

using static GameServer;


public class PostLoginFacebookController : MonoBehaviour {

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


	public void	RequestLoginFacebook(string platformid, string uuid, string facebookid, System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		platformId_ = platformid;
		uuId_		= uuid;
		facebookId_	= facebookid;
		normalEnd_	= normal;
		goTitle_	= title;
		gameError_	= error;
		gameMaintenance_ = maintenance;
		retry_		= StartPostLoginFacebook;
		updator_	= StartPostLoginFacebook;
	}


	void StartPostLoginFacebook()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;

		StartCoroutine("PostLoginFacebook");
	}


	IEnumerator PostLoginFacebook()
	{
		// Three attempts: pre-decrement from 4 runs the body with 3, 2 and 1, and any break leaves
		// the count above 0.
		int			retryCount = 3 + 1;

		while (--retryCount > 0) {
			Connection	connection = NetworkHelper.PostLoginFacebook.Connect(platformId_, uuId_, facebookId_);

			while (connection.isDone == false)
				yield return null;

			if (connection.isValidResponse == true) {
				var		response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLoginFacebook>(connection);

				if (response.Status == (int)NetworkHelper.ErrorCode.Normal) {
					UserData.Instance.userId = response.UserId;
					UserData.Instance.apiKey = response.ApiKey;
					execute_ = normalEnd_;
					updator_ = PostLoginFacebookEnd;
					break;
				} else if (response.Status == ((int)NetworkHelper.ErrorCode.GodError + (int)NetworkHelper.ErrorCode.ClientUpdate)) {
					execute_ = goTitle_;
					updator_ = PostLoginFacebookEnd;
					break;
				} else if (response.Status == ((int)NetworkHelper.ErrorCode.GodError + (int)NetworkHelper.ErrorCode.Maintenance)) {
					execute_ = gameMaintenance_;
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			} else {
				// An invalid response records the UnityGuiError code, which gameErrorCode then
				// returns.
				execute_ = gameError_;
				gameErrorCode_ = (int)NetworkHelper.ErrorCode.UnityGuiError;
			}
		}

		if (retryCount == 0)
			updator_ = ShowGameError;
	}


	void PostLoginFacebookEnd()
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

/*
 * Fetches maintenance info through a per-frame dispatcher: RequestGetMaintenanceInfo stores the
 * callbacks and sets updator_, so the next Update starts the coroutine. The coroutine tries the
 * connection up to three times. On success it stores the message and status and schedules the end
 * step, which runs the normal callback. If every attempt fails, ShowGameError sets the error flag
 * and runs the error callback instead. DoRetry restarts the request until a success clears retry_.
 */
using UnityEngine;
using System.Collections;

using static GameServer;


public class MaintenanceController : MonoBehaviour {

	System.Action updator_;

	bool isProcessing_;

	int gameErrorCode_;
	bool gameErrorStatus_;

	System.Action retry_;
	System.Action gameError_;
	System.Action normalEnd_;
	System.Action execute_;

	public bool isProcessing {
		get { return isProcessing_; }
	}

	public int gameErrorCode {
		get { return gameErrorCode_; }
	}

	public bool gameErrorStatus {
		get { return gameErrorStatus_; }
	}

	public string mantenanceMessage {
		get; private set;
	}
	public bool maintenanceStatus {
		get; private set;
	}

	void Awake()
	{
		maintenanceStatus = false;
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


	public void	RequestGetMaintenanceInfo(System.Action normal = null, System.Action error = null)
	{
		normalEnd_	= normal;
		gameError_	= error;
		retry_		= StartGetMaintenanceInfo;
		updator_	= StartGetMaintenanceInfo;
	}


	void StartGetMaintenanceInfo()
	{
		// Cleared first so Update does not start the coroutine again on the next frame.
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;

		StartCoroutine("GetMaintenanceInfo");
	}


	IEnumerator GetMaintenanceInfo()
	{
		// Pre-decrement from 4 gives three attempts (3, 2, 1). A break on success leaves
		// retryCount above 0, so the check below fires only when every attempt failed.
		int			retryCount = 3 + 1;

		while (--retryCount > 0) {
			Connection	connection = NetworkHelper.GetMaintenanceInfo.Connect();

			while (connection.isDone == false)
				yield return null;

			if (connection.isValidResponse == true) {
				var		response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetMaintenanceInfo>(connection);

				if (response.Status == (int)NetworkHelper.ErrorCode.Normal) {
					mantenanceMessage = response.MaintenanceBody;
					maintenanceStatus = response.MaintenanceStatus != 0;
					execute_ = normalEnd_;
					updator_ = GetMantenanceInfoEnd;
					break;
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


	void GetMantenanceInfoEnd()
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

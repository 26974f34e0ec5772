/*
 * Fetches the player's energy from the server, stores it in UserData and then reports the outcome
 * through callbacks that the caller supplies. A request only records the callbacks and arms
 * updator_, which Update runs on the next frame. That step starts the PutCheckEnergy coroutine,
 * which makes up to three attempts and leaves the chosen callback in execute_ and the finishing
 * step in updator_. Update then runs that step, which clears updator_ and, through ProcessEnd,
 * clears isProcessing_ and invokes execute_.
 */
using UnityEngine;
using System.Collections;

public class PutCheckEnergyController : MonoBehaviour {
	/// <summary>
	/// Step that Update runs each frame; every step first sets it to null so it runs only once.
	/// </summary>
	System.Action updator_;

	/// <summary>
	/// エネルギー情報の処理中か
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
	/// ログインエネルギー情報の取得
	/// </summary>
	public void RequestPutCheckEnergy(System.Action normal = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		// Kept so DoRetry can restart the whole request after a re-login; it is cleared once the
		// request finishes.
		retry_ = StartPutCheckEnergy;
		updator_ = StartPutCheckEnergy;
	}

	/// <summary>
	/// ログインエネルギー情報の取得開始
	/// </summary>
	void StartPutCheckEnergy()
	{
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		StartCoroutine("PutCheckEnergy");
	}

	IEnumerator PutCheckEnergy()
	{
		int retryCount = 4;
		// The pre-decrement gives passes with retryCount at 3, 2 and 1, which is three attempts;
		// if none breaks, the final decrement leaves it at 0.
		while(--retryCount > 0)
		{

			GameServer.Connection connection = NetworkHelper.PutCheckEnergy.Connect(UserData.Instance.userId, UserData.Instance.apiKey);
			while( !connection.isDone ){ yield return null; }

			if(connection.isValidResponse)
			{
				NetworkHelper.PutCheckEnergy response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutCheckEnergy>(connection);

				if(response.Status == 0)
				{
					UserData.Instance.userActionPoint.Value = System.Convert.ToInt32(response.Energy);
					UserData.Instance.userActionPoint.MakeRecoveryBaseDateTime (response.EnergyChangeDate, response.ServerDate, (int)response.Energy);
					execute_ = normalEnd_;
					updator_ = PutCheckEnergyEnd;

					break;

				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.TITLE_REQUIRED)
				{
					execute_ = goTitle_;
					updator_ = PutCheckEnergyEnd;

					break;

				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.RELOGIN_REQUIRED)
				{
					// DoRetry is handed to the re-login flow so that a successful re-login
					// restarts this request; isProcessing_ stays true meanwhile.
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
					// Maintenance and other errors do not break, so the request is sent again, and
					// only the last attempt's handler and code remain.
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
		
		// A break leaves retryCount at 3, 2 or 1, so only used-up attempts reach this line; for
		// example, three failures take it from 3 to 2, to 1, then to 0.
		if(retryCount == 0) updator_ = ShowGameError;
	}


	void PutCheckEnergyEnd()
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
		
		// Cleared before the callback runs, so a callback that checks isProcessing or starts a new
		// request sees the controller as idle.
		isProcessing_ = false;
		if(execute_ != null) execute_();
	}

	void ShowGameError()
	{
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}
}

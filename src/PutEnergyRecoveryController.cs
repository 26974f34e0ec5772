/*
 * Asks the server to refill the player's energy, paid for with gems, and applies the returned gem
 * and energy values to UserData. A request stores five callbacks and arms updator_. On the next
 * frame Update starts the PutEnergyRecovery coroutine, which makes up to three attempts and leaves
 * the chosen callback in execute_ and the finishing step in updator_. Update runs that step, which
 * clears isProcessing_ and invokes the callback. A shortage of gems ends the request through its
 * own callback instead of as an error.
 */
using UnityEngine;
using System.Collections;

public class PutEnergyRecoveryController : MonoBehaviour {
	System.Action updator_;

	/// <summary>
	/// エネルギー回復処理中か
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
	System.Action noGem_;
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
	/// エネルギー情報回復の取得
	/// </summary>
	public void RequestPutEnergyRecovery(System.Action normal = null, System.Action nogem = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		normalEnd_ = normal;
		noGem_ = nogem;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartPutEnergyRecovery;
		updator_ = StartPutEnergyRecovery;
	}

	/// <summary>
	/// エネルギー情報回復の取得開始
	/// </summary>
	void StartPutEnergyRecovery()
	{
		// Resets the error state from any earlier run, so gameErrorCode and gameErrorStatus
		// describe only this request.
		updator_ = null;
		execute_ = null;
		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		// The coroutine is started by its name as a string, so renaming the method also means
		// changing this string.
		StartCoroutine("PutEnergyRecovery");
	}

	IEnumerator PutEnergyRecovery()
	{
		int retryCount = 4;
		while(--retryCount > 0)
		{

			GameServer.Connection connection = NetworkHelper.PutEnergyRecovery.Connect(UserData.Instance.userId, UserData.Instance.apiKey);
			while( !connection.isDone ){ yield return null; }

			if(connection.isValidResponse)
			{
				NetworkHelper.PutEnergyRecovery response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutEnergyRecovery>(connection);

				if(response.Status == 0)
				{
					// The gem balance is replaced by the server's value, and then the header
					// display is refreshed to show it.
					UserData.Instance.gem = (int)response.GoldTuna;
					HeaderGem.Instance.UpdateGem();

					// Analytics event recording that gems were spent on action points.
					Hashtable table = new Hashtable();
					table.Add("Attribute","ActionPont");

					FlurryManager.logEvent("UsedTuna",table);

					UserData.Instance.userActionPoint.Value = (int)response.Energy;
					UserData.Instance.userActionPoint.MakeRecoveryBaseDateTime (response.EnergyChangeDate, response.ServerDate, (int)response.Energy);
					execute_ = normalEnd_;
					updator_ = PutEnergyRecoveryEnd;

					break;

				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.GOLD_TUNA_NO_MONEY)
				{
					// Too few gems ends the request at once, with no retry and without setting
					// gameErrorStatus.
					execute_ = noGem_;
					updator_ = PutEnergyRecoveryEnd;

					break;

				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.TITLE_REQUIRED)
				{
					execute_ = goTitle_;
					updator_ = PutEnergyRecoveryEnd;

					break;

				}
				else if(response.Status == (int)NetworkHelper.Utility.ResultCode.RELOGIN_REQUIRED)
				{
					ReLoginController.Instance.RequestReLogin(DoRetry, 
					                                          HomeMenuDialogManager.Instance.Error,
					                                          HomeMenuDialogManager.Instance.Maintenance,
					                                          HomeMenuDialogManager.Instance.Title);

					execute_ = null;
					// ReLogin only stops polling; retry_ still points to StartPutEnergyRecovery,
					// so when the re-login flow calls DoRetry the whole request is sent again.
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
		
		// This is reached with 0 only when all three attempts ended in maintenance, a server error
		// or an invalid response; ShowGameError then flags the error and calls the last chosen
		// handler.
		if(retryCount == 0) updator_ = ShowGameError;
	}


	void PutEnergyRecoveryEnd()
	{
		updator_ = null;
		// Clearing retry_ makes any later DoRetry do nothing once the request has finished.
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
		gameErrorStatus_ = true;
		ProcessEnd();
	}
}

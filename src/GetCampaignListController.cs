using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one server request as a small state machine driven from Update: each step sets updator_ to
/// the next step, and execute_ holds the caller callback that ProcessEnd fires.
/// </summary>
public class GetCampaignListController : MonoBehaviour {

	#region State variables and accessor variables.

	// For Process.
	Action updator_;		// It is necessary for this process behavior.

	public bool isProcessing { get{ return isProcessing_; } }
	bool isProcessing_ = false;	// It is true while process middle.

	// For game error information.
	public int gameErrorCode { get{ return gameErrorCode_; } }
	int gameErrorCode_ = 0;

	// For game error status.
	public bool gameErrorStatus { get{ return gameErrorStatus_; } }
	bool gameErrorStatus_ = false;

	// For relogin.
	Action retry_;
	Action gameError_;
	Action gameMaintenance_;
	#endregion

	Action normalEnd_;	// For process.
	Action goTitle_;	// For process.
	Action execute_;

	#region MonoBehaviour.

	// For initialize.
	void Awake()
	{
	}

	// Use this for initialization.
	void Start()
	{
	}

	// Update is called once per frame.
	void Update()
	{
		// Behavior of this process.
		if(updator_ != null) updator_();
	}

	#endregion

	#region Method of this process.

	// It was called from the other class.
	public void RequestGetCampaignList(Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		// Only stores the callbacks; the request itself starts on the next Update, through
		// updator_.
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		// Kept so DoRetry can restart the whole request after a re-login; cleared once a final
		// result is reached.
		retry_ = StartGetCampaignList;

		updator_ = StartGetCampaignList;
	}

	// Beginning of the process.
	void StartGetCampaignList()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		// Started by name, so the string must match the coroutine method name exactly.
		StartCoroutine("GetCampaignList");
	}

	// Communication with the server.
	IEnumerator GetCampaignList()
	{
		// Pre-decrement in the loop test gives three attempts (3, 2, 1); retryCount reaches 0 only
		// if none of them breaks out.
		int retryCount = 4;
		while(--retryCount > 0){
			var connection = NetworkHelper.GetCampaignList.Connect(UserData.Instance.userId, UserData.Instance.apiKey);

			// Wait in a queue until you receive a response from the server.
			while(!connection.isDone){
				yield return null;
			}

			// It was the success of communication with the server.
			if( connection.isValidResponse == true )
			{
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetCampaignList>(connection);

				// Get Success.
				if (response.Status == 0)
				{
					// save the data.
					SingletonMonoBehaviour<CampaignData>.Instance.Import(response);

					// Check of results.
					execute_ = normalEnd_;
					updator_ = GetCampaignListEnd;
					break;
				}
				else if (response.Status == 9500)//メンテナンスの場合
				{
					// Code 9500 goes to the title callback through the normal end path, so
					// gameErrorStatus stays false.
					execute_ = goTitle_;
					updator_ = GetCampaignListEnd;
					break;
				}
				else if (response.Status == 9800)
				{
					//ReLoginになる
                    SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(DoRetry, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
					execute_ = null;
					// isProcessing stays true here; the re-login calls DoRetry, which starts a
					// fresh request with its own three attempts.
					updator_ = ReLogin;
					break;
				}
				else if (response.Status == 9900) {
					// Maintenance and other errors do not break, so they are retried; only the
					// last failure's callback and code are kept.
					execute_ = gameMaintenance_;
					gameErrorCode_ = response.Status;
				} else {
					execute_ = gameError_;
					gameErrorCode_ = response.Status;
				}
			}
			else {
				execute_ = gameError_;
				gameErrorCode_ = 9999;
			}
			connection = null;
		}

		// Reached only after three failures without a break; a success, 9500 or 9800 leaves
		// retryCount above 0.
		if( retryCount==0 ) updator_ = ShowGameError;
	}

	// The end of the process.
	void GetCampaignListEnd()
	{
		updator_ = null;
		// Clearing retry_ makes a later DoRetry do nothing once this request has ended.
		retry_ = null;
		ProcessEnd();
	}

	void ReLogin()
	{
		updator_ = null;
	}
	public void DoRetry()
	{
		if (null != retry_)
		{
			retry_();
		}
	}

	void ProcessEnd()
	{
		isProcessing_ = false;
		// execute_ may be null, for example when the caller passed no callback for this outcome.
		if (null != execute_)
		{
			execute_();
		}
	}

	void ShowGameError()
	{
		updator_ = null;
		gameErrorStatus_ = true;
		ProcessEnd();
	}

	#endregion
}

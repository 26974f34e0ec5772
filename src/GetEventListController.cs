using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Same three-attempt request flow as the campaign list controller, but the result is written
/// straight into GameData.
/// </summary>
public class GetEventListController : MonoBehaviour {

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
	public void RequestGetEventList(Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartGetEventList;

		updator_ = StartGetEventList;
	}

	// Beginning of the process.
	void StartGetEventList()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		// Started by name, so the string must match the GetEventList method name exactly.
		StartCoroutine("GetEventList");
	}

	// Communication with the server.
	IEnumerator GetEventList()
	{
		// Three attempts: the loop test runs with 3, 2 and 1, and exits with retryCount at 0 only
		// if no attempt broke out.
		int retryCount = 4;
		while(--retryCount > 0){
			var connection = NetworkHelper.GetEventList.Connect( UserData.Instance.userId, UserData.Instance.apiKey
			);

			// Wait in a queue until you receive a response from the server.
			while(!connection.isDone){
				yield return null;
			}

			// It was the success of communication with the server.
			if( connection.isValidResponse == true )
			{
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetEventList>(connection);

				// Get Success.
				if (response.Status == 0)
				{
					// Save the data.
					GameData.Instance.linkEventPage = response.NoticeUrl;
					// The old list is cleared only on success, so a failed request leaves the
					// previous events in place.
					GameData.Instance.eventData.Clear();
					for(int i=0; i<response.EventList.Length; i++){
						var evnt = new EventData.EventDataDetail();
						evnt.eventId   = (int)response.EventList[i].EventId;
						evnt.eventName = response.EventList[i].EventName;
						// ParseExact throws FormatException if a date does not match this exact
						// pattern, for example "2000-01-02 03:04:05" parses and a value without
						// seconds does not. The null provider means the current culture is used.
						evnt.eventStart = DateTime.ParseExact(response.EventList[i].StartDate,  "yyyy-MM-dd HH:mm:ss", null);
						evnt.eventEnd   = DateTime.ParseExact(response.EventList[i].EndDate,  "yyyy-MM-dd HH:mm:ss", null);
						GameData.Instance.eventData.Add(evnt);
					}

					// Check of results.
					execute_ = normalEnd_;
					updator_ = GetEventListEnd;
					break;
				}
				else if (response.Status == 9500)//メンテナンスの場合
				{
					// Code 9500 ends normally through the title callback; gameErrorStatus is not
					// set.
					execute_ = goTitle_;
					updator_ = GetEventListEnd;
					break;
				}
				else if (response.Status == 9800)
				{
					//ReLoginになる
                    SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(DoRetry, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
					execute_ = null;
					// The request stays in progress until the re-login calls DoRetry, which
					// restarts it with a fresh attempt count.
					updator_ = ReLogin;
					break;
				}
				else if (response.Status == 9900) {
					// No break here: maintenance and other errors are retried, and only the last
					// outcome is reported.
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

		// True only when all three attempts failed; ProcessEnd then runs the callback saved from
		// the final failure.
		if( retryCount==0 ) updator_ = ShowGameError;
	}

	// The end of the process.
	void GetEventListEnd()
	{
		updator_ = null;
		// After this, DoRetry has no effect until a new request is made.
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

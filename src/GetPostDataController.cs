using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fetches the player's inbox with the same three-attempt request flow and updates the header
/// unread count.
/// </summary>
public class GetPostDataController : MonoBehaviour {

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
	public void RequestGetPostData(Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		normalEnd_ = normal;
		goTitle_ = title;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		retry_ = StartGetPostData;

		updator_ = StartGetPostData;
	}

	// Beginning of the process.
	void StartGetPostData()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		// Started by name, so the string must stay equal to the GetPostData method name.
		StartCoroutine("GetPostData");
	}

	// Communication with the server.
	IEnumerator GetPostData()
	{
		// Three attempts (3, 2, 1); leaving the loop with 0 means all of them failed.
		int retryCount = 4;
		while (--retryCount > 0)
		{
			var connection = NetworkHelper.GetPostData.Connect(
				UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId
			);

			// Wait in a queue until you receive a response from the server.
			while(!connection.isDone){
				yield return null;
			}

			// It was the success of communication with the server.
			if( connection.isValidResponse == true )
			{
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetPostData>(connection);

				// Get Success.
				if (response.Status == 0)
				{
					UserData.Instance.message.Import(response.PostList);
					// Import must run first, because the header reads unreadCount from the data it
					// has just imported.
					SingletonMonoBehaviour<HeaderPost>.Instance.UpdatePost(UserData.Instance.message.unreadCount);

					// Check of results.
					execute_ = normalEnd_;
					updator_ = GetPostDataEnd;
					break;
				}
				else if (response.Status == 9500)//メンテナンスの場合
				{
					execute_ = goTitle_;
					// Code 9500 ends through the title callback; gameErrorStatus stays false.
					updator_ = GetPostDataEnd;
					break;
				}
				else if (response.Status == 9800)
				{
					//ReLoginになる
                    SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(DoRetry, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
					execute_ = null;
					// isProcessing stays true until the re-login triggers DoRetry, which restarts
					// the request from the beginning.
					updator_ = ReLogin;
					break;
				}
				else if (response.Status == 9900) {
					// Maintenance and other errors fall through and are retried; only the final
					// failure's callback is kept.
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

		// Only after all three attempts failed; the header and inbox are left untouched.
		if(retryCount==0) updator_ = ShowGameError;
	}

	// The end of the process.
	void GetPostDataEnd()
	{
		updator_ = null;
		// Once the request has ended, DoRetry does nothing.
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

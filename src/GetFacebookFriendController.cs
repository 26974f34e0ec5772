using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fetches one page of friends through the same three-attempt state machine and keeps the results
/// in friendList.
/// </summary>
public class GetFacebookFriendController : MonoBehaviour {

	#region State variables and accessor variables.

	// For Process.
	Action updator_;		// It is necessary for this process behavior.
	public bool isProcessing
	{
		get{ return isProcessing_; }
	}
	private bool isProcessing_ = false;	// It is true while process middle.

	// For game error information.
	public int gameErrorCode
	{
		get{ return this.gameErrorCode_; }
	}
	private int gameErrorCode_ = 0;

	// For game error status.
	public bool gameErrorStatus
	{
		get{ return this.gameErrorStatus_; }
	}
	private bool gameErrorStatus_ = false;

	// For relogin.
	Action retry_;
	Action gameError_;
	Action gameMaintenance_;
	#endregion
	/// <summary>
	/// Cleared at each RequestFriendList call and filled only on success, so it is empty while a
	/// request runs and after a failure.
	/// </summary>
	public List<FriendData.FriendDataDetail> friendList{ get; private set; }
	
	Action normalEnd_;	// For process.
	Action goTitle_;	// For process.
	Action execute_;

	int page_;

	#region MonoBehaviour.

	// For initialize.
	void Awake()
	{
		// Created in Awake so RequestFriendList can Clear it before any request.
		friendList = new List<FriendData.FriendDataDetail>();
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
	public void RequestFriendList(int page, Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		page_ = page;
		// Cleared here and not in StartGetFacebookFriend, so a re-login retry adds to the same
		// list; rows are only added by a successful response.
		friendList.Clear();

		normalEnd_ = normal;
		gameError_ = error;
		gameMaintenance_ = maintenance;
		goTitle_ = title;
		retry_ = StartGetFacebookFriend;
		updator_ = StartGetFacebookFriend;
	}

	// Beginning of the process.
	void StartGetFacebookFriend()
	{
		updator_ = null;
		execute_ = null;

		isProcessing_ = true;
		gameErrorStatus_ = false;
		gameErrorCode_ = 0;
		StartCoroutine("GetFacebookFriend");
	}

	// Communication with the server.
	IEnumerator GetFacebookFriend()
	{
		// Three attempts in total; retryCount is 0 after the loop only if every attempt failed
		// without a break.
		int retryCount = 4;
		while (--retryCount > 0)
		{
			// Sends the page size from GameData and the requested page, both cast to uint, so a
			// negative value would wrap around to a very large number.
			var connection = NetworkHelper.GetFacebookFriend.Connect(UserData.Instance.userId, UserData.Instance.apiKey, FB.UserId, FB.AccessToken, (uint)GameData.Instance.pageOutputFriendMax, (uint)page_);
			// Wait in a queue until you receive a response from the server.
			while(!connection.isDone){
				yield return null;
			}

			// It was the success of communication with the server.
			if (connection.isValidResponse == true)
			{
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetFacebookFriend>(connection);

				// Get Success.
				if (response.Status == 0)
				{
					// PesterCount is stored before the friend rows are built, and only when the
					// request succeeds.
					UserData.Instance.pesterCount = response.PesterCount;

					for(int i=0; i<response.FacebookFriendList.Length; i++){
						var foo = new FriendData.FriendDataDetail();
						foo.facebookFriendId           = response.FacebookFriendList[i].FacebookId;
						foo.facebookFriendName         = response.FacebookFriendList[i].FacebookName;
						foo.facebookFriendThumbnailURL = response.FacebookFriendList[i].FacebookPicture;
						foo.StagePosition              = response.FacebookFriendList[i].StageId;
						foo.presentFlag                = false;
						//Pesterを行っているかどうか
						for(int j=0; j<response.PesterUserList.Length; j++){
							if(foo.facebookFriendId == response.PesterUserList[j].PesterUserId)
							{
								foo.presentFlag = true;
								break;
							}
						}
						friendList.Add(foo);
					}

					// Check of results.
					execute_ = normalEnd_;
					updator_ = GetFacebookFriendEnd;
					break;
				}
				else if (response.Status == 9500)//メンテナンスの場合
				{
					execute_ = goTitle_;
					// Code 9500 ends through the title callback without setting gameErrorStatus.
					updator_ = GetFacebookFriendEnd;
					break;
				}
				else if (response.Status == 9800)
				{
					//ReLoginになる
                    SingletonMonoBehaviour<ReLoginController>.Instance.RequestReLogin(DoRetry, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Error, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Maintenance, SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.Title);
					execute_ = null;
					// Remains in progress until the re-login calls DoRetry, which restarts the
					// request with the same page_.
					updator_ = ReLogin;
					break;
				}
				else if (response.Status == 9900) {
					// Not a break: the failure is retried, and the callback and code from the last
					// attempt are the ones used.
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

		// Only after three failed attempts; ProcessEnd then fires the last failure's callback.
		if(retryCount==0) updator_ = ShowGameError;
	}

	// The end of the process.
	void GetFacebookFriendEnd()
	{
		updator_ = null;
		// Prevents a later DoRetry from restarting a request that has already finished.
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

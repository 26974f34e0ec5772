using System;
using UnityEngine;
using System.Collections;
using GameDataEditor;

/// <summary>
/// Marks one post read on the server, which also credits what the post carries. Every balance the
/// response returns is written to UserData and the header.
/// </summary>
public class PutPostReadController : MonoBehaviour
{
	/// <summary>
	/// Run every frame while set
	/// </summary>
	private Action updator_;

	// Handlers run at the end
	private	Action retry_;
	private	Action gameError_;
	private	Action gameMaintenance_;
	private	Action normalEnd_;
	private	Action goTitle_;
	private	Action execute_;

	// Request data
	private int postType_;
	private int postId_;

	/// <summary>
	/// Runs the update function
	/// </summary>
	void Update()
	{
		if (this.updator_ != null) {
			this.updator_();
		}
	}

	/// <summary>
	/// Sends put_post_read for the given post, then calls one of the handlers
	/// </summary>
	public void RequestPutPostRead(int posttype, int postid, Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		this.postType_ = posttype;
		this.postId_ = postid;

		this.normalEnd_ = normal;
		this.goTitle_ = title;
		this.gameError_	= error;
		this.gameMaintenance_	= maintenance;
		this.retry_	= this.StartPutPostRead;
		this.updator_ = this.StartPutPostRead;
	}

	/// <summary>
	/// Starts the request
	/// </summary>
	void StartPutPostRead()
	{
		this.updator_ = null;
		this.execute_ = null;

		StartCoroutine ("PutPostRead");
	}

	/// <summary>
	/// Up to NETWORK_CONNECT_RETRY_COUNT attempts; success, title and re-login stop early
	/// </summary>
	IEnumerator PutPostRead()
	{
		int retryCount = Global.NETWORK_CONNECT_RETRY_COUNT;
		while (retryCount > 0) {
			GameServer.Connection connection = NetworkHelper.PutPostRead.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				FB.UserId,
				(ushort)postType_,
				(uint)postId_
			);
			while (connection.isDone == false) {
				yield return null;
			}

			if (connection.isValidResponse == true) {
				NetworkHelper.PutPostRead response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutPostRead>(connection);

				if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.SUCCESS)
				{
					UserData.Instance.ownership.Import(response.CatList);
					UserData.Instance.gem = (int)response.GoldTuna;
					UserData.Instance.money = (int)response.CatCoin;
					HeaderGem.Instance.UpdateGem();
					HeaderCoin.Instance.UpdateCoin();
					UserData.Instance.userActionPoint.Value = (int)response.Energy;
					UserData.Instance.userActionPoint.MakeRecoveryBaseDateTime(response.EnergyChangeDate, response.ServerDate, (int)response.Energy);

					UserData.Instance.message.Import(response.PostList);
					HeaderPost.Instance.UpdatePost(UserData.Instance.message.unreadCount);

					this.execute_ = normalEnd_;
					this.updator_ = this.PutPostReadEnd;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_SERVER_MAINTENANCE) {
					this.execute_ = goTitle_;
					this.updator_ = this.PutPostReadEnd;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_NEED_RELOGIN) {
					ReLoginController.Instance.RequestReLogin(
						this.DoRetry,
						HomeMenuDialogManager.Instance.Error,
						HomeMenuDialogManager.Instance.Maintenance,
						HomeMenuDialogManager.Instance.Title);

					// Waits for the re-login, which calls DoRetry to send the read again.
					this.execute_ = null;
					this.updator_ = this.ReLogin;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_ADMIN_MAINTENANCE) {
					this.execute_ = gameMaintenance_;

				} else {
					this.execute_ = gameError_;
				}

			} else {
				this.execute_ = gameError_;
			}

			connection = null;

			retryCount--;
		}

		// Attempts used up: the handler of the last attempt runs.
		if (retryCount <= 0) {
			this.updator_ = this.PutPostReadEnd;
		}
	}

	/// <summary>
	/// Ends the request and runs the chosen handler
	/// </summary>
	void PutPostReadEnd()
	{
		this.updator_ = null;
		this.retry_ = null;

		if (this.execute_ != null) {
			this.execute_();
		}
	}

	/// <summary>
	/// Waits for the re-login
	/// </summary>
	void ReLogin()
	{
		this.updator_ = null;
	}

	/// <summary>
	/// Sends the request again
	/// </summary>
	public void DoRetry()
	{
		if (this.retry_ != null) {
			this.retry_();
		}
	}
}

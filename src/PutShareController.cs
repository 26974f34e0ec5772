using System;
using UnityEngine;
using System.Collections;
using GameDataEditor;

/// <summary>
/// Tells the server about a share before it is posted. The reward arrives as a post, so the post
/// counts are refreshed and the post box fetches again on its next opening.
/// </summary>
public class PutShareController : MonoBehaviour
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
	private int shareId_;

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
	/// Sends put_share for the given share type, then calls one of the handlers
	/// </summary>
	public void RequestPutShare(int shareId, Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		this.shareId_ = shareId;

		this.normalEnd_ = normal;
		this.goTitle_ = title;
		this.gameError_	= error;
		this.gameMaintenance_	= maintenance;
		this.retry_	= this.StartPutShare;
		this.updator_ = this.StartPutShare;
	}

	/// <summary>
	/// Starts the request
	/// </summary>
	void StartPutShare()
	{
		this.updator_ = null;
		this.execute_ = null;

		StartCoroutine ("PutShare");
	}

	/// <summary>
	/// Up to NETWORK_CONNECT_RETRY_COUNT attempts; success, title and re-login stop early
	/// </summary>
	IEnumerator PutShare()
	{
		int retryCount = Global.NETWORK_CONNECT_RETRY_COUNT;
		while (retryCount > 0) {
			GameServer.Connection connection = NetworkHelper.PutShare.Connect(
				UserData.Instance.userId,
				UserData.Instance.apiKey,
				FB.UserId,
				(ushort)shareId_
			);
			while (connection.isDone == false) {
				yield return null;
			}

			if (connection.isValidResponse == true) {
				NetworkHelper.PutShare response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutShare>(connection);

				if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.SUCCESS)
				{
					UserData.Instance.message.SetCount((int)response.PostCount);
					UserData.Instance.message.SetUnreadCount((int)response.NewPostCount);
					HeaderPost.Instance.UpdatePost(0);
					HeaderPost.Instance.isGet = true;

					this.execute_ = normalEnd_;
					this.updator_ = this.PutShareEnd;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_SERVER_MAINTENANCE) {
					this.execute_ = goTitle_;
					this.updator_ = this.PutShareEnd;
					break;

				} else if(response.Status == (ushort)NetworkStatus.RESPONSE_STATUS.ERR_NEED_RELOGIN) {
					ReLoginController.Instance.RequestReLogin(
						this.DoRetry,
						HomeMenuDialogManager.Instance.Error,
						HomeMenuDialogManager.Instance.Maintenance,
						HomeMenuDialogManager.Instance.Title);

					// Waits for the re-login, which calls DoRetry to send the share again.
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
			this.updator_ = this.PutShareEnd;
		}
	}

	/// <summary>
	/// Ends the request and runs the chosen handler
	/// </summary>
	void PutShareEnd()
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

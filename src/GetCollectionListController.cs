/*
 * Fetches the player's unlocked cards from the server and replaces UserData's card list with them.
 * RequestCollectionList stores the caller's callbacks and starts a coroutine that tries the
 * request up to three times. The coroutine does not call back itself: it sets updator_, which
 * Update runs on the next frame to finish, show an error, or wait for re-login. isProcessing stays
 * true from the start of a request until one of these outcomes is handled.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ホームメニューでコレクションリストのアイテムを取得する
/// </summary>
public class GetCollectionListController : MonoBehaviour
{
	private Action updator_;
	
	private bool isProcessing_;
	
	public bool isProcessing { get { return isProcessing_; } }
	
	private int gameErrorCode_;
	
	public int gameErrorCode { get { return gameErrorCode_; } }
	
	private bool gameErrorStatus_;
	
	public bool gameErrorStatus { get { return gameErrorStatus_; } }
	
	private Action retry_;

	private Action gameError_;

	private Action gameMaintenance_;

	private Action normalEnd_;

	private Action execute_;
	
	private Action goTitle_;
	
	void Awake ()
	{

	}

	void Start ()
	{
		
	}
	
	void Update ()
	{
		if (updator_ != null)
			updator_();
	}
	
	public void RequestCollectionList (Action normal = null, Action error = null, Action maintenance = null, Action title = null)
	{
		normalEnd_ = normal;
		
		gameError_ = error;
		
		gameMaintenance_ = maintenance;
		
		retry_ = StartGetCollectionList;
		
		goTitle_ = title;

		StartGetCollectionList ();
	}
	
	void StartGetCollectionList ()
	{
		updator_ = null;
		
		execute_ = null;

		isProcessing_ = true;
		
		gameErrorStatus_ = false;
		
		gameErrorCode_ = 0;
		
		StartCoroutine ("GetCollectionList");
	}

	IEnumerator GetCollectionList ()
	{
		var retryCount = 4;
		
		// Starting at 4 with a pre-decrement gives three attempts (3, 2, 1). retryCount reaches 0
		// only when all three attempts end without a break, and ShowGameError then runs the
		// execute_ set by the last failure.
		while (--retryCount > 0)
		{
			var connection = NetworkHelper.GetCardList.Connect (UserData.Instance.userId, UserData.Instance.apiKey);
			
			while (!connection.isDone)
			{
				yield return null;
			}
			
			if (connection.isValidResponse)
			{
				var response = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetCardList> (connection);
				
				if (response.Status == 0)
				{
					UserData.Instance.cardList.Clear ();

					for (int i = 0; i < response.CardList.Length; i++)
					{
						if (response.CardList [i].Unlock == 1) {
							// The list is rebuilt from the response on every request.
							UserData.Instance.cardList.Add ((int)response.CardList [i].CardId);
						}
					}

					this.execute_ = normalEnd_;
					this.updator_ = GetCollectionListEnd;

					break;
				} else {
					if (response.Status == 9500) {
						this.execute_ = goTitle_;
						this.updator_ = GetCollectionListEnd;
						break;
					}

					if (response.Status == 9800) {
						// Status 9800 hands off to re-login, whose success runs DoRetry and
						// restarts the whole request through retry_. isProcessing stays true in
						// the meantime.
						ReLoginController.Instance.RequestReLogin (DoRetry,
						                                           HomeMenuDialogManager.Instance.Error,
						                                           HomeMenuDialogManager.Instance.Maintenance,
						                                           HomeMenuDialogManager.Instance.Title);
						this.execute_ = null;
						this.updator_ = ReLogin;
						break;
					} else if (response.Status == 9900) {
						// Maintenance and other error statuses do not break, so they are retried
						// at once with no delay.
						this.execute_ = gameMaintenance_;
						this.gameErrorCode_ = response.Status;
					} else {
						this.execute_ = gameError_;
						this.gameErrorCode_ = response.Status;
					}
				}
			} else {
				this.execute_ = gameError_;
				this.gameErrorCode_ = 9999;
			}

			connection = null;
		}

		if (retryCount == 0)
		{
			this.updator_ = ShowGameError;
		}
	}

	void GetCollectionListEnd ()
	{
		updator_ = null;
		
		// Clearing retry_ makes a later DoRetry do nothing.
		retry_ = null;
		
		ProcessEnd ();
	}
	
	void ReLogin ()
	{
		updator_ = null;
	}

	public void DoRetry ()
	{
		if (retry_ != null)
			retry_ ();
	}

	void ProcessEnd ()
	{
		isProcessing_ = false;

		if (execute_ != null)
			execute_ ();
	}
	
	void ShowGameError ()
	{
		updator_ = null;
		
		gameErrorStatus_ = true;
		
		ProcessEnd ();
	}
}

/*
 * Coordinates the collection scene. On Start it registers itself as the static instance, sets up
 * the page view, shows a connecting indicator and requests the owned card list. The success and
 * error callbacks both fill the card grid, while the maintenance and title callbacks only stop the
 * indicator and show a dialog. Opening a card detail fades in an overlay, enables a lock collider
 * and shows the CardController; Update waits for that controller to become inactive and then fades
 * the overlay back.
 */
using UnityEngine;

/// <summary>
/// コレクションシーンのマネージャー
/// </summary>
public class CollectionManager : MonoBehaviour
{
	private const byte DIALOG_NO = 0;
	
	[SerializeField]
	private CollectionController collectionControler;

	[SerializeField]
	private CardController cardController;

	[SerializeField]
	private BoxCollider lockCollider;

	public TweenAlpha tweenAlpha;
	
	public static byte forwardDialogNo = DIALOG_NO;
	
	public AudioClip SEKettei;

	private bool isPreLock;
	private bool isBackLock;
	private bool isDetailView;
	public bool isNewCardOpen;
	
	void Start ()
	{
		gInstance = this;

		Initialize ();
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			// While the card detail is open or closing, Escape is left to it; once leaving has
			// begun, Escape is ignored.
			if (cardController.isActive) {
				return;
			}

			if (isBackLock)
			{
				return;
			}

            OnClickBackButton();
		}

		CheckAlphaPlayReverse ();
	}

	void CheckAlphaPlayReverse ()
	{
		// Runs every frame. The overlay fades out only after a detail view was opened and the card
		// controller has finished hiding its contents.
		if (!isDetailView)
		{
			return;
		}
		
		if (cardController.isActive)
		{
			return;
		}

		tweenAlpha.PlayReverse ();
		
		isDetailView = false;
	}

	void GoBackScene ()
	{
		TransitionCollider.Instance.Play (GoBackSceneEnd);
	}
	
	void GoBackSceneEnd ()
	{
		LoadLevelHelper.PopLevel (1);
	}

	void Initialize ()
	{
		collectionControler.Initialize ();

		ConnectingIndicator.Instance.Play (ConnectingIndicator.Type.Normal, false);

		GetComponent<GetCollectionListController> ().RequestCollectionList (GetCollectionList_Success,
		                                                            GetCollectionList_Error,
		                                                            GetCollectionList_Maintenance,
		                                                            GetCollectionList_Title);
	}

	/**
	 * Scene遷移ボタンを押したときの処理
	 */
	public void OnClickBackButton()
	{

		// Leaving is blocked while the card list request is still in progress, including while it
		// waits for re-login.
		if (GetComponent<GetCollectionListController>().isProcessing)
		{
			return;
		}

		if (isNewCardOpen)
		{
			isNewCardOpen = false;
			SaveData.SaveNewCard ();
            Debug.Log("SAVE NEW CARD STATE");
		}
		
		isBackLock = true;
		
		TinyAudio.PlaySE (SEKettei);
		
		TransitionCollider.Instance.Play (TransationFinishBackButton);

	}

	void TransationFinishBackButton ()
	{
		Application.LoadLevel ("HomeMenu");
	}

	#region Open/Close関数
	public void Open_CollecionDetail (int cardId)
	{
		if (cardController.isActive) {
			return;
		}
		
		tweenAlpha.PlayForward ();
		
		lockCollider.enabled = true;
		
		cardController.Show (cardId);
		
		// Makes OnEndTweenAlpha skip the end of this forward fade so the lock collider stays on;
		// the end of the later reverse fade then disables it.
		isPreLock = true;
		isDetailView = true;
	}

	public void Close_CollecionDetail ()
	{
        Debug.Log("PUSH COLLECTION DETAILS");
		tweenAlpha.PlayReverse ();
	}

	public void OnEndTweenAlpha ()
	{
        Debug.Log("APLHA END");
		if (isPreLock)
		{
			isPreLock = false;
			return;
		}

		lockCollider.enabled = false;
	}
	#endregion

	#region GetCollectionList

	public void GetCollectionList_Success ()
	{
		ConnectingIndicator.Instance.Stop ();

		collectionControler.SetCardData ();
	}
	
	public void GetCollectionList_Error ()
	{
		ConnectingIndicator.Instance.Stop ();
		HomeMenuDialogManager.Instance.Error (false);
		// The grid is still filled after an error, using whatever card list UserData already
		// holds.
		collectionControler.SetCardData ();
	}
	
	public void GetCollectionList_Maintenance ()
	{
		ConnectingIndicator.Instance.Stop ();
		HomeMenuDialogManager.Instance.Maintenance ();
	}
	
	public void GetCollectionList_Title ()
	{
		ConnectingIndicator.Instance.Stop ();
		HomeMenuDialogManager.Instance.Title ();
	}
	#endregion

	protected static CollectionManager gInstance;
    
	public static CollectionManager Instance ()
	{
		return gInstance;
	}
}

/*
 * Shows a player's record panel: the perfect rate for the selected area, the perfect rate over all
 * areas, the name and the avatar. SetUserRecordData must be called before SettingPlayerRecord,
 * which does nothing without data. OnUpdate_UserTexture separately requests the avatar, and
 * OnFinishedAvatarAtlasManager applies it once loaded. A stage counts as perfect when its pin
 * count reaches the stage's total.
 */
using UnityEngine;

public class PlayerRecord : MonoBehaviour {

	[SerializeField]
	UISprite mPlayerIcon;
	[SerializeField]
	UILabel mPlayerName;
	[SerializeField]
	UILabel mAllPerfectRate;
	[SerializeField]
	UILabel mEriaPerfectRate;
	[SerializeField]
	UILabel mEriaName;
	[SerializeField]
	GameObject mPrevArrow;
	[SerializeField]
	GameObject mNextArrow;
	
	PlayerRecordData mUserRecordData;

	public AvatarAtlasManager avatarAtlasManager;

	bool isSpecial;


	readonly Color completeColor = new Color( 1f, 0.5f, 0f );

	/// <summary>
	/// The area number is 1-based; lookups into the area stage arrays subtract 1.
	/// </summary>
	int mEriaNo = 1;
	
	void Start ()
	{}

	void Update () 
	{}

	public void SetUserRecordData ( ref PlayerRecordData playerData )
	{
		mUserRecordData = playerData;
	}

	public void SettingPlayerRecord( int eriaNo, bool isSp )
	{
		if( mUserRecordData == null )
		{
			return;
		}

		mEriaNo = eriaNo;
		isSpecial = isSp;

		OnUpdate_SelectEriaLabel();
		OnUpdate_AllEriaLabel();
		OnUpdate_UserNameLabel();
	}

	void OnUpdate_AllEriaLabel()
	{
		int allStageSize = MasterData.area.Count + MasterData.specialarea.Count;
		int clearNum = 0;

		for( int i = 0; i < MasterData.area.stages.Length; i++ )
		{
			for ( int j = MasterData.area.stages[i].startLevel; j <= MasterData.area.stages[i].endLevel; j++ )
			{
				// Each level number is looked up as a stage id, so every level in the range must
				// have an imported record; the indexer returns null otherwise.
				PlayerRecordData.StageDetail detail = mUserRecordData.stage[j];
				
				uint pinNum = detail.pins;
				int maxPinNum = LevelDataUtility.GetTotalPin(detail.id);
				
				if ( pinNum < maxPinNum )
				{
					continue;
				}
				
				clearNum += 1;
			}
		}

		for( int i = 0; i < MasterData.specialarea.stages.Length; i++ )
		{
			for ( int j = MasterData.specialarea.stages[i].startLevel; j <= MasterData.specialarea.stages[i].endLevel; j++ )
			{
				PlayerRecordData.StageDetail detail = mUserRecordData.stage[j];
				
				uint pinNum = detail.pins;
				int maxPinNum = LevelDataUtility.GetTotalPin(detail.id);
				
				if ( pinNum < maxPinNum )
				{
					continue;
				}
				
				clearNum += 1;
			}
		}
		
		// Truncates to one decimal. For example, 7 perfect stages of 30 give 7 * 100 / 30 = 23.33;
		// times 10 is 233.3, which is cast to 233, and 233 / 10 shows 23.3%.
		int rate = (int)( ( clearNum * 100f / allStageSize ) * 10f );
		
		float perfectRate = rate / 10f;
		
		mAllPerfectRate.text = perfectRate.ToString("F1") + "%";
		
		// Exact equality is reliable here because only a rate of 1000 divided by 10 yields 100.
		if ( perfectRate == 100f )
		{
			mAllPerfectRate.color = completeColor;
		}
		else
		{
			mAllPerfectRate.color = Color.black;
		}
	}

	void OnUpdate_SelectEriaLabel()
	{
		int clearNum	= 0;
		int stageSize	= 0;

		if(isSpecial == true)
		{
			mEriaName.text = "すぺしゃる";

			// Level ranges are inclusive, so start 11 and end 20 make 10 stages.
			stageSize = MasterData.specialarea.stages[mEriaNo -1].endLevel - MasterData.specialarea.stages[mEriaNo -1].startLevel + 1;

			for(int i = MasterData.specialarea.stages[mEriaNo -1 ].startLevel; i <= MasterData.specialarea.stages[mEriaNo -1 ].endLevel; ++i )
			{
				PlayerRecordData.StageDetail detail = mUserRecordData.stage[i];

				uint pinNum = detail.pins;
				int maxPinNum = LevelDataUtility.GetTotalPin(detail.id);

				if ( pinNum < maxPinNum )
				{
					continue;
				}
				
				clearNum += 1;
			}
		}
		else
		{
			mEriaName.text = "えりあ" + mEriaNo.ToString("00");

			stageSize = MasterData.area.stages[mEriaNo -1 ].endLevel - MasterData.area.stages[mEriaNo -1 ].startLevel + 1;

			for(int i = MasterData.area.stages[mEriaNo -1 ].startLevel; i <= MasterData.area.stages[mEriaNo -1 ].endLevel; ++i )
			{
				PlayerRecordData.StageDetail detail = mUserRecordData.stage[i];

				uint pinNum = detail.pins;
				int maxPinNum = LevelDataUtility.GetTotalPin(detail.id);

				if ( pinNum < maxPinNum )
				{
					continue;
				}
				
				clearNum += 1;
			}
		}

		int rate = (int)( ( clearNum * 100f / stageSize ) * 10f );
		
		float perfectRate = rate / 10f;
		
		mEriaPerfectRate.text = perfectRate.ToString("F1") + "%";

		if ( perfectRate == 100f )
		{
			mEriaPerfectRate.color = completeColor;
		}
		else
		{
			mEriaPerfectRate.color = Color.black;
		}

		// The special view acts as the last page: it hides the next arrow. The previous arrow is
		// hidden only on normal area 1.
		if (isSpecial == true) {
			mNextArrow.SetActive(false);
			mPrevArrow.SetActive(true);
		} else {
			mNextArrow.SetActive(true);
			if(mEriaNo == 1){
				mPrevArrow.SetActive(false);
			}else{
				mPrevArrow.SetActive(true);
			}
		}
	}

	void OnUpdate_UserNameLabel()
	{
		string viewString = mUserRecordData.mPlayerFaceBookName;

		if( viewString == null )
		{
			viewString = string.Empty;
		}

		mPlayerName.text = viewString;
	}

	public void OnUpdate_UserTexture()
	{
		// Avatar loading needs a Facebook login; without one the icon is left unchanged.
		if( FB.IsLoggedIn == false )
		{
			return;
		}

		// The callback is set before Request and Load so the finished atlas is routed back to this
		// panel.
		avatarAtlasManager.onFinished = OnFinishedAvatarAtlasManager;

		if ( mUserRecordData.isPlayerMine == true )
		{
			// The player's own avatar uses the logged-in Facebook id and stored picture; other
			// players use the id and picture held in the record.
			avatarAtlasManager.Request( FB.UserId, UserData.Instance.facebookMyPicture );
		}
		else
		{
			avatarAtlasManager.Request( mUserRecordData.mPlayerFaceBookId.ToString(), mUserRecordData.mPlayerFaceBookMyPicter );
		}

		avatarAtlasManager.Load ();
	}

	void OnFinishedAvatarAtlasManager( UIAtlas atlas )
	{
		if( FB.IsLoggedIn == false )
		{
			return;
		}
		
		if( atlas == null )
		{
			return;
		}
		
		mPlayerIcon.atlas = atlas;
		
		if ( mUserRecordData.isPlayerMine == true )
		{
			// The sprite name matches the id passed to Request, so the icon picks the avatar
			// loaded for this player.
			mPlayerIcon.spriteName = FB.UserId;
		}
		else
		{
			mPlayerIcon.spriteName = mUserRecordData.mPlayerFaceBookId.ToString();
		}
	}
}

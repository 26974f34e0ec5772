/*
 * Fills one stage row of a record list from a PlayerRecordData. SettingRecord maps the area and
 * row number to a level and looks up the player's detail for it. It then sets the icon, name,
 * score, pin count, stars, badges and row tint. SetUserRecordData must come first, and inactive
 * rows are hidden and skip the rest.
 */
using UnityEngine;

public class StageRecord : MonoBehaviour {

	[SerializeField]
	UILabel mStageName;
	[SerializeField]
	UILabel mStageScore;
	[SerializeField]
	UILabel mStageCat;
	[SerializeField]
	UISprite mStageCatPerfact;
	[SerializeField]
	UISprite mStageExPerfact;
	[SerializeField]
	UISprite[] mStageStar;
	[SerializeField]
	UISprite mStageIcon;
	
	PlayerRecordData mUserRecordData;
	
	int mCurrentIndex;

	bool isUnLock;
	bool isExPerfect;

	BowlingStages.Detail bowlingStage;

	int mRecordNo;
	int mStageNo = 1;

	// Use this for initialization
	void Start () {
	}

	public void SetUserRecordData ( ref PlayerRecordData playerData )
	{
		mUserRecordData = playerData;
	}

	public void SettingRecord( int recordNo, int stageNo , int arieNo, bool isSpecial, bool isActive )
	{
		if( mUserRecordData == null )
		{
			return;
		}
		
		mRecordNo = recordNo;
		mStageNo = stageNo;

		// Activation is applied before the early return so that unused rows are hidden, even
		// though their labels keep old values.
		gameObject.SetActive( isActive );

		if ( !isActive )
		{
			return;
		}

		isUnLock = false;

		
		int startLevel = 0;
		
		if( isSpecial == true )
		{
			startLevel = MasterData.specialarea.stages[arieNo -1].startLevel;
		}
		else
		{
			startLevel = MasterData.area.stages[arieNo -1].startLevel;
		}
		
		// recordNo is 1-based within the area, so an area starting at level 21 maps row 3 to level
		// 23.
		mCurrentIndex = startLevel + recordNo - 1;
		
		// The level is used as the stage id for the lookup, so it must exist in the imported
		// records.
		isExPerfect = mUserRecordData.stage[mCurrentIndex].extraCleard;

		bowlingStage = MasterData.stages.FindByLevel( mCurrentIndex  );
		
		isUnLock = mUserRecordData.stage[mCurrentIndex].unlock;
		SetStageIcon();
		SetStageName();
		SetStageScore();
		SetPinState();
		SetStageStar();
		SetExPerfect();
		SetUnLockColor();
	}

	public int GetRecordNo()
	{
		return mRecordNo;
	}

	public bool CheckRecordNo( int recordNo )
	{
		if( mRecordNo == recordNo )
		{
			return true;
		}

		return false;
	}

	void SetUnLockColor()
	{
		if( isUnLock )
		{
			GetComponent<UISprite>().color = Color.white;
		}else
		{
			GetComponent<UISprite>().color = Color.gray;
		}
	}
	
	void SetStageIcon()
	{
		if( !isUnLock )
		{
			mStageIcon.enabled = false;
			return;
		}

		// A type not listed here leaves the sprite name from the row's previous use.
		switch ( bowlingStage.levelData.typeArea )
		{
		case TypeArea.City:
			mStageIcon.spriteName = "home_stage_street";
			break;
		case TypeArea.Factory:
			mStageIcon.spriteName  = "home_stage_factory";
			break;
		case TypeArea.Island:
			mStageIcon.spriteName = "home_stage_resort";
			break;
		case TypeArea.IceCave:
			mStageIcon.spriteName = "home_stage_ice";
			break;
		case TypeArea.Castle:
			mStageIcon.spriteName = "home_stage_castle";
			break;
		}

		mStageIcon.enabled = true;
		mStageIcon.MakePixelPerfect();

		// Applied after MakePixelPerfect so that this fixed scale is what remains.
		Vector3 iconScale = new Vector3( 0.6f, 0.6f, 1f );
		mStageIcon.transform.localScale = iconScale;
	}

	void SetStageName()
	{
		string addSpace = string.Empty;
		// Numbers below 100 get two spaces of padding and a two-digit format, so 7 shows as 07
		// after the padding.
		if ( mStageNo < 100 )
		{
			addSpace = "  ";
		}

		mStageName.text = "すてーじ" + addSpace + mStageNo.ToString("00");
	}

	void SetStageScore()
	{
		if( isUnLock )
		{
			mStageScore.alignment = NGUIText.Alignment.Right;
			mStageScore.text = mUserRecordData.stage[mCurrentIndex].hiscore.ToString();
		}
		else
		{
			mStageScore.alignment = NGUIText.Alignment.Center;
			mStageScore.text = "－";
		}
		
	}

	void SetPinState()
	{
		PlayerRecordData.StageDetail detail = mUserRecordData.stage[mCurrentIndex];
		
		uint pinNum = detail.pins;
		int maxPinNum = LevelDataUtility.GetTotalPin(detail.id);
		
		if ( isUnLock )
		{
			mStageCat.alignment = NGUIText.Alignment.Right;
			mStageCat.text = pinNum + "/" + maxPinNum;
		}
		else
		{
			mStageCat.alignment = NGUIText.Alignment.Center;
			mStageCat.text = "－/－";
		}

		// Unlike the labels, the badge ignores the lock state and depends only on pins reaching
		// the total.
		if ( pinNum >= maxPinNum )
		{
			mStageCatPerfact.gameObject.SetActive(true);
		}
		else
		{
			mStageCatPerfact.gameObject.SetActive(false);
		}

	}

	void SetStageStar()
	{
		int starNum = mUserRecordData.stage[mCurrentIndex].stars;
		
		// Exactly three slots are set. With 2 stars, slots 0 and 1 get star01 and slot 2 gets
		// star02; counts above 3 fill all three.
		for( int i = 0; i < 3; i++ )
		{
			if( starNum > i )
			{
				mStageStar[i].spriteName = "star01";
			}else
			{
				mStageStar[i].spriteName = "star02";
			}
		}
	}

	void SetExPerfect()
	{
		if ( isExPerfect )
		{
			mStageExPerfact.gameObject.SetActive(true);
		}
		else
		{
			mStageExPerfact.gameObject.SetActive(false);
		}
	}
}

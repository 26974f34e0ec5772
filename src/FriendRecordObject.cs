/*
 * Shows one friend's name and a stage number in a row, sets its icon from an atlas sprite named by
 * the friend id, and on click plays a sound and has the dialog load that friend's clear data.
 */
using UnityEngine;

using static GameServer;

public class FriendRecordObject : MonoBehaviour {

	[SerializeField]
	AudioClip SEKettei;
	[SerializeField]
	UILabel	mNameText;
	[SerializeField]
	UILabel mStageText;

	[SerializeField]
	UISprite mFriendIcon;

	[SerializeField]
	SelectFriendRecordDialog mSelectFriendRecordDialog;

	string mRecordUserId;

	public void SettingObject( string friendId, int stageNo )
	{
		mRecordUserId = friendId;
		var user = UserData.Instance.friendData.GetFriendDataDetail(friendId);
		string name = user.facebookFriendName;
		if ( name == null )
		{
			name = "NULL NAME";
		}

		mNameText.text	 = name;
		mStageText.text  = stageNo.ToString();
	}

	public void SetFriendIcon( UIAtlas atlas )
	{
		mFriendIcon.atlas = atlas;
		// Uses the id stored by SettingObject, so SettingObject must run first.
		mFriendIcon.spriteName = mRecordUserId;
	}

	public void OnClickRecordButton()
	{
		TinyAudio.PlaySE(SEKettei);
		mSelectFriendRecordDialog.LoadFriendStageClearData(mRecordUserId);
	}
}

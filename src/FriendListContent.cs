/*
 * Drives one row of the friend list: it shows a friend's name, stage and icon, and a button that
 * sends one action point to that friend through PutGiveEnergyController. Initialize must run
 * first, because it stores the button sprite and the friend record that the other methods read.
 * After a successful send, a notice appears half a second later, and closing it greys out the
 * button and marks the friend as already given.
 */
using UnityEngine;
using System.Collections;
using System;

public class FriendListContent : MonoBehaviour
{

        public AudioClip SEKettei;
    public UILabel friendName;
    public UILabel unlockedLevel;
    public UISprite icon;
    public UIButton button;

		private UISprite buttonSprite_;

		private FriendData.FriendDataDetail friendData_;

		public PutGiveEnergyController putGiveEnergyController;

		private bool isPlaying_;
	
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void Initialize (FriendData.FriendDataDetail friendData, UIAtlas atlas = null)
		{
				isPlaying_ = false;
				
				buttonSprite_ = button.GetComponent<UISprite> ();
		
				friendData_ = friendData;
		
				friendName.text = friendData_.facebookFriendName;
				unlockedLevel.text = string.Format ("すてーじ {0:G}", friendData_.StagePosition);
				if (atlas != null) {
						icon.atlas = atlas;
						icon.spriteName = friendData_.facebookFriendId;
				}
		
				bool change = false;
		
				// The button is enabled only while pesterCount is below 5 and this friend has no
				// present yet: a count of 3 with presentFlag false gives the blue button, while a
				// count of 5 gives grey whatever the flag.
				if (UserData.Instance.pesterCount < 5) {
						change = true;
			
						if (friendData_.presentFlag) {
								change = false;
						}
				}
		
				ChangePresent (change);
		}

		//! @brief 行動力ほしいよ
		public void OnClickRequestActionPoint ()
		{
				if (isPlaying_) {
						return;
				}
				isPlaying_ = true;
		
				TinyAudio.PlaySE (SEKettei);
		
				// A one-entry list holding this friend's id, since the request takes an array.
				NetworkHelper.PutGiveEnergy.PostList[] postList = new NetworkHelper.PutGiveEnergy.PostList[1];
				postList [0] = new NetworkHelper.PutGiveEnergy.PostList ();
				postList [0].friend_id = friendData_.facebookFriendId;
		
				HomeMenuDialogManager.Instance.isEscape = false;
				ConnectingIndicator.Instance.Play (ConnectingIndicator.Type.Normal, false);
				putGiveEnergyController.RequestPutGiveEnergy (postList, 
		                                              PutGiveEnergyComplete, Error, Maintenance, Title);
		}

		//! @brief プレゼント送信
		void PutGiveEnergyComplete ()
		{
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();

				// Started by name, so the string must match OpenPresentWindowWait.
				StartCoroutine ("OpenPresentWindowWait");
		}
		
		IEnumerator OpenPresentWindowWait ()
		{
				yield return new WaitForSeconds (0.5f);

				OpenPresentWindow ();
				
				yield return null;

		}
		
		//! @brief プレゼントしたウィンドウ表示
		void OpenPresentWindow ()
		{
				MenuCommonDialog.Detail detail = new MenuCommonDialog.Detail ();
				detail.title = string.Empty;
				detail.message = "[000000]" + "行動力を1つ\nプレゼントしたにゃ！";
				detail.type = MenuCommonDialog.ButtonType.OKOnly;
				detail.onCloseComplete = PresentDialogCloseComplete;
				detail.position = -300f;	//ほかのダイアログと重ならないようにする
				HomeMenuDialogManager.Instance.ShowMenuCommonDialog (detail);
		}

		//! @brief プレゼントしたウィンドウ閉じた
		void PresentDialogCloseComplete ()
		{
				ChangePresent (false);
				// The flag is set on the record that UserData.Instance.friendData returns for this
				// friend's id.
				UserData.Instance.friendData.GetFriendDataDetail (friendData_.facebookFriendId).presentFlag = true; //プレゼント送ったフラグ

				PlayEnd ();
		}

		void ChangePresent (bool flag)
		{
				if (flag) {
						buttonSprite_.spriteName = "button_01"; // プレゼントを送るボタン(ブルー)
						button.normalSprite = "button_01";
				} else {
						buttonSprite_.spriteName = "button_gray"; // 送れないボタン（グレー）
						button.normalSprite = "button_gray";
				}
				// Disabling the collider is what blocks taps; the sprite change only shows the
				// state.
				button.gameObject.collider.enabled = flag; //　true：押せる　false：押せない
		}

		//! @brief フレンドリストを閉じても、アイコンは取得してくる
		public void SetIcon (UIAtlas atlas)
		{
				// A null atlas leaves the current icon as it is; the sprite name is the friend's
				// Facebook id, so the atlas must hold a sprite under that name.
				if (atlas != null) {
						icon.atlas = atlas;
						icon.spriteName = friendData_.facebookFriendId;
				}
		}


		//! @brief タイトルに戻る
		void Title ()
		{
				HomeMenuDialogManager.Instance.Title ();
				PlayEnd ();
		}
	
		//! @brief エラー
		void Error ()
		{
				HomeMenuDialogManager.Instance.Error (false);
				PlayEnd ();
		}
	
		//! @brief メンテナンス
		void Maintenance ()
		{
				HomeMenuDialogManager.Instance.Maintenance ();
				PlayEnd ();
		}
	
		//! @brief プレイ終了
		void PlayEnd ()
		{
				HomeMenuDialogManager.Instance.isEscape = true;
				ConnectingIndicator.Instance.Stop ();
				isPlaying_ = false;
		}
}

/*
 * Controls the logged-in player's icon on the stage map. SetUserIcon swaps in the atlas sprite
 * named by the FB user id, but only when logged in and an atlas is given. A click plays a sound
 * and opens the friend record dialog with 0, and isPlaying_ blocks repeat clicks until the
 * dialog's callback clears it.
 */
using System;
using UnityEngine;

/// <summary>
/// ログインユーザーのアイコンコントローラにゃ
/// </summary>
public class UserIconController : MonoBehaviour {

	public AudioClip SEKettei;

    //アイコン
    public UISprite icon;
    TweenPosition tweenPosition;
    Action onCompleteMove;
	bool isPlaying_;

    void Awake() {
    }

    void Start() {
    	isPlaying_ = false;
    }

    void Update() {
    }

    public void SetUserIcon( UIAtlas atlas = null) {
        //フェイスブックログインしていなければ通常アイコン設定
        if ( ! FB.IsLoggedIn ) {
            return;
        }
        if ( atlas == null ) {
            return;
        }
        icon.atlas = atlas;
        icon.spriteName = FB.UserId;
    }

    /// <summary>
    /// アイコンクリック処理
    /// </summary>
    public void OnClickIcon() {
		if( isPlaying_ ) {
			return;
		}
		isPlaying_ = true;
		TinyAudio.PlaySE( SEKettei );
		SingletonMonoBehaviour<HomeMenuDialogManager>.Instance.ShowSelectFriendRecordDialog ( 0, ShowComplete );
	}

	void ShowComplete() {
		isPlaying_ = false;
	}
}

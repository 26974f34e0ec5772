using UnityEngine;

/// <summary>
/// ストーリーライン.
/// </summary>
public class StoryLineContents : MonoBehaviour {

	public UISprite sprite;

	bool OnAppPass_;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() {
		OnAppPass_ = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
	}

	/// <summary>
	/// Inisitalize this instance.
	/// </summary>
	public void Inisitalize() {
		// The story line is shown only when the current area is not beyond the furthest unlocked
		// area.
		if( UserData.Instance.currentArea > UserData.Instance.unlockedArea ) {
			gameObject.SetActive(false);
		}
		else {
			gameObject.SetActive(true);
		}
		// Area 1 uses its own texture and every other area shares a second one.
		if ( UserData.Instance.currentArea == 1 ) {
			sprite.spriteName = "home_omake_tex01";
		}
		else {
			sprite.spriteName = "home_omake_tex02";
		}
	}

	/// <summary>
	/// Ons the active.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void OnActive ( bool active ) {
		gameObject.SetActive( active );
	}

	/// <summary>
	/// Ons the click story line.
	/// </summary>
	public void OnClickStoryLine () {
		SingletonMonoBehaviour<TransitionCollider>.Instance.Play( ClickStoryLineComplete );
	}
		
	/// <summary>
	/// Clicks the story line complete.
	/// </summary>
	void ClickStoryLineComplete() {
		if ( ! OnAppPass_ ) {
				AdMobManager.Instance.AdHide();
				AdMobManager.Instance.AdDestroy();
		}
		FiveAd.StopLoading();
		Application.LoadLevel( "StoryLine" );
	}
}

/*
 * Runs once when this pre-login scene starts. It loads all saved data first, then sets the Android
 * analytics key, sets the notification icon and registers three local notification messages under
 * the game's sub title. It then sets up the interstitial and inline ad plugins, with AdMobManager
 * receiving their callbacks, and finally loads the Login scene.
 */
using UnityEngine;

/// <summary>
/// ログイン前マネージャにゃ
/// </summary>
public class PreLoginManager : MonoBehaviour {

	public FlurryManager flurryManager;

	void Start() {
		SaveData.LoadAll();
		FlurrySettings();
		TinyLocalNotificationSettings();
		AdSettings();
		Application.LoadLevel( "Login" );
	}

	void FlurrySettings() {
		flurryManager.apiKey_Android = "YOUR_FLURRY_API_KEY";
	}

	void AdSettings() {
		//Nendの初期化
		NendAdInterstitial.Instance.Callback = new AdMobManager.NendAdInterstitialCallbackImpl ();
		NendAdInterstitial.Instance.Load( "YOUR_NEND_API_KEY", "YOUR_NEND_SPOT_ID");

		//IMobileの初期化
		IMobileSdkAdsUnityPlugin.addObserver( "AdMobManager" );
		IMobileSdkAdsUnityPlugin.registerInline( "YOUR_IMOBILE_PUBLISHER_ID", "YOUR_IMOBILE_MEDIA_ID", "YOUR_IMOBILE_SPOT_ID" );
	}

    void TinyLocalNotificationSettings()
    {
        TinyLocalNotification.SetSmallIcon("ic_status_bar");

		TinyLocalNotification.Add( 1, GameData.Instance.titleSub, "行動力が満タンになったにゃ！\n転がる準備は万端なのにゃ！" );

        TinyLocalNotification.Add( 2, GameData.Instance.titleSub, "ログインボーナスを受け取ったかにゃ？" );

        TinyLocalNotification.Add( 3, GameData.Instance.titleSub, "久しぶりに遊んで欲しいのにゃ！" );
    }
}

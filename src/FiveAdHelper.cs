/*
 * Static wrapper around the FiveAd interstitial SDK. Its static constructor, run on first use of
 * any member, creates a persistent GameObject carrying the SDK's FiveAdObject and a
 * FiveAdHelperObject, registers the listener and initialises the SDK. ShowInterstitial does not
 * show the ad directly: it sets isPerform and starts the helper's BGM fade-out, and the helper's
 * onFinish event then calls FiveAd.ShowInterstitial. When the ad closes, the listener resets
 * isPerform and the helper restores the volume.
 */
using UnityEngine;
using System;

public class FiveAdHelper
{
	/// <summary>
	/// True from a successful ShowInterstitial until the interstitial-closed callback; while it is
	/// true, further show calls return false.
	/// </summary>
	public static bool isPerform { get; private set; }
	public static Listener listener { get; private set; }

	public const string appId = "5";
	public const string slotId = "5";

	static FiveAdHelperObject helperObject;

	public class Listener : FiveAdListener
	{
		public event Action      interstitialReady;
		public event Action<FiveAdErrorCode>  interstitialNotReady;
		public event Action<string> interstitialClosed;
		public event Action<string> interstitialTapped;

		/*
		 * インタースティシャル広告のロード成功
		 */
		public void OnFiveAdInterstitialReady() {
			if (interstitialReady != null)
				interstitialReady ();
		}
		
		/*
		 * インタースティシャル広告のロード失敗
		 * [in] FiveAdErrorCode errorCode エラーコード
		 */
		public void OnFiveAdInterstitialNotReady(FiveAdErrorCode errorCode) {
			// Loading is stopped for every error code except these three, and the error is passed
			// on to subscribers either way.
			if (errorCode != FiveAdErrorCode.AD_CANCELLED &&
			    errorCode != FiveAdErrorCode.AD_CAS_ERROR &&
			    errorCode != FiveAdErrorCode.AD_TOO_MANY_SHOW_CALLS)
				FiveAd.StopLoading();

			if (interstitialNotReady != null)
				interstitialNotReady (errorCode);
		}
		
		/*
		 * インタースティシャル広告の終了
		 * [in] string slotId   スロットID
		 */
		public void OnFiveAdInterstitialClosed(string slotId) {
			if (interstitialClosed != null)
				interstitialClosed (slotId);
		}
		
		/*
		 * インタースティシャル広告がタップされた
		 * [in] string slotId   スロットID
		 */
		public void OnFiveAdInterstitialTapped(string slotId) {
			if (interstitialTapped != null)
				interstitialTapped (slotId);
		}
	}

	/*
	 * 初期化処理
	 */
	static FiveAdHelper()
	{
		//リスナー登録
		listener = new Listener ();
		
		// 広告を表示するコンポーネントをセットしたオブジェクトを生成しておく
		var adObject = new GameObject ();
		adObject.AddComponent<FiveAdObject>();
		
		// Unity Player側で、広告表示モジュール(Java)を参照する為に、広告を表示するオブジェクトに
		// 「FiveAdObject」という名前を付けておく必要がある
		adObject.name = typeof(FiveAdObject).ToString ();
		
		// 広告用オブジェクト破棄禁止
		GameObject.DontDestroyOnLoad (adObject);
		
		// helper object
		helperObject = adObject.AddComponent<FiveAdHelperObject>();
		// The listener was created first because FiveAdHelperObject subscribes to it as soon as it
		// is enabled, which happens when it is added here. onFinish chains the end of the fade-out
		// to the actual SDK show call.
		helperObject.onFinish += ShowInterstitialWithVolume;
		
		// リスナ登録
		listener.interstitialClosed += InterstitialClosed;
		
		//広告の初期化処理
		var config = new FiveAdConfig (appId,
		                              true,
		                              false,
		                              false,
		                              FiveAdOrientation.PORTRAIT,
		                              FiveAdSize.L);
		FiveAd.Initialize (config, adObject);
		FiveAd.SetListener (listener);
		FiveAd.EnableSound (true);
	}

	/*
	 * ロード開始
	 */
	public static void StartLoading ()
	{
		FiveAd.StartLoading ();
	}
	
	/*
	 * ロード停止
	 */
	public static void StopLoading ()
	{
		FiveAd.StopLoading ();
	}
	
	/*
	 * インタースティシャルが表示可能か
	 */
	public static bool IsReadyForInterstitial ()
	{
		return FiveAd.IsReadyForInterstitial ();
	}

	/*
	 * インタースティシャル表示
	 */
	public static bool ShowInterstitial ()
	{
		if (isPerform)
			return false;
		
		isPerform = true;
		
		// The ad appears only after the half-second BGM fade in FiveAdHelperObject ends and raises
		// onFinish.
		helperObject.Mute ();
		
		return true;
	}

	/*
	 * 効果音、動画音声の有効/無効を設定
	 */
	public static void EnableSound (bool enabled)
	{
		FiveAd.EnableSound (enabled);
	}
	
	/*
	 * 効果音、動画音声が有効か
	 */
	public static bool IsSoundEnabled ()
	{
		return FiveAd.IsSoundEnabled ();
	}
	
	/*
	 * タップされた広告を開く
	 */
	public static void OpenTappedAdOnUnityMode ()
	{
		FiveAd.OpenTappedAdOnUnityMode (slotId);
	}
	
	static void InterstitialClosed (string slotId)
	{
		isPerform = false;
	}

	static void ShowInterstitialWithVolume ()
	{
		FiveAd.ShowInterstitial (slotId);
	}
}

// Stand-in for the nend ad SDK: every load fills and nothing is drawn. The banner keeps whether it is
// shown. The interstitial's Load answers its callback that the ad loaded; Show answers that it was shown,
// then that the user tapped its close button, then that the next ad loaded (the SDK loads one after each
// show). Answers come in the next frame, as the SDK's messages reach Unity on a device.
using System;
using UnityEngine;

public class NendAdBanner : MonoBehaviour
{
	public bool isShown { get; private set; }

	public void Show()
	{
		isShown = true;
	}

	public void Hide()
	{
		isShown = false;
	}
}

public class NendAdInterstitial
{
	static readonly NendAdInterstitial instance_ = new NendAdInterstitial();

	public static NendAdInterstitial Instance { get { return instance_; } }

	NendAdInterstitialCallback callback_;

	public NendAdInterstitialCallback Callback { set { callback_ = value; } }

	public void Load(string apiKey, string spotId)
	{
		Answer(c => c.OnFinishLoadInterstitialAd(NendAdInterstitialStatusCode.SUCCESS_LOAD_AD));
	}

	public void Show(string spotId)
	{
		Answer(c => c.OnShowInterstitialAd(NendAdInterstitialShowResult.AD_SHOW_SUCCESS));
		Answer(c => c.OnClickInterstitialAd(NendAdInterstitialClickType.CLOSE));
		Answer(c => c.OnFinishLoadInterstitialAd(NendAdInterstitialStatusCode.SUCCESS_LOAD_AD));
	}

	public void Dismiss()
	{
	}

	void Answer(Action<NendAdInterstitialCallback> answer)
	{
		Engine.Later(() => {
			if (callback_ != null) answer(callback_);
		});
	}
}

public interface NendAdInterstitialCallback
{
	void OnFinishLoadInterstitialAd(NendAdInterstitialStatusCode statusCode);
	void OnClickInterstitialAd(NendAdInterstitialClickType clickType);
	void OnShowInterstitialAd(NendAdInterstitialShowResult showResult);
}

public enum NendAdInterstitialStatusCode
{
	SUCCESS_LOAD_AD,
}

public enum NendAdInterstitialShowResult
{
	AD_SHOW_SUCCESS,
}

public enum NendAdInterstitialClickType
{
	CLOSE,
}

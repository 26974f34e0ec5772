// Stand-in for the nend ad SDK: loads nothing and shows nothing. Loading an interstitial answers
// its callback with a failed request; showing one answers that no ad was loaded.
using UnityEngine;

public class NendAdBanner : MonoBehaviour
{
	public void Show()
	{
	}

	public void Hide()
	{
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
		if (callback_ != null) callback_.OnFinishLoadInterstitialAd(NendAdInterstitialStatusCode.FAILED_AD_REQUEST);
	}

	public void Show(string spotId)
	{
		if (callback_ != null) callback_.OnShowInterstitialAd(NendAdInterstitialShowResult.AD_LOAD_INCOMPLETE);
	}

	public void Dismiss()
	{
	}
}

public interface NendAdInterstitialCallback
{
	void OnFinishLoadInterstitialAd(NendAdInterstitialStatusCode statusCode);
	void OnShowInterstitialAd(NendAdInterstitialShowResult showResult);
}

public enum NendAdInterstitialStatusCode
{
	FAILED_AD_REQUEST,
}

public enum NendAdInterstitialShowResult
{
	AD_LOAD_INCOMPLETE,
}

public enum NendAdInterstitialClickType
{
}

// Stand-in for the FIVE ad SDK: loads nothing and shows nothing. Starting to load answers the
// listener with "not ready" (NO_FILL); an interstitial is never ready.
using UnityEngine;

public static class FiveAd
{
	static FiveAdListener listener_;
	static bool soundEnabled_;

	public static void Initialize(FiveAdConfig config, GameObject adObject)
	{
	}

	public static void SetListener(FiveAdListener listener)
	{
		listener_ = listener;
	}

	public static void EnableSound(bool enabled)
	{
		soundEnabled_ = enabled;
	}

	public static bool IsSoundEnabled()
	{
		return soundEnabled_;
	}

	public static void StartLoading()
	{
		if (listener_ != null) listener_.OnFiveAdInterstitialNotReady(FiveAdErrorCode.NO_FILL);
	}

	public static void StopLoading()
	{
	}

	public static bool IsReadyForInterstitial()
	{
		return false;
	}

	public static void ShowInterstitial(string slotId)
	{
		if (listener_ != null) listener_.OnFiveAdInterstitialNotReady(FiveAdErrorCode.NO_FILL);
	}

	public static void OpenTappedAdOnUnityMode(string slotId)
	{
	}
}

public class FiveAdConfig
{
	public FiveAdConfig(string appId, bool a, bool b, bool c, FiveAdOrientation orientation, FiveAdSize size)
	{
	}
}

public interface FiveAdListener
{
	void OnFiveAdInterstitialNotReady(FiveAdErrorCode errorCode);
}

// The component FiveAdHelper puts on the object the SDK shows its ads through.
public class FiveAdObject : MonoBehaviour
{
}

public enum FiveAdErrorCode
{
	AD_CANCELLED = 0,
	AD_CAS_ERROR = 1,
	AD_TOO_MANY_SHOW_CALLS = 2,
	// The stand-in's answer: there is no ad.
	NO_FILL = 3,
}

public enum FiveAdOrientation
{
	PORTRAIT = 0,
}

public enum FiveAdSize
{
	L = 0,
}

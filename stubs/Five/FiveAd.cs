// Stand-in for the FIVE ad SDK: every load fills and nothing is drawn. StartLoading answers the listener
// Ready, and the interstitial is then ready until shown; ShowInterstitial shows nothing and answers Closed.
// Answers come in the next frame, as the SDK's messages reach Unity on a device.
using UnityEngine;

public static class FiveAd
{
	static FiveAdListener listener_;
	static bool soundEnabled_;
	static bool ready_;

	public static void Initialize(FiveAdConfig config, GameObject adObject)
	{
		ready_ = false;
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
		Engine.Later(() => {
			ready_ = true;
			if (listener_ != null) listener_.OnFiveAdInterstitialReady();
		});
	}

	public static void StopLoading()
	{
	}

	public static bool IsReadyForInterstitial()
	{
		return ready_;
	}

	public static void ShowInterstitial(string slotId)
	{
		ready_ = false;
		Engine.Later(() => {
			if (listener_ != null) listener_.OnFiveAdInterstitialClosed(slotId);
		});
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
	void OnFiveAdInterstitialReady();
	void OnFiveAdInterstitialClosed(string slotId);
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
}

public enum FiveAdOrientation
{
	PORTRAIT = 0,
}

public enum FiveAdSize
{
	L = 0,
}

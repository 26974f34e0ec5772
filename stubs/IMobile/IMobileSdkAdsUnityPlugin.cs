// Stand-in for the i-mobile ad SDK's Unity plugin: loads nothing and shows nothing, so the observer
// never hears that an ad is ready or shown.
public static class IMobileSdkAdsUnityPlugin
{
	public enum AdType
	{
		BANNER = 0,
	}

	public enum AdAlignPosition
	{
		CENTER = 0,
	}

	public enum AdValignPosition
	{
		TOP = 0,
	}

	static int views_ = 0;

	public static void addObserver(string gameObjectName)
	{
	}

	public static void registerInline(string publisherId, string mediaId, string spotId)
	{
	}

	// The id of a new (empty) ad view.
	public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition)
	{
		return ++views_;
	}

	public static void setVisibility(int adViewId, bool visible)
	{
	}
}

// Stand-in for the i-mobile ad SDK's Unity plugin: nothing is drawn. show makes a new ad view, visible, and
// tells the observer that the spot was shown (imobileSdkAdsSpotDidShow, sent by name to the object that
// addObserver named, in the next frame as on a device); Visible keeps each view's visibility.
using System.Collections.Generic;
using UnityEngine;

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

	static string observer_;
	static int views_ = 0;

	// Each ad view's id, and whether it is visible.
	public static readonly Dictionary<int, bool> Visible = new Dictionary<int, bool>();

	public static void addObserver(string gameObjectName)
	{
		observer_ = gameObjectName;
	}

	public static void registerInline(string publisherId, string mediaId, string spotId)
	{
	}

	public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition)
	{
		int id = ++views_;
		Visible[id] = true;
		string observer = observer_;
		Engine.Later(() => Engine.SendMessage(observer, "imobileSdkAdsSpotDidShow", spotId));
		return id;
	}

	public static void setVisibility(int adViewId, bool visible)
	{
		Visible[adViewId] = visible;
	}
}

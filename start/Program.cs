// The start: plays Unity's part for the first scene. It builds the scene's root objects that the code
// itself looks for (PreLoginManager, and the AdMobManager that its code reaches), steps the frame loop
// until the code asks for the next scene, and exits. Debug.Log prints the log as it goes.
using UnityEngine;

public static class Program
{
	public static int Main (string[] args)
	{
		// AdMobManager: named so for the i-mobile observer; its Awake shows the nend banner.
		GameObject adMob = new GameObject ("AdMobManager");
		adMob.SetActive (false);
		GameObject banner = new GameObject ("NendAdBanner");
		banner.transform.parent = adMob.transform;
		banner.SetActive (false);
		AdMobManager adMobManager = adMob.AddComponent<AdMobManager> ();
		adMobManager.nendAdBanner = banner.AddComponent<NendAdBanner> ();
		// The targets the code sets, as the scene's inspector holds them: the menu dialogs' i-mobile banner, and
		// the result's nend interstitial on every third result.
		adMobManager.adMobData = new AdMobManager.AdMobData[] {
			new AdMobManager.AdMobData { target = AdMobManager.AdMobData.Target.menu, iMobileSpotID_Android = "YOUR_IMOBILE_SPOT_ID" },
			new AdMobManager.AdMobData { target = AdMobManager.AdMobData.Target.result, type = AdMobManager.AdMobData.Type.interstitial,
				impressions = true, nendSpotID_Android = "YOUR_NEND_SPOT_ID" },
		};
		adMob.SetActive (true);

		// PreLoginManager with the FlurryManager its Start sets the key on.
		GameObject preLogin = new GameObject ("PreLoginManager");
		preLogin.SetActive (false);
		PreLoginManager manager = preLogin.AddComponent<PreLoginManager> ();
		manager.flurryManager = new GameObject ("FlurryManager").AddComponent<FlurryManager> ();
		preLogin.SetActive (true);

		bool next = Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 20f);
		if (!next) {
			System.Console.Error.WriteLine ("The first scene did not ask for the next one.");
			return 1;
		}
		System.Console.WriteLine ("Next scene: " + Engine.LoadedLevels[0]);
		return 0;
	}
}

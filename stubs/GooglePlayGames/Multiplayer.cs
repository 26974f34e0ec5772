// Stand-in for the Google Play Games plugin's multiplayer types, named only by the delegates in
// src/GooglePlayGames/BasicApi/GoogleMobileAdsPlayServicesV4.1.1.unitypackage.cs.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}

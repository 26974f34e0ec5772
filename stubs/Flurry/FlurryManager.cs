// Stand-in for the Flurry analytics plugin's FlurryManager: writes what it is given to Debug.Log
// and sends nothing.
using System.Collections;
using System.Linq;
using UnityEngine;

public class FlurryManager : MonoBehaviour
{
	public string apiKey_Android;

	public static void logEvent(string eventName, Hashtable parameters)
	{
		string text = parameters == null ? string.Empty : string.Join(", ", parameters.Keys.Cast<object>().Select(k => k + "=" + parameters[k]));
		Debug.Log("Flurry event " + eventName + " {" + text + "}");
	}

	public static void setUserID(string userId)
	{
		Debug.Log("Flurry user " + userId);
	}
}

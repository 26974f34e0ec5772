// Stand-in for the Facebook Unity SDK's FB and FBResult: initialises, is never logged in; a login
// answers as cancelled, and the Graph API, app requests and feed posts answer with an error.
using System.Collections.Generic;
using Facebook;

public static class FB
{
	const string NotLoggedIn = "Not logged in to Facebook";

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return string.Empty; } }
	public static string AccessToken { get { return string.Empty; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		// No error and still not logged in: the user cancelled.
		if (callback != null) callback(new FBResult("{\"cancelled\":true}", null));
	}

	public static void Logout()
	{
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		if (callback != null) callback(new FBResult(string.Empty, NotLoggedIn));
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		if (callback != null) callback(new FBResult(string.Empty, NotLoggedIn));
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		if (callback != null) callback(new FBResult(string.Empty, NotLoggedIn));
	}
}

public class FBResult
{
	internal FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Error { get; private set; }
	public string Text { get; private set; }
}

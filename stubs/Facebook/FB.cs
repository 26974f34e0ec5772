// Stand-in for the Facebook Unity SDK's FB and FBResult. The Facebook users it knows are the setting
// FACEBOOK_USERS ("id:name,id:name,..."), each a friend of all the others; FACEBOOK_USER is the id this device
// logs in as. With FACEBOOK_USER set, Login logs in as that id (a made-up access token); without it, a login
// answers as cancelled. Logged in, the Graph API answers "me" (id, name, and picture.data.url: the picture URL
// the server stand-in also gives, https://graph.facebook.example/<id>/picture, which GAME_SERVER_URL sends to
// it), AppRequest sends to all the user's friends and Feed answers a post id; logged out, they answer an error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Facebook;

public static class FB
{
	const string NotLoggedIn = "Not logged in to Facebook";

	static string userId;
	static int posts;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return userId != null; } }
	public static string UserId { get { return userId ?? string.Empty; } }
	public static string AccessToken { get { return userId == null ? string.Empty : "token-" + userId; } }

	/// <summary>FACEBOOK_USERS: id to name, in the setting's order.</summary>
	static Dictionary<string, string> Users()
	{
		string setting = Environment.GetEnvironmentVariable("FACEBOOK_USERS") ?? string.Empty;
		return setting.Split(',').Select(u => u.Split(':')).Where(u => u.Length == 2).ToDictionary(u => u[0].Trim(), u => u[1].Trim());
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		string id = Environment.GetEnvironmentVariable("FACEBOOK_USER");
		// No error and still not logged in: the user cancelled.
		if (string.IsNullOrEmpty(id))
		{
			if (callback != null) callback(new FBResult("{\"cancelled\":true}", null));
			return;
		}
		userId = id;
		Answer(callback, () => new Dictionary<string, object> { { "user_id", id }, { "access_token", AccessToken } });
	}

	public static void Logout()
	{
		userId = null;
	}

	/// <summary>Graph API: the logged-in user ("me"), whatever fields are asked for.</summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		Answer(callback, () => {
			string name;
			Dictionary<string, object> url = new Dictionary<string, object> { { "url", "https://graph.facebook.example/" + userId + "/picture" } };
			return new Dictionary<string, object> { { "id", userId }, { "name", Users().TryGetValue(userId, out name) ? name : userId }, { "picture", new Dictionary<string, object> { { "data", url } } } };
		});
	}

	/// <summary>The friend picker: every friend of the user is picked.</summary>
	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		Answer(callback, () => new Dictionary<string, object> { { "request", "request-" + userId }, { "to", Users().Keys.Where(id => id != userId).ToArray() } });
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Answer(callback, () => new Dictionary<string, object> { { "id", userId + "_" + ++posts } });
	}

	/// <summary>Logged in: the answer as JSON; logged out: an error.</summary>
	static void Answer(FacebookDelegate callback, Func<Dictionary<string, object>> json)
	{
		if (callback != null) callback(IsLoggedIn ? new FBResult(JsonSerializer.Serialize(json()), null) : new FBResult(string.Empty, NotLoggedIn));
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

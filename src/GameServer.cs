/*
 * Builds HTTP requests to the game server. Connection.Connect composes the URL from a host, the
 * api path and the API name plus .php. It then adds the user agent, a platform header and a
 * timeout, and for POST a form content type. Send sends the request, and the response properties
 * read the result. The user agent string is built on the first request and kept in a static
 * property.
 */
using UnityEngine;
using System;

public class GameServer
{
	public const string magic = "";
	
	public const string primaryHostURL = "https://app.game-server.example/bowling/";
	public const string secondaryHostURL = "https://notice.game-server.example/bowling/";
	public const string assetBundleHostURL = "https://app.game-server.example/bowling/asset/android/";
	public const string apiPath = "api/";

	public static string userAgent { get; private set; }

	public class Connection
	{
		HTTP.Request request;

		string responseText_;
		byte[] responseBytes_;

		public Connection ()
		{
		}
		
		public void Connect (string method, string api, byte[] bytes, string hostURL, float timeout)
		{
			request = CreateRequest (method, api, bytes ,hostURL, timeout);
		}
		
		public void Connect (string method, string api, string text, string hostURL, float timeout)
		{
			request = CreateRequest (method, api, null ,hostURL, timeout);
			request.Text = text;
		}
		
		static HTTP.Request CreateRequest (string method, string api, byte[] bytes, string hostURL, float timeout)
		{
			// For the api name GetCardList this gives hostURL followed by api/GetCardList.php.
			var url = hostURL + apiPath + api + ".php";

			var request = new HTTP.Request (method, url, bytes);

			if (string.IsNullOrEmpty (GameServer.userAgent)) {
				GameServer.MakeUserAgent ();
			}
			
			request.headers.Set ("User-Agent", GameServer.userAgent);
			request.headers.Set ("X-Platform", 2.ToString ());

			request.timeout = timeout;

			if (method == "POST")
			{
				request.headers.Set ("content-type", "application/x-www-form-urlencoded");
			}
			
			return request;
		}

		public void Send ()
		{
			request.Send ();
		}

		/// <summary>
		/// isDone and exception read the request directly, so Connect must run before them. The
		/// response properties instead return null, 0 or false when there is no request or no
		/// response.
		/// </summary>
		public bool isDone { get { return request.isDone; } }
		
		public string responseText { get { return request == null || request.response == null ? null : request.response.Text; } }
		public byte[] responseBytes { get { return request == null || request.response == null ? null : request.response.Bytes; } }
		
		public int responseStatus { get { return request == null || request.response == null ? 0 : request.response.status; } }

		/// <summary>
		/// Only HTTP status 200 counts as a valid response.
		/// </summary>
		public bool isValidResponse { get { return request == null || request.response == null ? false : request.response.status == 200; } }

		public Exception exception { get { return request.exception; } }
	}

	static public void MakeUserAgent ()
	{
		userAgent = "mitanexbowl/" + PackageUtility.name + " " + PackageUtility.version + " (" + SystemInfo.deviceModel + "; " + SystemInfo.processorType + "; " + SystemInfo.operatingSystem + "; ja-jp)";
	}
}

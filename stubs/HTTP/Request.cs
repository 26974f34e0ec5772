// Stands in for the UnityHTTP library's HTTP.Request / HTTP.Response / HTTP.Headers, on System.Net.Http.
// With the setting GAME_SERVER_URL set, every request goes to that base with the URL's own path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace HTTP
{
	public class Headers
	{
		internal readonly List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>> ();

		public void Set (string name, string value)
		{
			list.RemoveAll (h => string.Equals (h.Key, name, StringComparison.OrdinalIgnoreCase));
			list.Add (new KeyValuePair<string, string> (name, value));
		}
	}

	public class Response
	{
		public int status { get; private set; }
		public byte[] Bytes { get; private set; }
		public string Text { get { return Bytes == null ? null : Encoding.UTF8.GetString (Bytes); } }

		internal Response (int status, byte[] bytes)
		{
			this.status = status;
			Bytes = bytes;
		}
	}

	public class Request
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		readonly string method;
		readonly string uri;
		byte[] bytes;
		volatile bool done;

		public Headers headers { get; private set; }
		public float timeout = 30f;
		public bool isDone { get { return done; } }
		public Response response { get; private set; }
		public Exception exception { get; private set; }

		public string Text { set { bytes = value == null ? null : Encoding.UTF8.GetBytes (value); } }

		public Request (string method, string uri) : this (method, uri, null)
		{
		}

		public Request (string method, string uri, byte[] bytes)
		{
			this.method = method;
			this.uri = uri;
			this.bytes = bytes;
			headers = new Headers ();
		}

		// The URL the request really goes to: the GAME_SERVER_URL base with the original path and query.
		static Uri Target (string uri)
		{
			var original = new Uri (uri);
			var setting = Environment.GetEnvironmentVariable ("GAME_SERVER_URL");
			if (string.IsNullOrEmpty (setting))
				return original;
			// UnityHTTP sends to the URI it is given, but this stub keeps only the scheme, host
			// and port of GAME_SERVER_URL and appends the request's own path and query. For
			// example, a request for /api/put_share?x=1 goes to that host as /api/put_share?x=1,
			// and any path in the setting, such as /srv, is dropped.
			return new Uri (new Uri (setting).GetLeftPart (UriPartial.Authority) + original.PathAndQuery);
		}

		public Task Send ()
		{
			done = false;
			response = null;
			exception = null;
			return Task.Run (Run);
		}

		async Task Run ()
		{
			try {
				using (var cts = new CancellationTokenSource (TimeSpan.FromSeconds (timeout > 0 ? timeout : 30f)))
				using (var message = new HttpRequestMessage (new HttpMethod (method), Target (uri))) {
					if (bytes != null || method != "GET")
						message.Content = new ByteArrayContent (bytes ?? new byte[0]);
					foreach (var h in headers.list) {
						// HttpClient keeps content headers on the content.
						if (h.Key.StartsWith ("content-", StringComparison.OrdinalIgnoreCase)) {
							if (message.Content != null) {
								message.Content.Headers.Remove (h.Key);
								message.Content.Headers.TryAddWithoutValidation (h.Key, h.Value);
							}
						} else {
							message.Headers.TryAddWithoutValidation (h.Key, h.Value);
						}
					}
					using (var answer = await client.SendAsync (message, cts.Token)) {
						var body = await answer.Content.ReadAsByteArrayAsync (cts.Token);
						response = new Response ((int)answer.StatusCode, body);
					}
				}
			} catch (Exception e) {
				exception = e;
			} finally {
				done = true;
			}
		}
	}
}

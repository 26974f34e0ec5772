// Stand-in for UnityEngine.WWW on System.Net.Http (non-blocking; GAME_SERVER_URL sends every request to that
// base with the URL's own path and query) and AssetBundle (mainAsset read back from the downloaded master data).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (60) };
		readonly CancellationTokenSource cancel = new CancellationTokenSource ();
		volatile bool done;
		byte[] bytes_;
		string error_;
		AssetBundle assetBundle_;

		public string url { get; private set; }

		public WWW (string url)
		{
			this.url = url;
			Task.Run (() => Fetch (url));
		}

		/// With GAME_SERVER_URL set, the request goes to that base with the original URL's path and query.
		static string Rewrite (string url)
		{
			string server = Environment.GetEnvironmentVariable ("GAME_SERVER_URL");
			if (string.IsNullOrEmpty (server)) return url;
			Uri original = new Uri (url);
			return new Uri (new Uri (server), original.PathAndQuery).ToString ();
		}

		async Task Fetch (string url)
		{
			try {
				using (HttpResponseMessage response = await client.GetAsync (Rewrite (url), cancel.Token)) {
					byte[] body = await response.Content.ReadAsByteArrayAsync ();
					if (!response.IsSuccessStatusCode)
						error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
					else
						bytes_ = body;
				}
			} catch (Exception e) {
				error_ = e is OperationCanceledException ? "Request aborted" : e.Message;
			}
			done = true;
		}

		public static WWW LoadFromCacheOrDownload (string url, int version) { return new WWW (url); }

		public static string EscapeURL (string s) { return System.Net.WebUtility.UrlEncode (s); }

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? error_ : null; } }

		public byte[] bytes { get { return done && bytes_ != null ? bytes_ : new byte[0]; } }

		public AssetBundle assetBundle
		{
			get {
				if (!done || bytes_ == null) return null;
				if (assetBundle_ == null) assetBundle_ = new AssetBundle (bytes_) { name = url };
				return assetBundle_;
			}
		}

		public void Dispose () { if (!done) cancel.Cancel (); }
	}

	public sealed class AssetBundle : Object
	{
		readonly byte[] data;
		Object mainAsset_;

		internal AssetBundle (byte[] data) { this.data = data; }

		/// The ScriptableObject the bundle's JSON describes ("$type" and its serialized fields).
		public Object mainAsset
		{
			get {
				if (mainAsset_ == null && data != null && !destroyed) mainAsset_ = MasterDataReader.Read (data);
				return mainAsset_;
			}
		}

		public void Unload (bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset_ != null) mainAsset_.destroyed = true;
			destroyed = true;
		}
	}
}

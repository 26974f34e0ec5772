// The game-server stand-in: answers the game's API (POST /bowling/api/<name>.php, msgpack maps in and out)
// and serves the master-data files as the asset bundles (GET /bowling/asset/android/<Name>.unity3d) and a blank
// picture for the Facebook picture URLs (GET .../picture), on an HttpListener bound to 127.0.0.1. State is plain
// and in memory (see State.cs); Api.cs has the 39 APIs, Facebook.cs their Facebook parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ServerStandIn
{
	public partial class GameServerHost
	{
		const string ApiPath = "/bowling/api/", AssetPath = "/bowling/asset/android/";

		readonly HttpListener listener = new HttpListener ();
		public string BaseUrl { get; private set; }
		public readonly Master Master;

		public readonly Dictionary<uint, User> Users = new Dictionary<uint, User> ();
		public readonly List<Product> Shop = new List<Product> ();
		public readonly List<GameEvent> Events = new List<GameEvent> ();
		/// <summary>Cat id to its sale price, answered by get_campaign_cat_list (empty: no sale).</summary>
		public readonly SortedDictionary<uint, uint> CampaignCats = new SortedDictionary<uint, uint> ();
		public readonly List<Campaign> Campaigns = new List<Campaign> ();
		/// <summary>Receipts (the purchase string) the server accepts; empty unless a test adds one.</summary>
		public readonly HashSet<string> AcceptedReceipts = new HashSet<string> ();
		public string StoreUrl = "https://store.example/apps/bowling";
		public string NoticeUrl = "";
		/// <summary>Not 0: maintenance; every API but get_maintenance_info answers 9900.</summary>
		public ushort MaintenanceStatus;
		public string MaintenanceBody = "";
		/// <summary>The server's clock (local time, as the game reads the dates).</summary>
		public Func<DateTime> Clock = () => DateTime.Now;

		GameServerHost (int port, string masterFolder)
		{
			Master = new Master (masterFolder);
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add (BaseUrl);
			Shop.Add (new Product { ProductId = "com.example.bowling.tuna10", Qunantity = 10 });
			Shop.Add (new Product { ProductId = "com.example.bowling.tuna60", Qunantity = 60, Discount = 10 });
			Shop.Add (new Product { ProductId = "com.example.bowling.tuna130", Qunantity = 130, Discount = 20 });
			var today = Clock ().Date;
			Campaigns.Add (new Campaign { CampaignId = 1, CampaignName = "はじめましてキャンペーン", LimitFrom = today.AddDays (-30), LimitTo = today.AddDays (30), ItemType = 3, ItemQunantity = 5, Code = "WELCOME" });
		}

		/// <summary>Starts the server on 127.0.0.1:port (0 = a free port), master data from AssetBundles/ beside the program.</summary>
		public static GameServerHost Start (int port)
		{
			if (port == 0) {
				var probe = new TcpListener (IPAddress.Loopback, 0);
				probe.Start ();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop ();
			}
			var host = new GameServerHost (port, Path.Combine (AppContext.BaseDirectory, "AssetBundles"));
			host.listener.Start ();
			Task.Run (host.Loop);
			return host;
		}

		public void Stop ()
		{
			listener.Close ();
		}

		async Task Loop ()
		{
			while (true) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync ();
				} catch (Exception) {
					return;
				}
				_ = Task.Run (() => Serve (context));
			}
		}

		void Serve (HttpListenerContext context)
		{
			var response = context.Response;
			try {
				var path = context.Request.Url.AbsolutePath;
				byte[] body = null;
				if (context.Request.HttpMethod == "GET" && path.EndsWith ("/picture")) {
					body = Picture;
					response.ContentType = "image/png";
				} else if (context.Request.HttpMethod == "GET" && path.StartsWith (AssetPath) && path.EndsWith (".unity3d")) {
					var name = Path.GetFileNameWithoutExtension (path);
					var file = Path.Combine (Master.Folder, name + ".json");
					if (Array.IndexOf (Master.BundleNames, name) >= 0 && File.Exists (file))
						body = File.ReadAllBytes (file);
				} else if (context.Request.HttpMethod == "POST" && path.StartsWith (ApiPath) && path.EndsWith (".php")) {
					var name = path.Substring (ApiPath.Length, path.Length - ApiPath.Length - 4);
					var input = new MemoryStream ();
					context.Request.InputStream.CopyTo (input);
					var answer = Answer (name, new Args (Pack.Read (input.ToArray ()) as Dictionary<string, object>));
					if (answer != null) {
						body = Pack.Write (answer);
						response.ContentType = "application/x-msgpack";
					}
				}
				if (body == null) {
					response.StatusCode = 404;
				} else {
					response.StatusCode = 200;
					response.ContentLength64 = body.Length;
					response.OutputStream.Write (body, 0, body.Length);
				}
			} catch (Exception e) {
				Console.Error.WriteLine ("server stand-in: " + e);
				response.StatusCode = 500;
			} finally {
				try { response.Close (); } catch (Exception) { }
			}
		}
	}
}

// The game-server stand-in's console program: serves the game's API and the master-data bundles on
// 127.0.0.1 at the port of GAME_SERVER_URL (default http://127.0.0.1:5080/) until Ctrl+C or stdin closes.
using System;
using System.Threading;

namespace ServerStandIn
{
	public static class Program
	{
		public static void Main (string[] args)
		{
			var setting = Environment.GetEnvironmentVariable ("GAME_SERVER_URL");
			var url = new Uri (string.IsNullOrEmpty (setting) ? "http://127.0.0.1:5080/" : setting);
			var host = GameServerHost.Start (url.Port);
			Console.WriteLine ("game server stand-in listening on " + host.BaseUrl + " (master data from " + host.Master.Folder + ")");
			var done = new ManualResetEventSlim ();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set (); };
			new Thread (() => { while (Console.In.ReadLine () != null) { } done.Set (); }) { IsBackground = true }.Start ();
			done.Wait ();
			host.Stop ();
		}
	}
}

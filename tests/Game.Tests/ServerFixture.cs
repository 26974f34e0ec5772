using System;
using System.IO;
using ServerStandIn;

/// <summary>
/// Starts the game-server stand-in on a free loopback port and points the game at it (GAME_SERVER_URL),
/// with PERSISTENT_DATA_PATH set to a fresh temp folder, FACEBOOK_USERS to the Facebook users below and
/// FACEBOOK_USER unset (no Facebook login); Dispose stops it, logs Facebook out and puts the settings back.
/// Use it as an xunit class fixture (IClassFixture&lt;ServerFixture&gt;) or with `using var server = new ServerFixture ();`.
/// </summary>
public sealed class ServerFixture : IDisposable
{
	public readonly GameServerHost Host;
	public readonly string PersistentDataPath;
	/// <summary>The Facebook users both stand-ins know: twelve, so the friends of one fill more than a page of ten.</summary>
	public const string FacebookUsers = "1001:Tama,1002:Mike,1003:Kuro,1004:Shiro,1005:Tora,1006:Buchi,1007:Sabi,1008:Hachi,1009:Chibi,1010:Momo,1011:Sora,1012:Kotetsu";
	static readonly string[] Settings = { "GAME_SERVER_URL", "PERSISTENT_DATA_PATH", "FACEBOOK_USERS", "FACEBOOK_USER" };
	readonly string[] old = Array.ConvertAll (Settings, Environment.GetEnvironmentVariable);

	public ServerFixture ()
	{
		Host = GameServerHost.Start (0);
		PersistentDataPath = Path.Combine (Path.GetTempPath (), "game-tests-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (PersistentDataPath);
		Environment.SetEnvironmentVariable ("GAME_SERVER_URL", Host.BaseUrl);
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", PersistentDataPath);
		Environment.SetEnvironmentVariable ("FACEBOOK_USERS", FacebookUsers);
		Environment.SetEnvironmentVariable ("FACEBOOK_USER", null);
	}

	public void Dispose ()
	{
		Host.Stop ();
		FB.Logout ();
		for (int i = 0; i < Settings.Length; i++)
			Environment.SetEnvironmentVariable (Settings [i], old [i]);
		try { Directory.Delete (PersistentDataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}
}

using System;
using System.IO;
using ServerStandIn;

/// <summary>
/// Starts the game-server stand-in on a free loopback port and points the game at it (GAME_SERVER_URL),
/// with PERSISTENT_DATA_PATH set to a fresh temp folder; Dispose stops it and puts both settings back.
/// Use it as an xunit class fixture (IClassFixture&lt;ServerFixture&gt;) or with `using var server = new ServerFixture ();`.
/// </summary>
public sealed class ServerFixture : IDisposable
{
	public readonly GameServerHost Host;
	public readonly string PersistentDataPath;
	readonly string oldUrl, oldPath;

	public ServerFixture ()
	{
		oldUrl = Environment.GetEnvironmentVariable ("GAME_SERVER_URL");
		oldPath = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH");
		Host = GameServerHost.Start (0);
		PersistentDataPath = Path.Combine (Path.GetTempPath (), "game-tests-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (PersistentDataPath);
		Environment.SetEnvironmentVariable ("GAME_SERVER_URL", Host.BaseUrl);
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", PersistentDataPath);
	}

	public void Dispose ()
	{
		Host.Stop ();
		Environment.SetEnvironmentVariable ("GAME_SERVER_URL", oldUrl);
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", oldPath);
		try { Directory.Delete (PersistentDataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}
}

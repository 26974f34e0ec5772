// Server round trips through the game's own controllers, against the server stand-in.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests : IDisposable
{
	readonly ServerFixture server;

	public NetworkTests()
	{
		Engine.Reset();
		server = new ServerFixture();
		UserData.Instance.platformId = Guid.NewGuid().ToString();
		UserData.Instance.uuId = Guid.NewGuid().ToString();
		// A user id of 0 and a null key are the logged-out state, which the unreachable-server
		// test expects to be left unchanged.
		UserData.Instance.userId = 0;
		UserData.Instance.apiKey = null;
	}

	public void Dispose()
	{
		Engine.Reset();
		server.Dispose();
	}

	// post_entry as TitleManager.CreateUserData sends it for a new player; returns the server's user.
	ServerStandIn.User Entry(GameObject title)
	{
		bool entered = false, failed = false;
		title.AddComponent<PostEntryContolloer>().RequestPostEntry(UserData.Instance.platformId, UserData.Instance.uuId,
			() => entered = true, () => failed = true, () => failed = true, () => failed = true);
		// RunUntil is false if no callback ever fires; the next assert then requires success
		// rather than any of the three failure callbacks.
		Assert.True(Engine.RunUntil(() => entered || failed));
		Assert.True(entered);
		// Single throws unless the server holds exactly one user, so the entry must have made
		// exactly one account.
		return server.Host.Users.Values.Single();
	}

	[Fact]
	public void LoginAfterEntrySetsUserIdAndApiKey()
	{
		GameObject title = new GameObject("TitleManager");
		ServerStandIn.User user = Entry(title);
		bool loggedIn = false, failed = false;
		title.AddComponent<PostLoginController>().RequestPostLogin(UserData.Instance.platformId, UserData.Instance.uuId,
			() => loggedIn = true, () => failed = true, () => failed = true, () => failed = true);

		Assert.True(Engine.RunUntil(() => loggedIn || failed));
		Assert.True(loggedIn);
		Assert.Equal(user.UserId, UserData.Instance.userId);
		Assert.False(string.IsNullOrEmpty(UserData.Instance.apiKey));
		Assert.Equal(user.ApiKey, UserData.Instance.apiKey);
	}

	[Fact]
	public void UnreachableServerEndsInTheErrorCallbackAfterItsRetries()
	{
		// The host is stopped before the request, so no call can reach it and only the second
		// callback, the error one, should end the run.
		server.Host.Stop();
		bool loggedIn = false, failed = false, other = false;
		new GameObject("TitleManager").AddComponent<PostLoginController>().RequestPostLogin(UserData.Instance.platformId, UserData.Instance.uuId,
			() => loggedIn = true, () => failed = true, () => other = true, () => other = true);

		Assert.True(Engine.RunUntil(() => loggedIn || failed || other));
		Assert.True(failed);
		Assert.Equal(0UL, UserData.Instance.userId);
		Assert.Null(UserData.Instance.apiKey);
	}

	[Fact]
	public void ExpiredApiKeyLogsInAgainAndRetries()
	{
		ServerStandIn.User user = Entry(new GameObject("TitleManager"));
		UserData.Instance.userId = user.UserId;
		// The server does not accept this key, so the energy check has to log in again to finish.
		UserData.Instance.apiKey = "expired";
		user.Energy = 2;
		// The scene's ReLoginController, with its PostLoginController wired as in the inspector.
		GameObject relogin = new GameObject("ReLoginController");
		// The test passes only if this PostLoginController's login puts the server's real key back
		// into UserData.
		relogin.AddComponent<ReLoginController>().postLoginController = relogin.AddComponent<PostLoginController>();
		bool done = false, failed = false;
		new GameObject("HomeMenuManager").AddComponent<PutCheckEnergyController>().RequestPutCheckEnergy(
			() => done = true, () => failed = true, () => failed = true, () => failed = true);

		Assert.True(Engine.RunUntil(() => done || failed));
		Assert.True(done);
		Assert.Equal(user.ApiKey, UserData.Instance.apiKey);
		Assert.True(UserData.Instance.getLoginBonusFlag);
		// The energy of 2 set on the server record should reach the client through the retried
		// check.
		Assert.Equal(2, UserData.Instance.userActionPoint.Value);
	}
}

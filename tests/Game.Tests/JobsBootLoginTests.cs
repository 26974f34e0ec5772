// Jobs of the first scene and the title (jobs.md J1-J6) and the silent re-login (J51), driven through the
// game's own entries on objects built as the scenes would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JobsBootLoginTests : IDisposable
{
	const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	readonly ServerFixture server = new ServerFixture ();

	public JobsBootLoginTests ()
	{
		Engine.Reset ();
		ResetGameStatics ();
	}

	public void Dispose ()
	{
		Engine.Reset ();
		ResetGameStatics ();
		server.Dispose ();
	}

	/// The game's plain-C# singletons and static caches keep state across tests: back to their first use.
	static void ResetGameStatics ()
	{
		foreach (Type t in new[] { typeof (UserData), typeof (GameData), typeof (UserCard), typeof (LoadingTipsUtility), typeof (TinyAudio), typeof (RankingData), typeof (TextureCache) })
			foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.NonPublic))
				if (f.FieldType == t) f.SetValue (null, null);
		foreach (FieldInfo f in typeof (MasterData).GetFields (BindingFlags.Static | BindingFlags.Public))
			f.SetValue (null, null);
		TinyLocalNotification.Scheduled.Clear ();
	}

	/// A message the player sends (as Unity calls it by name on the behaviour).
	static void Message (Component target, string name, params object[] args)
	{
		target.GetType ().GetMethod (name, Any).Invoke (target, args);
	}

	/// A scene object whose fields are wired before its Awake runs, as a scene file would hold it.
	static T Place<T> (string name, Action<T> wire = null, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.parent = parent;
		go.SetActive (false);
		T c = go.AddComponent<T> ();
		if (wire != null) wire (c);
		go.SetActive (true);
		return c;
	}

	static AdMobManager PlaceAdMobManager ()
	{
		return Place<AdMobManager> ("AdMobManager", m => {
			m.nendAdBanner = Place<NendAdBanner> ("NendAdBanner", null, m.transform);
			m.adMobData = new AdMobManager.AdMobData[0];
		});
	}

	[Fact]
	public void J1_StartLoadsTheSavedIdsAndGoesToLogin ()
	{
		UserData.Instance.uuId = "uu-1";
		UserData.Instance.platformId = "pf-1";
		SaveData.SaveId ();
		Engine.Reset ();
		ResetGameStatics ();

		AdMobManager adMob = PlaceAdMobManager ();
		Place<PreLoginManager> ("PreLoginManager", m => m.flurryManager = new GameObject ("FlurryManager").AddComponent<FlurryManager> ());
		Assert.True (Engine.RunUntil (() => Engine.LoadedLevels.Count > 0, 5f));

		Assert.Equal (new[] { "Login" }, Engine.LoadedLevels);
		Assert.Equal ("uu-1", UserData.Instance.uuId);
		Assert.Equal ("pf-1", UserData.Instance.platformId);
		Assert.True (UserData.Instance.userOption.enableLocalNotification);
		// The ad manager outlives the first scene for the title to use.
		Assert.Same (adMob, AdMobManager.Instance);
		Assert.True (adMob.nendAdBanner.gameObject.activeSelf);

		// Later, going to the background schedules the reminders under the ids the start gave their texts.
		LocalNotificationManager notifications = new GameObject ("LocalNotificationManager").AddComponent<LocalNotificationManager> ();
		Message (notifications, "OnApplicationPause", true);
		Assert.Equal (new[] { 2, 3 }, TinyLocalNotification.Scheduled.Select (n => n.id));
		Assert.Equal ("ログインボーナスを受け取ったかにゃ？", TinyLocalNotification.Scheduled [0].message);
		Assert.Equal (259200, TinyLocalNotification.Scheduled [1].delaySeconds);
		Assert.Equal ("久しぶりに遊んで欲しいのにゃ！", TinyLocalNotification.Scheduled [1].message);
	}
}

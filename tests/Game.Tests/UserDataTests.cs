// The rules under the home jobs: what UserData.Import makes of get_user_data (unlocks, stars, barricades,
// cards, cats, post counts), the post box's counts, and the action point recovery of UserStaminaData.
using System;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class UserDataTests : IDisposable
{
	readonly ServerFixture server = new ServerFixture();

	public UserDataTests() { HomeScene.Reset(); }

	public void Dispose()
	{
		HomeScene.Reset();
		server.Dispose();
	}

	[Fact]
	public void ImportFollowsTheServersUnlocksStarsBarricadesCardsAndCats()
	{
		User user = HomeScene.Login(server.Host);
		// Twenty-one stages with two stars each: 21 × 2 = 42, the totalStars expected below.
		for (ulong id = 1; id <= 21; id++) {
			user.Stages[id].Unlock = 1;
			user.Stages[id].Achievement = 2;
		}
		user.Stages[10001].Unlock = 1;
		user.Stages[10001].Achievement = 3;
		user.Barricades[1] = 1;
		uint card = 0;
		foreach (uint id in user.Cards.Keys) { card = id; break; }
		user.Cards[card] = 1;
		// 1200 cats are stored, but the test expects 999 in ownership after the import.
		user.Cats[3] = 1200;

		GetUserDataController controller = new GameObject("GetUserData").AddComponent<GetUserDataController>();
		controller.Initialize(UserData.Instance.userId, UserData.Instance.apiKey, null, null);
		bool done = false;
		// The callback only flips done; RunUntil pumps the engine until the request has answered.
		controller.RequestGetUserData(() => done = true);
		Assert.True(Engine.RunUntil(() => done));

		UserData data = UserData.Instance;
		Assert.Equal(21, data.unlockedLevel);
		Assert.Equal(21, data.confirmedUnlockStageLevel);
		Assert.Equal(2, data.unlockedArea);
		Assert.Equal(10001, data.unlockedSpecialLevel);
		Assert.Equal(1, data.unlockedSpecialArea);
		Assert.Equal(42, data.stage.totalStars);
		Assert.Equal(3, data.stage.specialTotalStars);
		Assert.Equal(1, data.stage.specialClearCount);
		Assert.False(data.lastNomarlStageEffectFlag);
		Assert.True(data.barricade[1].unlockStatus);
		Assert.False(data.barricade[2].unlockStatus);
		Assert.Null(data.barricade[99]);
		Assert.Equal(1, data.cardList.Count);
		Assert.True(data.cardList.IsExist((int)card));
		Assert.Equal(999, data.ownership[(TypeCharacter)3]);
		Assert.Equal(1, data.message.allCount);
		Assert.Equal(1, data.message.unreadCount);
		Assert.Equal(6, data.actionPointMax);

		// A raised maximum is known before the points: 6 of 8 leaves the running countdown.
		user.EnergyMax = 8;
		// Set before the second fetch, so the assertion shows the import kept the running
		// countdown.
		data.userActionPoint.RecoveryRemainSeconds = 600;
		done = false;
		controller.RequestGetUserData(() => done = true);
		Assert.True(Engine.RunUntil(() => done));
		Assert.Equal(600, data.userActionPoint.RecoveryRemainSeconds);
		HomeScene.NoErrors();
	}

	static NetworkHelper.MessageDetail Post(uint id, ushort read)
	{
		// The last argument is the read flag; with reads 0, 1, 0 the test expects two unread
		// posts.
		return new NetworkHelper.MessageDetail(id, 1, id, "", "t", "m", 0, 2, 0, 1, read);
	}

	[Fact]
	public void PostBoxCountsUnreadOnImportAndRecountsOnlyAllAfterADelete()
	{
		UserData.Message box = UserData.Instance.message;
		box.Import(new[] { Post(1, 0), Post(2, 1), Post(3, 0) });
		Assert.Equal(3, box.allCount);
		Assert.Equal(2, box.unreadCount);

		box.Clear(1);
		// An id that isn't in the box; the counts are expected to stay as they are.
		box.Clear(42);
		Assert.Null(box[1]);
		Assert.Equal(2, box.allCount);
		Assert.Equal(2, box.unreadCount);
	}

	static UserStaminaData Stamina(int max, int value, int secondsAgo)
	{
		UserData.Instance.actionPointMax = max;
		// 1200 seconds per point; the maximum comes from UserData, not from this object.
		UserStaminaData ap = new UserStaminaData { RecoveryRequireSeconds = 1200 };
		ap.Value = value;
		string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		// The base time lies secondsAgo before now, with both times sent in the server's text
		// format.
		ap.MakeRecoveryBaseDateTime(DateTime.Now.AddSeconds(-secondsAgo).ToString("yyyy-MM-dd HH:mm:ss"), now, value);
		return ap;
	}

	[Fact]
	public void RecoveryAddsAPointEachIntervalAndCountsDownToTheMax()
	{
		// 2400 s recover two points (2 → 4), and 100 s into the third interval leaves about 1100
		// s; the total adds one more full interval, for 6 − 1 − 4 = 1.
		UserStaminaData ap = Stamina(6, 2, 2 * 1200 + 100);
		ap.UpdateSpontaneousRecovery();
		Assert.Equal(4, ap.Value);
		Assert.InRange(ap.RecoveryRemainSeconds, 1098, 1101);
		Assert.Equal((6 - 1 - 4) * 1200 + ap.RecoveryRemainSeconds, ap.RecoveryRemainTotalSeconds);

		// One short of the max: only the current countdown remains.
		ap = Stamina(6, 5, 100);
		ap.UpdateSpontaneousRecovery();
		Assert.Equal(5, ap.Value);
		Assert.Equal(ap.RecoveryRemainSeconds, ap.RecoveryRemainTotalSeconds);
	}

	[Fact]
	public void RecoveryStopsAtTheMax()
	{
		// Ten intervals would add ten points, but the value is expected to stop at the maximum of
		// 6.
		UserStaminaData ap = Stamina(6, 2, 10 * 1200);
		ap.UpdateSpontaneousRecovery();
		Assert.Equal(6, ap.Value);
		Assert.Equal(0, ap.RecoveryRemainSeconds);
		Assert.Equal(0, ap.RecoveryRemainTotalSeconds);
		Assert.Equal("00:00", ap.RecoveryRemainTimeToString());

		ap.Value = -3;
		Assert.Equal(0, ap.Value);
	}

	[Fact]
	public void RecoveryBaseTimeIsShiftedByTheGapBetweenDeviceAndServerClocks()
	{
		UserStaminaData ap = new UserStaminaData();
		// The server's clock is 30 s behind the device's.
		DateTime serverNow = DateTime.Now.AddSeconds(-30);
		DateTime serverBase = serverNow.AddMinutes(-5);
		ap.MakeRecoveryBaseDateTime(serverBase.ToString("yyyy-MM-dd HH:mm:ss"), serverNow.ToString("yyyy-MM-dd HH:mm:ss"), 3);
		// The base is expected to be five minutes before the device's now, so the 30 s server lag
		// is shifted out.
		TimeSpan expected = DateTime.Now.AddMinutes(-5) - ap.RecoveryBaseDateTime;
		Assert.InRange(expected.TotalSeconds, -2, 2);

		// Null times are expected to put the base at about the current device time.
		ap.MakeRecoveryBaseDateTime(null, null, 3);
		Assert.InRange((DateTime.Now - ap.RecoveryBaseDateTime).TotalSeconds, 0, 2);
	}
}

/*
 * When the app pauses, and only if the user enabled local notifications, schedules three Android
 * notifications by id, each with a delay in seconds: action point recovery, the next local noon
 * and three days later. On resume it calls Clear.
 */
using UnityEngine;
using System;
using Prime31;

public class LocalNotificationManager : MonoBehaviour
{
	void OnApplicationPause (bool focus)
	{
		string body = null;
		double fire_date = 0;
		
		if (!UserData.Instance.userOption.enableLocalNotification)
			return;

		if (focus) {
			body = "行動力が満タンになったにゃ！\n転がる準備は万端なのにゃ！";
			fire_date = UserData.Instance.userActionPoint.RecoveryRemainTotalSeconds;
			// Not sent when action points have already recovered.
			if (UserData.Instance.userActionPoint.RecoveryRemainTotalSeconds > 0) {
				AddAndroid (1, fire_date);
			}
			
			DateTime now = DateTime.Now;
			body = "ログインボーナスを受け取ったかにゃ？";
			TimeSpan nextLoginBonusTime;
			// Before noon this waits for today's 12:00, otherwise tomorrow's: at 09:30 that is
			// 9000 seconds, at 15:00 it is 75600.
			if (now.Hour < 12) {
				nextLoginBonusTime = (new DateTime (now.Year, now.Month, now.Day, 12, 0 ,0) - now);
			} else {
				DateTime date = now.AddDays (1);
				nextLoginBonusTime = (new DateTime (date.Year, date.Month, date.Day, 12, 0 ,0) - now);
			}
			fire_date = nextLoginBonusTime.TotalSeconds;
			AddAndroid (2, fire_date);

			body = "久しぶりに遊んで欲しいのにゃ！";
			fire_date = new TimeSpan (3, 0, 0, 0).TotalSeconds;
			AddAndroid (3, fire_date);
		} else {
			Clear ();
		}
	}

	void AddiOS (string body, double fire_date)
	{
	}

	void AddAndroid (int id, double fire_date)
	{		
		// The delay is truncated to whole seconds.
		TinyLocalNotification.Send (id, (int)fire_date);
	}

	public void Clear ()
	{

	}
}

/*
 * Maps a notification type to a sprite name and passes it with the score to the shared tag, whose
 * label stays empty for a score of 0.
 */
using System;
using UnityEngine;

public class BowlingUINotification : SingletonMonoBehaviour<BowlingUINotification>
{
	public enum Type
	{
		BonusPin,
		Card
	}

	public BowlingUINotificationTag notificationTag;

	public void Perform(BowlingUINotification.Type type, int score = 0)
	{
		switch (type)
		{
		case BowlingUINotification.Type.BonusPin:
			this.notificationTag.Perform("info_get_bonuspin", score);
			break;
		case BowlingUINotification.Type.Card:
			this.notificationTag.Perform("info_get_card", score);
			break;
		}
	}
}

// Stand-in for TinyLocalNotification, the app's native plugin for Android local notifications:
// shows nothing; each Send is recorded in Scheduled with the text that Add gave its id.
using System.Collections.Generic;

public static class TinyLocalNotification
{
	public class Notification
	{
		public int id;
		public string title;
		public string message;
		public int delaySeconds;
	}

	static readonly Dictionary<int, Notification> added_ = new Dictionary<int, Notification>();

	// What has been scheduled, in order.
	public static readonly List<Notification> Scheduled = new List<Notification>();

	public static void SetSmallIcon(string name)
	{
	}

	public static void Add(int id, string title, string message)
	{
		added_[id] = new Notification { id = id, title = title, message = message };
	}

	public static void Send(int id, int delaySeconds)
	{
		Notification text;
		added_.TryGetValue(id, out text);
		Scheduled.Add(new Notification { id = id, title = text == null ? null : text.title, message = text == null ? null : text.message, delaySeconds = delaySeconds });
	}
}

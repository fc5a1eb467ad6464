// Stand-in for the device's local notification service (the platform plug-in that shows a
// message at a set time). It keeps the scheduled notifications in memory: Schedule, Cancel and
// CancelAll change the list, and the host and the tests read it through Scheduled.
using System;
using System.Collections.Generic;

public static class LocalNotification
{
	public class Notification
	{
		public int id;
		public DateTime time;
		public string message;
	}

	static List<Notification> scheduled = new List<Notification>();

	public static IReadOnlyList<Notification> Scheduled
	{
		get { return scheduled.AsReadOnly(); }
	}

	/// <summary>
	/// Schedules a message at time; a notification with the same id is replaced.
	/// </summary>
	public static void Schedule(int id, DateTime time, string message)
	{
		Cancel(id);
		scheduled.Add(new Notification { id = id, time = time, message = message });
		UnityEngine.Debug.Log("[LocalNotification] schedule " + id + " at " + time.ToString("yyyy/MM/dd HH:mm") + ": " + message);
	}

	public static void Cancel(int id)
	{
		scheduled.RemoveAll(n => n.id == id);
	}

	public static void CancelAll()
	{
		scheduled.Clear();
	}
}

// Stand-in for the device's local notification plug-in (LocalNotification): keeps the scheduled
// notifications in Scheduled (a later one with the same id replaces the earlier) and prints them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public class Notification
	{
		public int id;
		public string title;
		public string message;
		public string option1;
		public string option2;
		public int delaySeconds;
		public bool flag;
		public DateTime fireTime;

		public override string ToString()
		{
			return "#" + id + " in " + delaySeconds + "s (" + fireTime + ") " + title + ": " + message;
		}
	}

	public static readonly List<Notification> Scheduled = new List<Notification>();

	public static void SetNotificationAndroid(int id, string title, string message, string option1, string option2, int delaySeconds, bool flag)
	{
		Scheduled.RemoveAll(n => n.id == id);
		Scheduled.Add(new Notification { id = id, title = title, message = message, option1 = option1, option2 = option2, delaySeconds = delaySeconds, flag = flag, fireTime = DateTime.Now.AddSeconds(delaySeconds) });
		Print();
	}

	public static void CancelAllLocalNotifications()
	{
		Scheduled.Clear();
		Print();
	}

	static void Print()
	{
		Debug.Log("LocalNotification: " + Scheduled.Count + " scheduled" + (Scheduled.Count == 0 ? "" : "\n  " + string.Join("\n  ", Scheduled)));
	}
}

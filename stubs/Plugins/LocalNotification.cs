// Stand-in for the local notifications plug-in: notifications are recorded and logged, not shown.
using System.Collections.Generic;
using UnityEngine;

namespace PushNotifications.LocalCall {
	// One scheduled notification.
	public class ScheduledNotification {
		public int id;
		public long delaySeconds;
		public string title;
		public string message;
		public Color color;
		public bool sound;
		public bool vibrate;
		public bool lights;
		public string bigIcon;
	}

	public static class LocalNotification {
		// What is scheduled, one entry per id (a new one with the same id replaces the old, as on the device).
		public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

		public static void SendNotification(int id, long delaySeconds, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon) {
			ScheduledNotification n = new ScheduledNotification();
			n.id = id;
			n.delaySeconds = delaySeconds;
			n.title = title;
			n.message = message;
			n.color = bgColor;
			n.sound = sound;
			n.vibrate = vibrate;
			n.lights = lights;
			n.bigIcon = bigIcon;
			Scheduled.RemoveAll(s => s.id == id);
			Scheduled.Add(n);
			Debug.Log("LocalNotification " + id + " in " + delaySeconds + " s: " + title + " - " + message);
		}
	}
}

// Stand-in for the Android Native plugin's local notifications: scheduled notifications are kept
// in the public list `scheduled` and logged; nothing is shown.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationTemplate {
	public string title;
	public string message;
	public int seconds;
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager> {
	public List<LocalNotificationTemplate> scheduled = new List<LocalNotificationTemplate>();

	public void ScheduleLocalNotification(string title, string message, int seconds) {
		scheduled.Add(new LocalNotificationTemplate { title = title, message = message, seconds = seconds });
		Debug.Log("Notification in " + seconds + " s: " + title + " / " + message);
	}

	public void CancelAllLocalNotifications() {
		Debug.Log("Notifications cancelled: " + scheduled.Count);
		scheduled.Clear();
	}
}

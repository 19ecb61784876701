// Stand-in for UTNotifications' UTNotifications.Manager (notifications asset): local notifications
// are kept in memory with their due time and cancelled on request; nothing is shown, so nothing is
// ever clicked. Stand-in, not the vendor's code. (The game has its own global Manager class: name
// this one UTNotifications.Manager.)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public class Manager
	{
		private sealed class ScheduledNotification
		{
			public int id;
			public string title;
			public string text;
			public float dueRealtime;
		}

		private static Manager s_instance;

		private readonly List<ScheduledNotification> m_scheduled = new List<ScheduledNotification>();

		public static Manager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new Manager();
				}
				return s_instance;
			}
		}

		public bool Initialized { get; private set; }

		/// <summary>Raised when the player opens a notification; no notification is shown here, so it is never raised.</summary>
		public event Action<ReceivedNotification> OnNotificationClicked;

		public bool Initialize()
		{
			Initialized = true;
			return true;
		}

		/// <summary>Keeps the notification; one with the same id is replaced.</summary>
		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
		{
			CancelNotification(id);
			m_scheduled.Add(new ScheduledNotification
			{
				id = id,
				title = title,
				text = text,
				dueRealtime = Time.realtimeSinceStartup + triggerInSeconds
			});
		}

		public void CancelNotification(int id)
		{
			m_scheduled.RemoveAll(n => n.id == id);
		}

		public void CancelAllNotifications()
		{
			m_scheduled.Clear();
		}
	}
}

using System;
using System.Collections.Generic;
using UTNotifications;

/// <summary>
/// Local (system) notifications through UTNotifications, plus in-app notifications that call an
/// action while the app runs. Updating notifications belong to a group in which only the earliest
/// one is kept scheduled.
/// </summary>
public class NotificationsManager
{
    private const float IN_APP_CHECK_INTERVAL = 1f;

    public event Action InitializationSuccess;
    public event Action InitializationFailed;

    private bool m_isInitialized;
    private ReceivedNotification m_pushNotificationClicked;
    private readonly InAppNotificationsManager m_inAppNotifications = new InAppNotificationsManager(IN_APP_CHECK_INTERVAL);

    /// <summary>
    /// Group id → (notification id, real time it fires at) of the earliest one.
    /// </summary>
    private readonly Dictionary<int, KeyValuePair<int, float>> m_updatingGroups = new Dictionary<int, KeyValuePair<int, float>>();

    public NotificationsManager()
    {
    }

    public bool isInitialized { get { return m_isInitialized; } }

    /// <summary>
    /// The notification the player tapped to open the app, or null.
    /// </summary>
    public ReceivedNotification pushNotificationClicked { get { return m_pushNotificationClicked; } }

    public void Initialize()
    {
        if (m_isInitialized)
        {
            InitializationSuccess.InvokeSafe();
            return;
        }

        UTNotifications.Manager manager = UTNotifications.Manager.Instance;
        manager.OnNotificationClicked -= HandleNotificationClicked;
        manager.OnNotificationClicked += HandleNotificationClicked;

        if (manager.Initialize())
        {
            m_isInitialized = true;
            RConsole.Log("NotificationsManager initialized", DebugTags.DEBUG_NOTIFICATIONS);
            InitializationSuccess.InvokeSafe();
        }
        else
        {
            RConsole.Log("NotificationsManager initialization failed", DebugTags.DEBUG_NOTIFICATIONS);
            InitializationFailed.InvokeSafe();
        }
    }

    /// <summary>
    /// A delay of zero or less is in the past, so nothing is scheduled. An id already scheduled is
    /// replaced.
    /// </summary>
    public void ScheduleLocalNotification(int delaySeconds, string title, string text, int id)
    {
        if (!m_isInitialized || delaySeconds <= 0)
        {
            return;
        }
        RConsole.Log(StringExt.Format("Local notification {0} in {1} s", id, delaySeconds), DebugTags.DEBUG_NOTIFICATIONS);
        UTNotifications.Manager.Instance.ScheduleNotification(delaySeconds, title, text, id);
    }

    public void CancelLocalNotification(int id)
    {
        if (m_isInitialized)
        {
            UTNotifications.Manager.Instance.CancelNotification(id);
        }
    }

    /// <summary>
    /// Within a group, a new notification is scheduled only when it comes before the one already
    /// there, which it then replaces.
    /// </summary>
    public void ScheduleLocalUpdatingForEarliest(int delaySeconds, string title, string text, int id, int groupId)
    {
        if (delaySeconds <= 0)
        {
            return;
        }

        float fireTime = UnityEngine.Time.realtimeSinceStartup + delaySeconds;
        KeyValuePair<int, float> current;
        if (m_updatingGroups.TryGetValue(groupId, out current))
        {
            if (current.Value <= fireTime)
            {
                return;
            }
            CancelLocalNotification(current.Key);
        }

        m_updatingGroups[groupId] = new KeyValuePair<int, float>(id, fireTime);
        ScheduleLocalNotification(delaySeconds, title, text, id);
    }

    public void ClearUpdatingNotificationsByGroupID(int groupId)
    {
        KeyValuePair<int, float> current;
        if (m_updatingGroups.TryGetValue(groupId, out current))
        {
            CancelLocalNotification(current.Key);
            m_updatingGroups.Remove(groupId);
        }
    }

    /// <summary>
    /// Schedules the same id both in the app (the action) and in the system (title and text).
    /// </summary>
    public void ScheduleInAppAndLocalNotification(int delaySeconds, string title, string text, int id, Action action)
    {
        m_inAppNotifications.ScheduleNotification(id, delaySeconds, action);
        ScheduleLocalNotification(delaySeconds, title, text, id);
    }

    public void CancelInAppNotification(int id)
    {
        m_inAppNotifications.CancelNotification(id);
    }

    public void CancelInAppNotificationAndLocalNotification(int id)
    {
        CancelInAppNotification(id);
        CancelLocalNotification(id);
    }

    public void CancelAllInAppNotifications()
    {
        m_inAppNotifications.CancelAllNotifications();
    }

    private void HandleNotificationClicked(ReceivedNotification notification)
    {
        m_pushNotificationClicked = notification;
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using CJM;
using UnityEngine;

/// <summary>
/// Notifications inside the running app: each one calls its action once its delay (seconds) has
/// passed. The delays are counted down every checkInterval seconds of real time by a persistent
/// coroutine runner. A notification scheduled with an id already in use replaces it.
/// </summary>
public class InAppNotificationsManager
{
    private class InAppNotification
    {
        public int id;
        public float fireTime;
        public Action action;
    }

    private readonly float m_checkInterval;
    private readonly List<InAppNotification> m_notifications = new List<InAppNotification>();
    private CoroutineJobRunner m_runner;
    private IEnumerator m_checkCoroutine;

    public InAppNotificationsManager(float checkInterval)
    {
        m_checkInterval = Mathf.Max(checkInterval, 0f);
    }

    public void ScheduleNotification(int id, int delaySeconds, Action action)
    {
        CancelNotification(id);
        m_notifications.Add(new InAppNotification { id = id, fireTime = Time.realtimeSinceStartup + delaySeconds, action = action });
        StartChecking();
    }

    public void CancelNotification(int id)
    {
        m_notifications.RemoveAll(n => n.id == id);
        if (m_notifications.Count == 0)
        {
            StopChecking();
        }
    }

    public void CancelAllNotifications()
    {
        m_notifications.Clear();
        StopChecking();
    }

    private void StartChecking()
    {
        if (m_checkCoroutine != null)
        {
            return;
        }
        if (m_runner == null)
        {
            m_runner = CoroutineJobManager.Instance.GetDefaultPersistentRunner();
        }
        m_checkCoroutine = CheckNotifications();
        m_runner.StartCoroutine(m_checkCoroutine);
    }

    private void StopChecking()
    {
        if (m_checkCoroutine != null && m_runner != null)
        {
            m_runner.StopCoroutine(m_checkCoroutine);
        }
        m_checkCoroutine = null;
    }

    private IEnumerator CheckNotifications()
    {
        while (m_notifications.Count > 0)
        {
            yield return new WaitForSecondsRealtime(m_checkInterval);

            float now = Time.realtimeSinceStartup;
            List<InAppNotification> due = m_notifications.FindAll(n => n.fireTime <= now);
            m_notifications.RemoveAll(n => n.fireTime <= now);
            // An action may schedule new notifications; they wait for a later check.
            for (int i = 0; i < due.Count; i++)
            {
                due[i].action.InvokeSafe();
            }
        }
        m_checkCoroutine = null;
    }
}

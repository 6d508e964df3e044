/*
 * Plain stand-in for the UTNotifications local-notification plug-in: nothing is shown on a
 * device; scheduled notifications are kept (and can be listed), cancel removes them, and the
 * enabled flag is remembered.
 */
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public DateTime Trigger; public string Title; public string Text; public int Id;
    }

    public class Manager
    {
        static Manager s_Instance;
        public static Manager Instance { get { return s_Instance ?? (s_Instance = new Manager()); } }

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        bool m_Enabled = true;
        public bool Initialized { get; private set; }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }
        public void CancelAllNotifications() { Scheduled.Clear(); }
        public void CancelNotification(int id) { Scheduled.RemoveAll(n => n.Id == id); }
        public bool NotificationsEnabled() { return m_Enabled; }
        public void SetNotificationsEnabled(bool enabled) { m_Enabled = enabled; }
        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id)
        {
            CancelNotification(id);
            Scheduled.Add(new ScheduledNotification { Trigger = triggerDateTime, Title = title, Text = text, Id = id });
        }
    }
}

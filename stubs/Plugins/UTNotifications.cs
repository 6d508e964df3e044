/*
 * Plain stand-in for the UTNotifications local-notification plug-in: nothing is shown on a
 * device; scheduled notifications are kept (and can be listed), cancel removes them, and the
 * enabled flag is kept on the device (a file in the data folder), so it holds across starts.
 */
using System;
using System.Collections.Generic;
using System.IO;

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
        static string EnabledFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "UTNotifications.enabled"); } }
        public bool Initialized { get; private set; }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }
        public void CancelAllNotifications() { Scheduled.Clear(); }
        public void CancelNotification(int id) { Scheduled.RemoveAll(n => n.Id == id); }
        public bool NotificationsEnabled() { return !File.Exists(EnabledFile) || File.ReadAllText(EnabledFile) != "0"; }
        public void SetNotificationsEnabled(bool enabled) { File.WriteAllText(EnabledFile, enabled ? "1" : "0"); }
        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id)
        {
            CancelNotification(id);
            Scheduled.Add(new ScheduledNotification { Trigger = triggerDateTime, Title = title, Text = text, Id = id });
        }
    }
}

// Stand-in for the VoxelBusters native plugins (VoxelBusters.NativePlugins: NPBinding, local notifications,
// sharing, popover UI); not the plugin's code. Nothing reaches a device: calls print and are kept for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    [Flags]
    public enum NotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4
    }

    public enum eNotificationRepeatInterval
    {
        NONE, MINUTE, HOUR, DAY, WEEK, MONTH, YEAR
    }

    public enum eShareResult
    {
        CLOSED, FAILED
    }

    public delegate void RegisterForRemoteNotificationCompletion(string _deviceToken, string _error);
    public delegate void ReceivedNotificationResponse(CrossPlatformNotification _notification);
    public delegate void SharingCompletion(eShareResult _result);

    public static class NPBinding
    {
        private static readonly NotificationService _notificationService = new NotificationService();
        private static readonly UIService _ui = new UIService();
        private static readonly SharingService _sharing = new SharingService();

        public static NotificationService NotificationService
        {
            get { return _notificationService; }
        }

        public static UIService UI
        {
            get { return _ui; }
        }

        public static SharingService Sharing
        {
            get { return _sharing; }
        }
    }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
        }

        internal string id;

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }

        public string GetNotificationID()
        {
            return id;
        }
    }

    public class NotificationService
    {
        public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;
        public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;
        public static event ReceivedNotificationResponse DidLaunchWithRemoteNotificationEvent;
        public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;
        public static event ReceivedNotificationResponse DidReceiveRemoteNotificationEvent;

        // Pending local notifications by id.
        public static readonly Dictionary<string, CrossPlatformNotification> Scheduled =
            new Dictionary<string, CrossPlatformNotification>();

        public static NotificationType RegisteredTypes { get; private set; }

        static NotificationService()
        {
            Host.Reset += () =>
            {
                Scheduled.Clear();
                RegisteredTypes = NotificationType.None;
                DidFinishRegisterForRemoteNotificationEvent = null;
                DidLaunchWithLocalNotificationEvent = null;
                DidLaunchWithRemoteNotificationEvent = null;
                DidReceiveLocalNotificationEvent = null;
                DidReceiveRemoteNotificationEvent = null;
            };
        }

        /// <summary>
        /// Unlike the plugin, the OS asks the player nothing: the types are only stored, as if
        /// every one were granted.
        /// </summary>
        public void RegisterNotificationTypes(NotificationType types)
        {
            Console.WriteLine("[NotificationService] RegisterNotificationTypes " + types);
            RegisteredTypes = types;
        }

        /// <summary>
        /// Unlike the plugin, nothing is handed to the OS, so nothing fires at FireDate; the
        /// notification only reaches the app through the host's LaunchWithLocalNotification.
        /// </summary>
        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            string id = Guid.NewGuid().ToString("N");
            notification.id = id;
            Scheduled[id] = notification;
            Console.WriteLine("[NotificationService] ScheduleLocalNotification " + id + " at "
                + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + " repeat " + notification.RepeatInterval
                + ": " + notification.AlertBody);
            return id;
        }

        public void CancelLocalNotification(string id)
        {
            bool known = id != null && Scheduled.Remove(id);
            Console.WriteLine("[NotificationService] CancelLocalNotification " + (id ?? "(null)") + (known ? "" : " (none pending)"));
        }

        // Host side: the app is opened from the local notification of this id; a fired one-off
        // notification is no longer pending.
        public static void LaunchWithLocalNotification(string id)
        {
            CrossPlatformNotification notification;
            if (id == null || !Scheduled.TryGetValue(id, out notification))
            {
                notification = new CrossPlatformNotification { id = id };
            }
            else if (notification.RepeatInterval == eNotificationRepeatInterval.NONE)
            {
                Scheduled.Remove(id);
            }
            Console.WriteLine("[NotificationService] DidLaunchWithLocalNotification " + id);
            Host.Guard("NotificationService.DidLaunchWithLocalNotificationEvent",
                () => DidLaunchWithLocalNotificationEvent?.Invoke(notification));
        }
    }

    public class UIService
    {
        /// <summary>
        /// Only prints; unlike the plugin, no popover anchor is set.
        /// </summary>
        public void SetPopoverPointAtLastTouchPosition()
        {
            Console.WriteLine("[NPBinding.UI] SetPopoverPointAtLastTouchPosition");
        }
    }

    public class ShareSheet
    {
        public string Text { get; set; }
        public bool ScreenShotAttached { get; private set; }

        /// <summary>
        /// Unlike the plugin, no screen is captured; only ScreenShotAttached is set.
        /// </summary>
        public void AttachScreenShot()
        {
            Console.WriteLine("[ShareSheet] AttachScreenShot");
            ScreenShotAttached = true;
        }
    }

    public class SharingService
    {
        // Texts of the share sheets shown.
        public static readonly List<string> Shown = new List<string>();

        static SharingService()
        {
            Host.Reset += Shown.Clear;
        }

        // Nobody shares on this machine: the sheet is shown and closed.
        public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
        {
            Console.WriteLine("[Sharing] ShowView " + sheet.Text);
            Shown.Add(sheet.Text);
            if (onCompletion != null)
            {
                Host.Guard("Sharing.ShowView", () => onCompletion(eShareResult.CLOSED));
            }
        }
    }
}

/*
 * Keeps an in-memory list of notifications, newest first, and tells listeners when it changes.
 * Push adds an entry, plays a sound ranked by type, optionally raises a toast and then raises
 * OnChanged. MarkAllRead and ClearAll change the list and raise OnChanged too.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Services;

namespace IxlaZa.Core.Notifications
{
    public class NotificationService
    {
        private static readonly ILog              Log      = AppLogger.For<NotificationService>();
        private readonly        SoundService      _soundService;
        private readonly        List<AppNotification> _notifications = [];

        public event Action?                     OnChanged;
        public event Action<AppNotification>?    OnToast;

        public NotificationService(SoundService soundService)
        {
            _soundService = soundService;
        }

        public IReadOnlyList<AppNotification> All       => _notifications;
        /// <summary>
        /// Counted on each read, so it stays in step with MarkAllRead without a stored counter.
        /// </summary>
        public int                            UnreadCount => _notifications.Count(n => !n.IsRead);

        public void Push(string title, string message, NotificationType type = NotificationType.Info, bool silent = false)
        {
            var notification = new AppNotification { Title = title, Message = message, Type = type };
            // Inserting at index zero keeps the newest notification first in All.
            _notifications.Insert(0, notification);

            // Errors get the highest priority, 3, and any type not listed, such as Info, falls
            // back to priority 1.
            var (sound, priority) = type switch
            {
                NotificationType.Warning => ("ding.wav", 2),
                NotificationType.Error   => ("call.wav", 3),
                _                        => ("chat.wav", 1),
            };
            _soundService.Play(sound, priority);

            // The sound plays even when silent is true; silent only suppresses the toast.
            if (!silent)
            {
                OnToast?.Invoke(notification);
            }

            Log.Info($"Notification [{type}]: {title}");
            OnChanged?.Invoke();
        }

        public void MarkAllRead()
        {
            foreach (AppNotification n in _notifications)
            {
                n.IsRead = true;
            }

            OnChanged?.Invoke();
        }

        public void ClearAll()
        {
            _notifications.Clear();
            OnChanged?.Invoke();
        }
    }
}

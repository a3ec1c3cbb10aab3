/*
 * One notification whose id, UTC timestamp and Info type are filled in at creation; only IsRead
 * can change afterwards.
 */
using System;

namespace IxlaZa.Core.Notifications
{
    public class AppNotification
    {
        public Guid Id { get; init; } = Guid.NewGuid();
        public string Title { get; init; } = string.Empty;
        public string Message { get; init; } = string.Empty;
        public NotificationType Type { get; init; } = NotificationType.Info;
        public DateTime Timestamp { get; init; } = DateTime.UtcNow;
        public bool IsRead { get; set; }
    }
}

/*
 * Severity levels for notifications; Info is first, so it is the zero default.
 */
namespace IxlaZa.Core.Notifications;

public enum NotificationType
{
    Info,
    Success,
    Warning,
    Error
}

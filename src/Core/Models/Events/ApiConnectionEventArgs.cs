/*
 * Event payload that carries one API connection status, fixed at construction.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models.Events;

public class ApiConnectionEventArgs(ApiConnectionStatus status) : EventArgs
{
    public ApiConnectionStatus Status { get; } = status;
}

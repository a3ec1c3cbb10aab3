/*
 * States of the API connection; Error is first, so it is the zero default.
 */
namespace IxlaZa.Core.Models.Enums;

public enum ApiConnectionStatus
{
    Error,
    NotConnected,
    Connected,
    Upload
}

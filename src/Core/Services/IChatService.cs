/*
 * Chat client contract. A connection is made per airline ID; ConnectionState and
 * ConnectionStateChanged track it, and LastConnectionError holds the most recent error text.
 * Incoming messages, alerts, live positions and presence changes all arrive through events.
 * History is loaded, and messages are sent, per room and airline.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services;

/// <summary>
/// NotConfigured is first, so it is the zero default.
/// </summary>
public enum ChatConnectionState
{
    NotConfigured,
    Disconnected,
    Connecting,
    Connected,
    Failed
}

public interface IChatService
{
    ChatConnectionState ConnectionState { get; }

    bool IsConfigured { get; }

    string? ReverbUrl { get; }

    string? LastConnectionError { get; }

    int? AirlineId { get; }

    IReadOnlyList<PresenceUserInfo> ActiveUsers { get; }

    event Action<ChatConnectionState>? ConnectionStateChanged;

    event Action? ActiveUsersChanged;

    event Action<ChatMessageDto>? MessageReceived;

    event Action<string, string>? AlertReceived;

    event Action<string>? LivePositionReceived;

    Task InitializeAsync();

    Task ConnectAsync(int airlineId, CancellationToken cancellationToken = default);

    Task DisconnectAsync();

    Task<IReadOnlyList<ChatMessageDto>> LoadHistoryAsync(string room, int airlineId, CancellationToken cancellationToken = default);

    Task SendMessageAsync(string room, int airlineId, string message, CancellationToken cancellationToken = default);
}

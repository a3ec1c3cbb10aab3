/*
 * Keeps one websocket to the Reverb server for the current airline and turns its frames into
 * events. ConnectAsync cancels any running connection and starts RunAsync in the background;
 * RunAsync opens a socket, ReceiveAsync joins the pieces of each message, and HandleFrameAsync
 * dispatches by event name to subscribe, track the presence list, answer pings or raise
 * MessageReceived, LivePositionReceived and AlertReceived. When a connection ends for any reason
 * but cancellation, the loop waits five seconds and tries again. The member list is shared with
 * callers under _lock and only ever replaced whole. The events fire on the thread that changes the
 * state: the background loop, or the caller of ConnectAsync and DisconnectAsync.
 */
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using log4net;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services;

/// <summary>
/// Pusher-protocol (Reverb) client for the airline's live channel. One presence channel per
/// airline, "presence-airline.{id}", carries the chat (MessageSent), the alerts (NotamCreated,
/// NewsPublished, NoticeCreated, ...) and the live positions (PositionUpdated); its members are
/// the pilots online, as the server knows them from the pilot's API token, which authorises the
/// channel in place of a signature. History and sending go through the web API.
/// </summary>
public sealed class ChatService(ISettingsService settingsService, IApiClientV1 apiClient) : IChatService, IDisposable
{
    /// <summary>
    /// Used for warnings on failed connections and server error frames.
    /// </summary>
    private static readonly ILog Log = AppLogger.For<ChatService>();
    /// <summary>
    /// Wait between one failed connection and the next attempt.
    /// </summary>
    private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Web defaults make property names case-insensitive when reading MessageSent data.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// Guards the _activeUsers reference; the list is replaced, never changed in place, so a copy
    /// taken under the lock stays consistent.
    /// </summary>
    private readonly object _lock = new();
    private List<PresenceUserInfo> _activeUsers = [];
    /// <summary>
    /// The running connection's token source, or null when no loop runs; InitializeAsync uses it to
    /// avoid a second loop.
    /// </summary>
    private CancellationTokenSource? _connection;

    public ChatConnectionState ConnectionState { get; private set; }

    /// <summary>
    /// Both the host and the app key are needed; either empty leaves ReverbUrl null.
    /// </summary>
    public bool IsConfigured => !string.IsNullOrWhiteSpace(settingsService.ReverbHost) &&
                                !string.IsNullOrWhiteSpace(settingsService.ReverbAppKey);

    /// <summary>
    /// A host given with its scheme (ws://127.0.0.1:8080) is used as it is; a bare host name
    /// means a secure socket.
    /// </summary>
    public string? ReverbUrl => IsConfigured
        ? $"{(settingsService.ReverbHost.Contains("://") ? settingsService.ReverbHost.TrimEnd('/') : "wss://" + settingsService.ReverbHost)}/app/{settingsService.ReverbAppKey}?protocol=7&client=ixlaza&version=1.0"
        : null;

    /// <summary>
    /// Set by a failed attempt, a server close or a pusher:error frame, and cleared only when a
    /// subscription succeeds.
    /// </summary>
    public string? LastConnectionError { get; private set; }

    /// <summary>
    /// Set by ConnectAsync even when nothing is configured, and cleared by DisconnectAsync, so
    /// InitializeAsync can reconnect to the last airline.
    /// </summary>
    public int? AirlineId { get; private set; }

    public IReadOnlyList<PresenceUserInfo> ActiveUsers
    {
        // Returns a copy so callers can enumerate it while the receive loop swaps the list.
        get { lock (_lock) return _activeUsers.ToList(); }
    }

    public event Action<ChatConnectionState>? ConnectionStateChanged;
    public event Action? ActiveUsersChanged;
    /// <summary>
    /// Raised with the parsed message; a frame whose data deserialises to null raises nothing.
    /// </summary>
    public event Action<ChatMessageDto>? MessageReceived;
    /// <summary>
    /// Carries the event name and its raw data text; any event not handled by name ends up here.
    /// </summary>
    public event Action<string, string>? AlertReceived;
    /// <summary>
    /// Carries the PositionUpdated data as raw text, for the listener to parse.
    /// </summary>
    public event Action<string>? LivePositionReceived;

    /// <summary>
    /// Safe to call on every visit: it only connects when an airline is known and no connection
    /// is running.
    /// </summary>
    public Task InitializeAsync()
    {
        if (!IsConfigured)
        {
            SetState(ChatConnectionState.NotConfigured);
            return Task.CompletedTask;
        }

        // AirlineId is null before the first ConnectAsync and after DisconnectAsync, and then
        // nothing connects.
        return AirlineId is int airlineId && _connection == null ? ConnectAsync(airlineId) : Task.CompletedTask;
    }

    /// <summary>
    /// Replaces any running connection with one for this airline; it reconnects by itself after
    /// a drop until DisconnectAsync.
    /// </summary>
    public async Task ConnectAsync(int airlineId, CancellationToken cancellationToken = default)
    {
        // Stops the old loop first so two loops never run; because DisconnectAsync clears
        // AirlineId, it is set only after.
        await DisconnectAsync();
        AirlineId = airlineId;
        // The airline is kept even here, so a later InitializeAsync, once the host and key are
        // filled in, can connect to it.
        if (!IsConfigured)
        {
            SetState(ChatConnectionState.NotConfigured);
            return;
        }

        // Linked, so either the caller's token or DisconnectAsync stops the loop.
        var connection = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        _connection = connection;
        // Not awaited: ConnectAsync returns before the socket opens, and progress is reported
        // through ConnectionStateChanged.
        _ = Task.Run(() => RunAsync(airlineId, connection.Token));
    }

    public async Task DisconnectAsync()
    {
        // Takes and clears the field in one step, so of two concurrent calls only one cancels the
        // loop and the other returns early.
        var connection = Interlocked.Exchange(ref _connection, null);
        AirlineId = null;
        // With no connection running, the state and member list are left as they are.
        if (connection == null)
        {
            return;
        }

        await connection.CancelAsync();
        SetActiveUsers([]);
        SetState(ChatConnectionState.Disconnected);
    }

    public async Task<IReadOnlyList<ChatMessageDto>> LoadHistoryAsync(string room, int airlineId, CancellationToken cancellationToken = default)
    {
        var response = await apiClient.ChatHistory(new ChatHistoryRequestDto { Room = room, AirlineId = airlineId });
        // A null answer from the API gives an empty history.
        return response?.Messages ?? [];
    }

    public async Task SendMessageAsync(string room, int airlineId, string message, CancellationToken cancellationToken = default)
    {
        await apiClient.SendChatMessage(new SendChatMessageRequestDto { Room = room, AirlineId = airlineId, Message = message });
    }

    /// <summary>
    /// Runs until its token is cancelled, one connection attempt per pass.
    /// </summary>
    private async Task RunAsync(int airlineId, CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            SetState(ChatConnectionState.Connecting);
            // A fresh socket per attempt, disposed at the end of the pass, because a closed
            // ClientWebSocket cannot be opened again.
            using var socket = new ClientWebSocket();
            try
            {
                // ReverbUrl is read on every attempt, so changed settings take effect at the next
                // reconnect; if they were cleared meanwhile, the null URL throws and counts as a
                // failed attempt.
                await socket.ConnectAsync(new Uri(ReverbUrl!), cancellationToken);
                await ReceiveAsync(socket, airlineId, cancellationToken);
                // ReceiveAsync returning normally means the server sent Close or the socket left
                // the Open state, which is treated as a failure and retried.
                LastConnectionError = "The server closed the connection.";
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Only a cancellation of this loop's own token ends it; other cancellations, such
                // as timeouts, fall to the general catch and are retried.
                break;
            }
            catch (Exception ex)
            {
                LastConnectionError = ex.Message;
                Log.Warn($"Chat connection to {ReverbUrl} failed: {ex.Message}");
            }

            // The presence list is stale once the socket is gone, so it is emptied before waiting
            // to reconnect.
            SetActiveUsers([]);
            SetState(ChatConnectionState.Failed);
            try
            {
                // Cancelling during the wait ends the loop without another attempt.
                await Task.Delay(ReconnectDelay, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
    }

    private async Task ReceiveAsync(ClientWebSocket socket, int airlineId, CancellationToken cancellationToken)
    {
        // A message larger than 16 KiB arrives in several receives; for example 40 KiB comes as
        // 16, 16 and 8 KiB, all written into frame and decoded once EndOfMessage is set.
        var buffer = new byte[16 * 1024];
        var frame = new MemoryStream();
        while (socket.State == WebSocketState.Open)
        {
            var result = await socket.ReceiveAsync(buffer, cancellationToken);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                // Returning ends this connection; RunAsync then records the server close and
                // retries.
                return;
            }

            frame.Write(buffer, 0, result.Count);
            if (!result.EndOfMessage)
            {
                continue;
            }

            // Decoding the whole message at once keeps a multi-byte UTF-8 character split across
            // receives intact; SetLength(0) reuses the stream for the next message.
            var text = Encoding.UTF8.GetString(frame.ToArray());
            frame.SetLength(0);
            await HandleFrameAsync(socket, airlineId, text, cancellationToken);
        }
    }

    private async Task HandleFrameAsync(ClientWebSocket socket, int airlineId, string text, CancellationToken cancellationToken)
    {
        // A frame that is not JSON throws here; the exception leaves ReceiveAsync and RunAsync
        // handles it as a failed connection and reconnects.
        var frame = JsonNode.Parse(text)?.AsObject();
        var eventName = frame?["event"]?.GetValue<string>();
        // Pusher sends data as a JSON string; it is passed on as that string.
        var data = frame?["data"] is JsonValue value && value.TryGetValue(out string? s) ? s : frame?["data"]?.ToJsonString() ?? "{}";

        // For data given as the text {"user_id":7} in quotes or as the object itself, the handlers
        // below receive the same text either way; with no data they receive {}.
        switch (eventName)
        {
            // Subscribes once the server has accepted the socket; the channel uses the airline
            // this loop was started for, and the token is read now, so each reconnect sends the
            // current one.
            case "pusher:connection_established":
                await SendAsync(socket, new JsonObject
                {
                    ["event"] = "pusher:subscribe",
                    ["data"] = new JsonObject
                    {
                        ["channel"] = $"presence-airline.{airlineId}",
                        ["auth"] = $"{settingsService.ReverbAppKey}:{apiClient.ApiToken}"
                    }
                }, cancellationToken);
                break;
            case "pusher_internal:subscription_succeeded":
                // The presence hash maps each member id to its user info; its values make up the
                // whole new list.
                var members = JsonNode.Parse(data)?["presence"]?["hash"]?.AsObject();
                SetActiveUsers(members?.Select(m => m.Value.Deserialize<PresenceUserInfo>()!).ToList() ?? []);
                // The only place the state becomes Connected and the last error is cleared.
                LastConnectionError = null;
                SetState(ChatConnectionState.Connected);
                break;
            case "pusher_internal:member_added":
                var added = JsonNode.Parse(data)?["user_info"].Deserialize<PresenceUserInfo>();
                if (added != null)
                {
                    // Any entry with the same id is dropped before appending, so a repeated add
                    // does not duplicate a member: with users 1 and 2, adding 2 again leaves 1 and
                    // the new 2.
                    lock (_lock) _activeUsers = _activeUsers.Where(u => u.id != added.id).Append(added).ToList();
                    ActiveUsersChanged?.Invoke();
                }
                break;
            case "pusher_internal:member_removed":
                // Ids are compared as text, since user_id may come as a string or a number: a
                // member with id 7 matches "7". A missing user_id removes nobody but still raises
                // the event.
                var removedId = JsonNode.Parse(data)?["user_id"]?.ToString();
                lock (_lock) _activeUsers = _activeUsers.Where(u => u.id.ToString() != removedId).ToList();
                ActiveUsersChanged?.Invoke();
                break;
            case "pusher:ping":
                // The Pusher protocol expects a pong for each ping, or the server drops the
                // connection.
                await SendAsync(socket, new JsonObject { ["event"] = "pusher:pong", ["data"] = "{}" }, cancellationToken);
                break;
            case "pusher:error":
                // The server's message, or the raw data when there is none, is kept and logged;
                // the connection stays open.
                LastConnectionError = JsonNode.Parse(data)?["message"]?.ToString() ?? data;
                Log.Warn($"Chat server error: {LastConnectionError}");
                break;
            case "MessageSent":
                var message = JsonSerializer.Deserialize<ChatMessageDto>(data, JsonOptions);
                if (message != null)
                {
                    MessageReceived?.Invoke(message);
                }
                break;
            case "PositionUpdated":
                LivePositionReceived?.Invoke(data);
                break;
            // Frames without an event name and other pusher events are ignored, so they never
            // reach AlertReceived.
            case null:
            case var name when name.StartsWith("pusher"):
                break;
            default:
                AlertReceived?.Invoke(eventName, data);
                break;
        }
    }

    private static Task SendAsync(ClientWebSocket socket, JsonObject frame, CancellationToken cancellationToken)
    {
        // Each frame goes out as one complete text message; all sends happen inside the receive
        // loop, one at a time, so two sends never overlap on the socket.
        return socket.SendAsync(Encoding.UTF8.GetBytes(frame.ToJsonString()), WebSocketMessageType.Text, true, cancellationToken);
    }

    private void SetActiveUsers(List<PresenceUserInfo> users)
    {
        // The event is raised outside the lock, so handlers may read ActiveUsers without
        // deadlocking.
        lock (_lock) _activeUsers = users;
        ActiveUsersChanged?.Invoke();
    }

    private void SetState(ChatConnectionState state)
    {
        // A repeated state raises nothing, so listeners see only real changes.
        if (ConnectionState == state)
        {
            return;
        }

        ConnectionState = state;
        ConnectionStateChanged?.Invoke(state);
    }

    public void Dispose()
    {
        // Stops the loop only; unlike DisconnectAsync it neither empties the member list nor
        // reports Disconnected.
        _connection?.Cancel();
    }
}

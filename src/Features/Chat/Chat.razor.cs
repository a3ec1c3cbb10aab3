using log4net;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Chat;

/// <summary>
/// Backing class for the Chat page. The .razor file declares the markup,
/// the @implements directive and the injected chat service; the state,
/// helpers and event plumbing for the chat UI live here.
/// </summary>
public partial class Chat
{
    private static readonly ILog Log = AppLogger.For<Chat>();

    /// <summary>
    /// Room definitions.
    /// </summary>
    private static readonly RoomInfo[] Rooms = new[]
    {
        new RoomInfo("general", "General", "Airline crew channel"),
        new RoomInfo("dispatch", "Dispatch", "Airline crew channel"),
        new RoomInfo("support", "Support", "Airline crew channel"),
    };

    /// <summary>
    /// Room metadata.
    /// </summary>
    private sealed record RoomInfo(string Key, string Name, string Subtitle);

    /// <summary>
    /// First throws if _activeRoom matches no key; it is only ever set to "general" or a key from
    /// Rooms.
    /// </summary>
    private RoomInfo CurrentRoom =>
        Rooms.First(r => r.Key == _activeRoom);

    /// <summary>
    /// Reference to the message list element, captured so chat post-render
    /// can auto-scroll to the bottom via a JS interop helper.
    /// </summary>
    private ElementReference _messageListRef;

    private bool _isLoadingHistory;
    private bool _isSending;

    /// <summary>Key of the currently selected room.</summary>
    private string _activeRoom = "general";

    /// <summary>Messages shown for the currently selected room.</summary>
    private List<ChatMessageDto> _messages = new();

    /// <summary>
    /// Composer field state. <c>draft</c> binds to the input; on Enter we
    /// POST and clear.
    /// </summary>
    private string _draft = string.Empty;

    /// <summary>
    /// True when the chat service has an airline id to send with,
    /// allowing the compose controls to enable.
    /// </summary>
    private bool CanSendInActiveRoom => ChatService.AirlineId is not null;

    [Inject] private IJSRuntime JS { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // The service is initialized before subscribing to its events and loading history.
        await ChatService.InitializeAsync();
        ChatService.ActiveUsersChanged += OnActiveUsersChanged;
        ChatService.ConnectionStateChanged += OnConnectionStateChanged;
        ChatService.MessageReceived += OnMessageReceived;
        await LoadHistoryAsync(_activeRoom);
    }

    private async Task SwitchRoomAsync(string room)
    {
        // Reselecting the current room does not reload it.
        if (room == _activeRoom) return;
        _activeRoom = room;
        await LoadHistoryAsync(room);
    }

    private async Task LoadHistoryAsync(string room)
    {
        // Without an airline id no history is requested, and the list is simply emptied without
        // showing the loading state.
        if (ChatService.AirlineId is not int airlineId)
        {
            _messages = new List<ChatMessageDto>();
            return;
        }

        _isLoadingHistory = true;
        // Render the loading indicator before awaiting the history call.
        await InvokeAsync(StateHasChanged);

        // A load that finishes after the pilot has switched rooms again leaves the list and the
        // loading indicator to the active room's load.
        try
        {
            var history = await ChatService.LoadHistoryAsync(room, airlineId);
            if (room == _activeRoom) _messages = history.ToList();
        }
        catch (Exception ex)
        {
            Log.Warn($"Failed to load chat history for room '{room}'", ex);
            if (room == _activeRoom) _messages = new List<ChatMessageDto>();
        }
        finally
        {
            // Runs on success and failure alike, so the loading indicator never stays on.
            // Scrolling comes after the render so the new items exist.
            if (room == _activeRoom) _isLoadingHistory = false;
            await InvokeAsync(StateHasChanged);
            await ScrollToBottomAsync();
        }
    }

    private async Task OnComposerKeyDownAsync(KeyboardEventArgs e)
    {
        if (e.Key == "Enter")
        {
            await SendAsync();
        }
    }

    private async Task SendAsync()
    {
        var body = _draft.Trim();
        // Guards against a second send while one is in flight, for example Enter followed by a
        // click.
        if (body.Length == 0 || _isSending) return;
        if (ChatService.AirlineId is not int airlineId) return;

        _isSending = true;
        try
        {
            await ChatService.SendMessageAsync(_activeRoom, airlineId, body);
            // The draft is cleared only after a successful send, so text from a failed send stays
            // in the box.
            _draft = string.Empty;
            // The server-emitted event for this send will arrive via the
            // live subscription and OnMessageReceived will append it.
        }
        catch (Exception ex)
        {
            Log.Warn("Failed to send chat message", ex);
        }
        finally
        {
            _isSending = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    private void OnMessageReceived(ChatMessageDto message)
    {
        // Events may be raised off the renderer's context, so the list is changed, rendered and
        // scrolled through InvokeAsync, never while a render or a history load uses it; the task
        // is discarded because this handler is synchronous.
        _ = InvokeAsync(async () =>
        {
            // Live messages for other rooms are dropped; switching to a room reloads its history
            // instead.
            if (message.Room != _activeRoom) return;
            // Both the history load and the live subscription can deliver the same message, and
            // our own sends come back as live events, so a duplicate Id is skipped rather than
            // shown twice.
            if (_messages.Any(m => m.Id == message.Id)) return; // skip messages already shown
            _messages.Add(message);
            StateHasChanged();
            await ScrollToBottomAsync();
        });
    }

    private async Task ScrollToBottomAsync()
    {
        // A failed scroll is only logged and never interrupts loading or receiving.
        try
        {
            await JS.InvokeVoidAsync("chatInterop.scrollToBottom", _messageListRef);
        }
        catch (Exception ex)
        {
            Log.Warn("Failed to scroll chat message list", ex);
        }
    }

    /// <summary>
    /// Format a message timestamp for the chat UI. Presentation policy
    /// (24h HH:mm in the user's local timezone) lives here in the component
    /// rather than on the DTO, which returns a timezone-aware
    /// <see cref="DateTimeOffset"/>.
    /// </summary>
    private static string FormatTime(DateTimeOffset? timestamp) =>
        timestamp?.LocalDateTime.ToString("HH:mm") ?? string.Empty;

    private void OnActiveUsersChanged()
    {
        InvokeAsync(StateHasChanged);
    }

    private void OnConnectionStateChanged(ChatConnectionState state)
    {
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        // Unsubscribe so the long-lived service no longer calls into a disposed page.
        ChatService.ActiveUsersChanged -= OnActiveUsersChanged;
        ChatService.ConnectionStateChanged -= OnConnectionStateChanged;
        ChatService.MessageReceived -= OnMessageReceived;
    }
}

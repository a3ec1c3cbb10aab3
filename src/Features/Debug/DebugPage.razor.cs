/*
 * A Blazor component that builds a diagnostics page directly with RenderTreeBuilder. It has
 * buttons that push notifications, play sounds and fake incoming chat events, and read-only panels
 * for notification counts, simulator connection and telemetry, and the chat WebSocket link.
 * OnInitialized subscribes to notification, simulator and chat service events and starts a
 * one-second timer that polls telemetry. Every event path hops onto the renderer's context through
 * InvokeAsync before re-rendering. Dispose removes the same subscriptions and stops the timer, so
 * the two must be kept in step.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Notifications;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Debug;

public class DebugPage : ComponentBase, IDisposable
{
	/// <summary>
	/// Timer callbacks arrive on thread-pool threads, so the callback only wraps
	/// RefreshSimulatorTelemetry in InvokeAsync and never touches fields directly.
	/// </summary>
	private System.Threading.Timer? _simRefreshTimer;

	/// <summary>
	/// Simulator values are cached as display strings, with "-" as the placeholder shown before a
	/// connection or after a disconnect.
	/// </summary>
	private string _simulator = "-";
	private string _connector = "-";
	private string _connectorVersion = "-";
	private bool _isConnected;
	private bool _isOutdatedConnector;
	private string _lastSampleUtc = "-";
	private string _latitude = "-";
	private string _longitude = "-";
	private string _altitudeFt = "-";
	private string _groundSpeedKt = "-";
	private string _iasKt = "-";
	private string _verticalSpeedFpm = "-";

	/// <summary>
	/// Null until the first matching event arrives; the Reverb section renders null as "-".
	/// </summary>
	private string? _lastChat;
	private string? _lastAlert;
	private string? _lastLiveMap;

	[Microsoft.AspNetCore.Components.Inject]
	private IChatService ChatService { get; set; } = default!;

	[Microsoft.AspNetCore.Components.Inject]
	private ISimulatorConnectionService SimulatorConnectionService { get; set; } = default!;

	[Microsoft.AspNetCore.Components.Inject]
	private SoundService SoundService { get; set; } = default!;

	[Microsoft.AspNetCore.Components.Inject]
	private NotificationService NotificationService { get; set; } = default!;

	/// <summary>
	/// Each section sits in its own region, so sequence numbers restart inside it. That is why
	/// every Build*Section method can reuse 10, 11, 12… without confusing the diff.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "debug-page");
		builder.AddMarkupContent(2, "<h1 class=\"debug-title\">Debug Panel</h1>\n");

		builder.OpenRegion(3);
		BuildNotificationsSection(builder);
		builder.CloseRegion();

		builder.OpenRegion(4);
		BuildSoundsSection(builder);
		builder.CloseRegion();

		builder.OpenRegion(5);
		BuildNotificationListSection(builder);
		builder.CloseRegion();

		builder.OpenRegion(6);
		BuildStateSection(builder);
		builder.CloseRegion();

		builder.OpenRegion(7);
		BuildSimulatorSection(builder);
		builder.CloseRegion();

		builder.OpenRegion(8);
		BuildReverbSection(builder);
		builder.CloseRegion();

		builder.CloseElement();
	}

	private void BuildNotificationsSection(RenderTreeBuilder builder)
	{
		// OpenSection leaves the section element open; the final CloseElement of this method
		// closes it, and every Build*Section method follows the same pairing.
		OpenSection(builder, "Notifications", "Each button pushes a notification and plays the appropriate sound.");

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "debug-row");
		AddButton(builder, 12, "info", "Info",
			() => NotificationService.Push("Info notification", "This is an informational message.", NotificationType.Info));
		AddButton(builder, 13, "success", "Success",
			() => NotificationService.Push("Success notification", "Operation completed successfully.", NotificationType.Success));
		AddButton(builder, 14, "warning", "Warning",
			() => NotificationService.Push("Warning notification", "Something might need your attention.", NotificationType.Warning));
		AddButton(builder, 15, "error", "Error",
			() => NotificationService.Push("Error notification", "A critical error has occurred.", NotificationType.Error));
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildSoundsSection(RenderTreeBuilder builder)
	{
		OpenSection(builder, "Sounds", "Play sounds directly, without creating a notification.");

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "debug-row");
		AddButton(builder, 12, "neutral", "ding.wav (priority 1)", () => SoundService.Play("ding.wav", 1));
		AddButton(builder, 13, "neutral", "call.wav (priority 2)", () => SoundService.Play("call.wav", 2));
		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.AddAttribute(21, "class", "debug-row");
		builder.AddAttribute(22, "style", "margin-top:8px");
		// The two Play calls are issued back to back with priority 1 then 3, to exercise how
		// SoundService treats a higher-priority sound arriving just after a lower one.
		AddButton(builder, 23, "warning", "Interrupt: play ding then immediately call (call wins)", () =>
		{
			SoundService.Play("ding.wav", 1);
			SoundService.Play("call.wav", 3);
		});
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildNotificationListSection(RenderTreeBuilder builder)
	{
		OpenSection(builder, "Notification list controls", "Mark all read / clear without opening the bell.");

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "debug-row");
		// Method groups convert to Action here; AddButton wraps them in an EventCallback, so the
		// page re-renders after each click.
		AddButton(builder, 12, "neutral", "Mark all read", NotificationService.MarkAllRead);
		AddButton(builder, 13, "error", "Clear all", NotificationService.ClearAll);
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildStateSection(RenderTreeBuilder builder)
	{
		OpenSection(builder, "State", null);

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "debug-state");
		// Counts are read from the service at render time. They stay current because
		// OnNotificationChanged triggers a re-render on every change.
		AddStateRow(builder, 12, "Total notifications", NotificationService.All.Count);
		AddStateRow(builder, 13, "Unread", NotificationService.UnreadCount);
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildSimulatorSection(RenderTreeBuilder builder)
	{
		OpenSection(builder, "Simulator diagnostics", "Live connection and telemetry values from SimulatorConnectionService.");

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "debug-state");
		// These rows show cached fields written by ApplyConnectionState and
		// RefreshSimulatorTelemetry, not live reads from the service.
		AddStateRow(builder, 12, "Connection", _isConnected ? "Connected" : "Disconnected");
		AddStateRow(builder, 13, "Simulator", _simulator);
		AddStateRow(builder, 14, "Connector", _connector);
		AddStateRow(builder, 15, "Version", _connectorVersion);
		AddStateRow(builder, 16, "Outdated", _isOutdatedConnector ? "Yes" : "No");
		AddStateRow(builder, 17, "Last sample", _lastSampleUtc);
		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.AddAttribute(21, "class", "debug-state");
		builder.AddAttribute(22, "style", "margin-top:10px;");
		AddStateRow(builder, 23, "Latitude", _latitude);
		AddStateRow(builder, 24, "Longitude", _longitude);
		AddStateRow(builder, 25, "Altitude (ft)", _altitudeFt);
		AddStateRow(builder, 26, "Ground speed (kt)", _groundSpeedKt);
		AddStateRow(builder, 27, "IAS (kt)", _iasKt);
		AddStateRow(builder, 28, "Vertical speed (fpm)", _verticalSpeedFpm);
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildReverbSection(RenderTreeBuilder builder)
	{
		OpenSection(builder, "Reverb / WebSocket",
			"Live Pusher/Reverb connection state and last received events. Requires a logged-in pilot.");

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "debug-state");
		// ChatService values are read live, but only when the page re-renders for some other
		// reason. No connection-state event is subscribed here.
		AddStateRow(builder, 12, "State", ChatService.ConnectionState);
		AddStateRow(builder, 13, "Host", ChatService.ReverbUrl ?? "-");
		// The error row exists only while an error is present. When it is null, the state block
		// has just the State and Host rows.
		if (ChatService.LastConnectionError != null)
		{
			builder.OpenElement(14, "div");
			builder.AddAttribute(15, "class", "debug-state-row");
			builder.AddMarkupContent(16, "<span class=\"debug-state-label\" style=\"color:var(--color-error)\">Error</span>\n");
			builder.OpenElement(17, "span");
			builder.AddAttribute(18, "class", "debug-state-value");
			builder.AddAttribute(19, "style", "color:var(--color-error);word-break:break-word");
			builder.AddContent(20, ChatService.LastConnectionError);
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.CloseElement();

		builder.OpenElement(30, "div");
		builder.AddAttribute(31, "class", "debug-state");
		builder.AddAttribute(32, "style", "margin-top:10px;");
		AddStateRow(builder, 33, "Last chat", _lastChat ?? "-");
		AddStateRow(builder, 34, "Last alert", _lastAlert ?? "-");
		AddStateRow(builder, 35, "Last live-map", _lastLiveMap ?? "-");
		builder.CloseElement();

		builder.OpenElement(40, "div");
		builder.AddAttribute(41, "class", "debug-row");
		builder.AddAttribute(42, "style", "margin-top:10px;");
		AddButton(builder, 43, "info", "Simulate MessageSent", SimulateChatMessage);
		AddButton(builder, 44, "warning", "Simulate AlertCreated", SimulateAlert);
		AddButton(builder, 45, "neutral", "Simulate NotamCreated", SimulateNotam);
		builder.CloseElement();

		builder.CloseElement();
	}

	/// <summary>
	/// Title and description go in as raw markup rather than encoded text, so callers pass fixed
	/// literals. With a null description, the paragraph is omitted.
	/// </summary>
	private static void OpenSection(RenderTreeBuilder builder, string title, string? description)
	{
		builder.OpenElement(0, "section");
		builder.AddAttribute(1, "class", "debug-section");
		builder.AddMarkupContent(2, $"<h2 class=\"debug-section-title\">{title}</h2>\n");
		if (description != null)
			builder.AddMarkupContent(3, $"<p class=\"debug-section-desc\">{description}</p>\n");
	}

	/// <summary>
	/// Each button gets its own region keyed by the caller's sequence, so the inner 0–4 numbering
	/// can repeat for every button. Creating the callback with this as receiver makes Blazor
	/// re-render the component once the handler finishes.
	/// </summary>
	private void AddButton(RenderTreeBuilder builder, int sequence, string variant, string label, Action onClick)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "button");
		builder.AddAttribute(1, "class", $"debug-btn debug-btn--{variant}");
		builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
		builder.AddContent(3, label);
		builder.CloseElement();
		builder.AddMarkupContent(4, "\n");
		builder.CloseRegion();
	}

	/// <summary>
	/// The value is typed object so both counts and strings can pass through AddContent; a null
	/// value renders an empty span.
	/// </summary>
	private static void AddStateRow(RenderTreeBuilder builder, int sequence, string label, object? value)
	{
		builder.OpenRegion(sequence);
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "debug-state-row");
		builder.AddMarkupContent(2, $"<span class=\"debug-state-label\">{label}</span>\n");
		builder.OpenElement(3, "span");
		builder.AddAttribute(4, "class", "debug-state-value");
		builder.AddContent(5, value);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseRegion();
	}

	protected override void OnInitialized()
	{
		NotificationService.OnChanged += OnNotificationChanged;
		SimulatorConnectionService.StatusUpdated +=OnSimulatorStatusUpdated;

		ChatService.MessageReceived += OnChatMessage;
		ChatService.AlertReceived += OnAlertMessage;
		ChatService.LivePositionReceived += OnLiveMap;

		// Seeds the fields from the service's current state, so the panel is correct before the
		// first StatusUpdated event arrives.
		ApplyConnectionState(
			SimulatorConnectionService.IsConnected,
			SimulatorConnectionService.ConnectedSimulator,
			SimulatorConnectionService.ConnectionType,
			SimulatorConnectionService.ConnectorVersion,
			SimulatorConnectionService.IsOutdatedConnector);

		// Poll telemetry once per second
		_simRefreshTimer = new System.Threading.Timer(_ => InvokeAsync(RefreshSimulatorTelemetry),
			null, 0, 1000);
	}

	/// <summary>
	/// Raised by the simulator service, possibly off the render thread; the fields are written and
	/// the page re-rendered through InvokeAsync, so they never race the telemetry poll.
	/// </summary>
	private void OnSimulatorStatusUpdated(object? sender, Core.Models.Events.SimulatorConnectionEventArgs e)
	{
		InvokeAsync(() =>
		{
			// The connected flag is derived from whether a simulator value is present. For
			// example, a null FlightSimulator marks the page disconnected and clears telemetry.
			ApplyConnectionState(e.FlightSimulator.HasValue, e.FlightSimulator, e.ConnectionType, e.ConnectorVersion, e.IsOutdated);
			StateHasChanged();
		});
	}

	/// <summary>
	/// Normalizes missing values to "-". On disconnect it also resets telemetry, so stale
	/// coordinates do not stay on screen.
	/// </summary>
	private void ApplyConnectionState(bool isConnected, FlightSimulator? simulator, SimulatorConnectionType? connectionType, string? connectorVersion, bool isOutdatedConnector)
	{
		_isConnected = isConnected;
		_simulator = simulator?.ToString() ?? "-";
		_connector = connectionType?.ToString() ?? "-";
		// A blank or whitespace-only version such as "  " shows as "-", the same as null.
		_connectorVersion = string.IsNullOrWhiteSpace(connectorVersion) ? "-" : connectorVersion!;
		_isOutdatedConnector = isOutdatedConnector;

		if (!_isConnected)
			ResetTelemetry();
	}

	/// <summary>
	/// Runs on the renderer's context via the timer's InvokeAsync. When disconnected or when
	/// GetData returns null, it returns without touching fields or re-rendering, so the previous
	/// values stay visible.
	/// </summary>
	private void RefreshSimulatorTelemetry()
	{
		if (!_isConnected)
			return;

		var data = SimulatorConnectionService.GetData();
		if (data == null)
			return;

		// F6 and F0 round using the current culture. For example, latitude 50.0333 becomes
		// "50.033300" and altitude 3499.6 becomes "3500"; the decimal separator may be a comma in
		// some cultures.
		_lastSampleUtc = DateTime.UtcNow.ToString("HH:mm:ss 'UTC'");
		_latitude = data.Latitude.ToString("F6");
		_longitude = data.Longitude.ToString("F6");
		_altitudeFt = data.Altitude.ToString("F0");
		_groundSpeedKt= data.GroundSpeed.ToString("F0");
		_iasKt = data.IndicatedAirspeed.ToString("F0");
		_verticalSpeedFpm = data.VerticalSpeed.ToString("F0");

		InvokeAsync(StateHasChanged);
	}

	private void ResetTelemetry()
	{
		_lastSampleUtc = "-";
		_latitude = "-";
		_longitude = "-";
		_altitudeFt = "-";
		_groundSpeedKt = "-";
		_iasKt = "-";
		_verticalSpeedFpm = "-";
	}

	/// <summary>
	/// Unsubscribes every handler added in OnInitialized, so the services stop calling into a
	/// component that is gone. It then stops the polling timer.
	/// </summary>
	public void Dispose()
	{
		NotificationService.OnChanged -= OnNotificationChanged;
		SimulatorConnectionService.StatusUpdated -= OnSimulatorStatusUpdated;

		ChatService.MessageReceived -= OnChatMessage;
		ChatService.AlertReceived -= OnAlertMessage;
		ChatService.LivePositionReceived -= OnLiveMap;

		_simRefreshTimer?.Dispose();
	}

	/// <summary>
	/// Service events may fire off the render thread, so the re-render is marshalled through
	/// InvokeAsync.
	/// </summary>
	private void OnNotificationChanged() => InvokeAsync(StateHasChanged);

	private void OnChatMessage(Core.Models.Api.ChatMessageDto message)
	{
		// Uses local time, unlike the UTC sample time. A message appears as "[14:05:09] (general)
		// TestPilot: Hello from the debug panel!".
		_lastChat = $"[{DateTime.Now:HH:mm:ss}] ({message.Room}) {message.User.Name}: {message.Message}";
		InvokeAsync(StateHasChanged);
	}

	private void OnAlertMessage(string eventName, string json)
	{
		// Only the event name is kept; the JSON payload is not read.
		_lastAlert = $"[{DateTime.Now:HH:mm:ss}] {eventName}";
		InvokeAsync(StateHasChanged);
	}

	private void OnLiveMap(string json)
	{
		// Keeps at most 60 characters and always appends the ellipsis, even when nothing was cut.
		// A 25-character payload shows in full followed by "…"; an empty one shows only "…".
		_lastLiveMap = $"[{DateTime.Now:HH:mm:ss}] {json[..Math.Min(60, json.Length)]}…";
		InvokeAsync(StateHasChanged);
	}

	private void SimulateChatMessage()
	{
		// Feeds a fabricated DTO straight into OnChatMessage and pushes a matching notification.
		// Both the Last chat row and the notification list change without any WebSocket traffic.
		OnChatMessage(new Core.Models.Api.ChatMessageDto
		{
			Room = "general",
			Message = "Hello from the debug panel!",
			User = new Core.Models.Api.ChatUserDto { Name = "TestPilot" }
		});
		NotificationService.Push(
			"New message from TestPilot", "Hello from the debug panel!", NotificationType.Info);
	}

	private void SimulateAlert()
	{
		// Goes through the same handler as real alerts, so the JSON argument is ignored and only
		// "AlertCreated" reaches the Last alert row.
		OnAlertMessage("AlertCreated", "{\"message\":\"Test alert\"}");
		NotificationService.Push("Alert", "Test alert", NotificationType.Warning);
	}

	private void SimulateNotam()
	{
		// NOTAMs share OnAlertMessage, so this event overwrites the Last alert row rather than
		// having a row of its own.
		OnAlertMessage("NotamCreated", "{\"title\":\"EDDF 23/001 Runway 07L closed\"}");
		NotificationService.Push("New NOTAM", "EDDF 23/001 Runway 07L closed", NotificationType.Warning);
	}
}

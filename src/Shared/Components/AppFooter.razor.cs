/*
 * Shows one footer badge that combines two connection signals: the API status from the application
 * service and the WebSocket state from the chat service. On initialization it seeds both flags
 * from the current state and then subscribes to the change events. Each handler updates its flag,
 * recomputes the badge class, text and tooltip in UpdateBadge, and queues a re-render through
 * InvokeAsync. Dispose removes both handlers.
 */
using System;
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Services;

namespace IxlaZa.Shared.Components;

public class AppFooter : ComponentBase, IDisposable
{
    [Inject] private IChatService ChatService { get; set; } = null!;
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;

    /// <summary>
    /// Set only by ApplyApiStatus and read by UpdateBadge together with _wsConnected.
    /// </summary>
    private bool _apiConnected;
    private bool _wsConnected;
    /// <summary>
    /// These defaults match the disconnected branch of UpdateBadge, and OnInitialized overwrites
    /// them before the first render.
    /// </summary>
    private string _badgeClass = "disconnected";
    private string _badgeText  = "Disconnected from bellaVia Services";
    private string _badgeTooltip = "Not connected";

    protected override void OnInitialized()
    {
        // Seed from current state — event won't replay on remount
        var apiStatus = ApplicationService.SignedInUser != null
            ? ApiConnectionStatus.Connected
            : ApiConnectionStatus.NotConnected;
        // The API status is inferred here only from whether a user is signed in, so a signed-in
        // user starts as Connected.
        ApplyApiStatus(apiStatus);

        ApplyWsStatus(ChatService.ConnectionState);

        ApplicationService.ApiConnectionChanged += OnApiConnectionChanged;
        ChatService.ConnectionStateChanged      += OnWsStateChanged;
    }

    private void OnApiConnectionChanged(object? sender, ApiConnectionEventArgs e)
    {
        ApplyApiStatus(e.Status);
        // InvokeAsync runs StateHasChanged on the component's dispatcher, whatever thread raised
        // the event.
        InvokeAsync(StateHasChanged);
    }

    private void OnWsStateChanged(ChatConnectionState state)
    {
        ApplyWsStatus(state);
        InvokeAsync(StateHasChanged);
    }

    private void ApplyApiStatus(ApiConnectionStatus status)
    {
        // Both Connected and Upload count as connected, so an upload in progress does not
        // downgrade the badge.
        _apiConnected = status is ApiConnectionStatus.Connected or ApiConnectionStatus.Upload;
        UpdateBadge();
    }

    private void ApplyWsStatus(ChatConnectionState state)
    {
        _wsConnected = state == ChatConnectionState.Connected;
        UpdateBadge();
    }

    private void UpdateBadge()
    {
        // The API flag decides the outcome first. For example, with the API false and the
        // WebSocket true, the else branch runs and the badge shows disconnected.
        if (_apiConnected && _wsConnected)
        {
            _badgeClass   = "connected";
            _badgeText    = "Connected to bellaVia Services";
            _badgeTooltip = "API and WebSocket connected";
        }
        else if (_apiConnected)
        {
            _badgeClass   = "connecting";
            _badgeText    = "Connecting to bellaVia Services";
            _badgeTooltip = "API connected — waiting for WebSocket";
        }
        else
        {
            _badgeClass   = "disconnected";
            _badgeText    = "Disconnected from bellaVia Services";
            _badgeTooltip = "Not connected to bellaVia Services";
        }
    }

    public void Dispose()
    {
        // Unsubscribing stops the services from calling handlers on a disposed component.
        ApplicationService.ApiConnectionChanged -= OnApiConnectionChanged;
        ChatService.ConnectionStateChanged      -= OnWsStateChanged;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "footer");
        __builder.AddAttribute(1, "class", "app-footer");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "footer-statuses");
        __builder.OpenElement(4, "div");
        // The base class is always present, and the state class switches the styling.
        __builder.AddAttribute(5, "class", "footer-badge " + _badgeClass);
        __builder.AddAttribute(6, "title", _badgeTooltip);
        __builder.AddMarkupContent(7, "<span class=\"footer-badge-dot\"></span>\r\n            ");
        __builder.OpenElement(8, "span");
        __builder.AddAttribute(9, "class", "footer-badge-label");
        __builder.AddContent(10, _badgeText);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}

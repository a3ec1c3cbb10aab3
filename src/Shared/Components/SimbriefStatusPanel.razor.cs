/*
 * Shows the SimBrief OFP state of the current booking, taken from the flight or else from the
 * pilot's booking. While the OFP is pending, a timer calls RefreshBooking every eight seconds. The
 * service's BookingRefreshed event then triggers SyncPolling and a re-render. SyncPolling also
 * runs on initialization and on each parameter set, and it stops the timer once the OFP is no
 * longer pending. A ready OFP shows its cruise level, alternate, AIRAC and toggleable OFP text,
 * and a failed one shows its error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using IxlaZa.Core.Models;
using IxlaZa.Core.Services;

namespace IxlaZa.Shared.Components;

/// <summary>
/// SimBrief OFP status for the current briefing. Polls the booking while
/// generation is pending.
/// </summary>
public class SimbriefStatusPanel : ComponentBase, IDisposable
{
    /// <summary>
    /// Used as both the due time and the period, so the first automatic poll comes eight seconds
    /// after polling starts.
    /// </summary>
    private const int PollIntervalMs = 8000;
    public const string NavigraphRequiredNote =
        "Link Navigraph in the web app under Settings → Integrations to generate SimBrief OFPs.";

    [Inject] private IApplicationService ApplicationService { get; set; } = null!;
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// The timer is null whenever polling is off. StopPolling and the null check in SyncPolling
    /// rely on that.
    /// </summary>
    private Timer? _pollTimer;
    /// <summary>
    /// Skips overlapping refreshes, such as a click on Refresh during a timer tick.
    /// </summary>
    private bool _polling;
    private bool _showOfpText;

    private SimbriefOfp? Ofp
    {
        get
        {
            // The flight takes precedence, and the result is null when neither booking exists.
            var booking = ApplicationService.Flight ?? ApplicationService.Pilot?.Booking;
            return booking?.SimbriefOfp;
        }
    }

    /// <summary>
    /// Normalizes an altitude to a flight level. "FL350" has its prefix stripped, and 350 is below
    /// 1000, so it gives "FL350". "35000" is divided by 100 and also gives "FL350". Null or blank
    /// gives null, which hides the detail. Text that is not a number, or a number of zero or less,
    /// is returned trimmed.
    /// </summary>
    private static string? FormatCruiseLevel(string? altitude)
    {
        if (string.IsNullOrWhiteSpace(altitude)) return null;

        var trimmed = altitude.Trim();
        if (trimmed.StartsWith("FL", StringComparison.OrdinalIgnoreCase))
            trimmed = trimmed[2..];

        if (!int.TryParse(trimmed, out var level) || level <= 0)
            return altitude.Trim();

        if (level < 1000)
            return $"FL{level}";

        return $"FL{level / 100}";
    }

    protected override void OnInitialized()
    {
        ApplicationService.BookingRefreshed += OnBookingRefreshed;
        SyncPolling();
    }

    protected override void OnParametersSet() => SyncPolling();

    private void OnBookingRefreshed(object? sender, EventArgs e)
    {
        // The event may come from the timer's thread, so both steps run on the component's
        // dispatcher.
        _ = InvokeAsync(() =>
        {
            SyncPolling();
            StateHasChanged();
        });
    }

    private void SyncPolling()
    {
        // The "== true" test treats a missing OFP as not pending, which stops polling.
        if (Ofp?.IsPending == true)
        {
            // Collapses any open OFP text while a new OFP is being generated.
            _showOfpText = false;

            // Later calls keep the running timer instead of starting a second one.
            if (_pollTimer == null)
            {
                // The returned task is discarded because PollAsync catches its own exceptions.
                _pollTimer = new Timer(_ => _ = PollAsync(), null,
                    PollIntervalMs, PollIntervalMs);
            }
        }
        else
        {
            StopPolling();
        }
    }

    private void StopPolling()
    {
        _pollTimer?.Dispose();
        _pollTimer = null;
    }

    private async Task PollAsync()
    {
        if (_polling) return;
        _polling = true;

        try
        {
            // The result is not read here. The new OFP state arrives through the BookingRefreshed
            // event.
            await ApplicationService.RefreshBooking();
        }
        catch
        {
            // BookingRefreshed carries the new OFP state; nothing to do on failure.
        }
        finally
        {
            // Reset in finally so later ticks can poll again after a failed refresh.
            _polling = false;
        }
    }

    public void Dispose()
    {
        // Unsubscribing and stopping the timer together prevent any refresh or re-render after
        // disposal.
        ApplicationService.BookingRefreshed -= OnBookingRefreshed;
        StopPolling();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // With no OFP, nothing is rendered at all.
        if (Ofp == null) return;

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "simbrief-status-panel");
        // The states are checked in order: pending, then ready, then error. If none applies, an
        // empty panel div is left.
        if (Ofp.IsPending)
        {
            __builder.AddMarkupContent(2, "<span class=\"btn-spinner\"></span>\r\n            ");
            __builder.AddMarkupContent(3, "<span>Generating SimBrief OFP&hellip;</span>\r\n            ");
            __builder.OpenElement(4, "button");
            __builder.AddAttribute(5, "class", "btn btn--ghost btn--sm");
            __builder.AddAttribute(6, "type", "button");
            // The manual Refresh goes through the same _polling guard as the timer.
            __builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PollAsync));
            __builder.AddAttribute(8, "disabled", Disabled);
            __builder.AddContent(9, "Refresh");
            __builder.CloseElement();
        }
        else if (Ofp.IsReady)
        {
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "simbrief-ofp-summary");
            __builder.AddMarkupContent(12, "\r\n                SimBrief OFP ready\r\n");
            var cruiseLevel = FormatCruiseLevel(Ofp.Altitude);
            if (cruiseLevel != null)
            {
                __builder.OpenElement(13, "span");
                __builder.AddAttribute(14, "class", "simbrief-ofp-detail");
                __builder.AddContent(15, cruiseLevel);
                __builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(Ofp.AlternateIcao))
            {
                __builder.OpenElement(16, "span");
                __builder.AddAttribute(17, "class", "simbrief-ofp-detail");
                __builder.AddContent(18, "ALTN ");
                __builder.AddContent(19, Ofp.AlternateIcao);
                __builder.CloseElement();
            }
            if (!string.IsNullOrWhiteSpace(Ofp.Airac))
            {
                __builder.OpenElement(20, "span");
                __builder.AddAttribute(21, "class", "simbrief-ofp-detail");
                __builder.AddContent(22, "AIRAC ");
                __builder.AddContent(23, Ofp.Airac);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            if (Ofp.HasOfpText)
            {
                __builder.OpenElement(24, "button");
                __builder.AddAttribute(25, "class", "btn btn--ghost btn--sm");
                __builder.AddAttribute(26, "type", "button");
                __builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    // Clicking re-renders the component, because an EventCallback bound to this
                    // component triggers it.
                    _showOfpText = !_showOfpText;
                }));
                __builder.AddContent(28, _showOfpText ? "Hide OFP" : "View OFP");
                __builder.CloseElement();
            }
        }
        else if (Ofp.IsError)
        {
            __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "class", "dispatch-error");
            __builder.AddContent(31, Ofp.Error ?? "SimBrief generation failed.");
            __builder.CloseElement();
        }
        __builder.CloseElement();

        // Rendered after the panel div, and only when the OFP is ready, has text and has been
        // toggled open.
        if (Ofp.IsReady && _showOfpText && Ofp.HasOfpText)
        {
            __builder.OpenElement(32, "div");
            __builder.AddAttribute(33, "class", "simbrief-ofp-text");
            // Casting to MarkupString inserts the OFP text as raw HTML instead of escaping it.
            __builder.AddContent(34, (MarkupString)Ofp.OfpText);
            __builder.CloseElement();
        }
    }
}

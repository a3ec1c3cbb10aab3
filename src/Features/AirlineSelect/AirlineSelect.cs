/*
 * Renders a full-page choice of the signed-in user's airlines and switches the session to the
 * clicked one. OnInitialized copies the user's airline list once; BuildRenderTree then draws an
 * error banner, either a grid of airline cards or a sign-out panel, and a back button when a pilot
 * is already active. Clicking a card runs HandleSelect, which sets a shared loading flag, awaits
 * SwitchAirlineAsync, and either navigates to the Dashboard or stores a message that the next
 * render shows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.AirlineSelect;

/// <summary>
/// Full-page airline picker. Pilots with memberships in multiple airlines
/// choose which VA they want to fly for; on selection we call
/// <see cref="IApplicationService.SwitchAirlineAsync"/> and navigate to the
/// Dashboard.
/// </summary>
public class AirlineSelect : ComponentBase
{
    [Inject] private ThemeService ThemeService { get; set; } = null!;
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;
    [Inject] private NavigationService NavigationService { get; set; } = null!;
    
    /// <summary>
    /// Filled once in OnInitialized and not refreshed afterwards; an empty list makes the page show
    /// the sign-out panel instead of the card grid.
    /// </summary>
    private List<Airline> _airlines = [];
    /// <summary>
    /// True only while a switch request is in flight; it disables every card and makes HandleSelect
    /// ignore further clicks.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Null hides the error banner; HandleSelect clears it at the start of each attempt and sets it
    /// on failure.
    /// </summary>
    private string? _error;

    /// <summary>
    /// The sequence numbers are fixed constants, and the loop reuses 19–34 for every card, so
    /// Blazor's diff matches elements by their position in the code rather than by item.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "airline-select-page");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "airline-select-inner");
        builder.AddMarkupContent(4, "<h1 class=\"airline-select-title\">Choose your airline</h1>\r\n        ");
        builder.AddMarkupContent(5, "<p class=\"airline-select-subtitle\">Select the airline you want to fly for.</p>");

        // The banner sits above both the grid and the empty panel, so a failed switch is shown
        // while the cards stay clickable.
        if (_error != null)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "login-error");
            builder.AddMarkupContent(8,
                "<svg width=\"14\" height=\"14\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"currentColor\" stroke-width=\"2\"><circle cx=\"12\" cy=\"12\" r=\"10\"></circle>\r\n" +
                "                    <line x1=\"12\" y1=\"8\" x2=\"12\" y2=\"12\"></line>\r\n" +
                "                    <line x1=\"12\" y1=\"16\" x2=\"12.01\" y2=\"16\"></line></svg>\r\n                ");
            builder.AddContent(9, _error);
            builder.CloseElement();
        }

        if (_airlines.Count == 0)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "airline-select-empty");
            builder.AddMarkupContent(12, "<p>Your account isn't linked to any airline yet. Please contact your VA administrator.</p>\r\n                ");
            builder.OpenElement(13, "button");
            builder.AddAttribute(14, "class", "login-btn");
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSignOut));
            builder.AddContent(16, "Sign out");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "airline-select-grid");

            foreach (var airline in _airlines)
            {
                builder.OpenElement(19, "button");
                builder.AddAttribute(20, "class", "airline-select-card");
                // Blazor leaves out a boolean attribute whose value is false, so cards are only
                // disabled during a switch.
                builder.AddAttribute(21, "disabled", _loading);
                // C# gives each foreach iteration its own variable, so every card's lambda passes
                // its own airline rather than the last one.
                builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSelect(airline)));

                builder.OpenElement(23, "img");
                builder.AddAttribute(24, "class", "airline-select-logo");
                // The logo variant is chosen by the theme at render time, so a theme change shows
                // up on the next render.
                builder.AddAttribute(25, "src", ThemeService.IsDark ? airline.LogoUrlDark : airline.LogoUrlLight);
                builder.AddAttribute(26, "alt", airline.Name + " logo");
                builder.CloseElement();
                builder.AddMarkupContent(27, "\r\n                        ");

                builder.OpenElement(28, "span");
                builder.AddAttribute(29, "class", "airline-select-name");
                builder.AddContent(30, airline.Name);
                builder.CloseElement();
                builder.AddMarkupContent(31, "\r\n                        ");

                builder.OpenElement(32, "span");
                builder.AddAttribute(33, "class", "airline-select-prefix");
                builder.AddContent(34, airline.Prefix);
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // A user who already has an active pilot can leave without switching airlines.
        if (ApplicationService.Pilot != null)
        {
            builder.OpenElement(35, "button");
            builder.AddAttribute(36, "class", "airline-select-back");
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleBack));
            builder.AddMarkupContent(38, "← Back to Dashboard");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // A null signed-in user yields an empty list, which leads to the sign-out panel.
        _airlines = ApplicationService.SignedInUser?.Airlines ?? [];
    }

    private async Task HandleSelect(Airline airline)
    {
        // Guards against a second click that arrives before the re-render has disabled the cards.
        if (_loading) return;

        _error = null;
        _loading = true;
        // Forces a render before the await, so the cards appear disabled while the request runs.
        StateHasChanged();

        try
        {
            var ok = await ApplicationService.SwitchAirlineAsync(airline.Id);
            if (ok)
            {
                NavigationService.NavigateTo(AppPage.Dashboard);
            }
            else
            {
                // A false result gets the same message as the NoAirlineMembership API error.
                _error = "You no longer have access to this airline.";
            }
        }
        catch (ApiException apiEx)
        {
            _error = apiEx.RequestError switch
            {
                ApiRequestError.ConnectionError => "Could not reach the server.",
                ApiRequestError.Timeout => "Request timed out.",
                ApiRequestError.NoAirlineMembership => "You no longer have access to this airline.",
                _ => apiEx.Message
            };
        }
        catch (Exception ex)
        {
            _error = $"An unexpected error occurred: {ex.Message}";
        }
        finally
        {
            // Always cleared, even after a successful switch. Because the callback was created
            // with this component as receiver, Blazor re-renders once the task finishes, which
            // shows the error and re-enables the cards.
            _loading = false;
        }
    }

    private void HandleBack()
    {
        NavigationService.NavigateTo(AppPage.Dashboard);
    }

    private void HandleSignOut()
    {
        // Logs out before navigating, so the login page opens with no user signed in.
        ApplicationService.Logout();
        NavigationService.NavigateTo(AppPage.Login);
    }
}

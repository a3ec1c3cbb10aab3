/*
 * Renders the notices in the Notices parameter, or a single placeholder block showing EmptyText
 * when the list is empty. BuildRenderTree picks between the two cases and calls RenderNotice for
 * each notice. Each notice becomes an item with a header row of identifier, location and status,
 * followed by an optional title, message and date line. Both date fields share DateFormat.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using IxlaZa.Core.Models;

namespace IxlaZa.Features.Dashboard.Components;

public class NoticeList : ComponentBase
{
    /// <summary>
    /// Gives the day, the abbreviated month name and the 24-hour time. No year or zone is printed,
    /// so the UTC suffix is added separately.
    /// </summary>
    private const string DateFormat = "dd MMM HH:mm";

    [Parameter]
    public List<Notam> Notices { get; set; } = new();

    [Parameter]
    public string EmptyText { get; set; } = "No active notices.";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A non-empty list gets no wrapper element, because its items go straight into the parent.
        // The caller therefore supplies any container.
        if (Notices.Count == 0)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "db-panel-empty");
            builder.AddContent(2, EmptyText);
            builder.CloseElement();
            return;
        }

        foreach (var notice in Notices)
        {
            RenderNotice(builder, notice);
        }
    }

    private static void RenderNotice(RenderTreeBuilder builder, Notam notice)
    {
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "notam-item");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "notam-top");

        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "notam-identifier");
        builder.AddContent(9, notice.Identifier);
        builder.CloseElement();

        builder.AddMarkupContent(10, "\r\n                ");

        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "notam-location");
        builder.AddContent(13, notice.Location);
        builder.CloseElement();

        builder.AddMarkupContent(14, "\r\n                ");

        builder.OpenElement(15, "span");
        // Status is lower-cased for the modifier class, e.g. Active gives the class "notam-status
        // notam-status--active".
        builder.AddAttribute(16, "class", $"notam-status notam-status--{notice.Status.ToLower()}");
        builder.AddContent(17, notice.Status);
        builder.CloseElement();

        builder.CloseElement();

        if (!string.IsNullOrWhiteSpace(notice.Title))
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "notam-title");
            builder.AddContent(20, notice.Title);
            builder.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(notice.Message))
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "notam-message");
            builder.AddContent(23, notice.Message);
            builder.CloseElement();
        }

        // The date line appears only if at least one date exists. With only an expiry date, the
        // line starts at the dash separator.
        if (notice.EffectiveDate.HasValue || notice.ExpiryDate.HasValue)
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "notam-dates");

            if (notice.EffectiveDate.HasValue)
            {
                builder.AddContent(26, "Eff: ");
                builder.AddContent(27, notice.EffectiveDate.Value.ToString(DateFormat));
            }

            if (notice.ExpiryDate.HasValue)
            {
                builder.AddMarkupContent(28, " – Exp: ");
                builder.AddContent(29, notice.ExpiryDate.Value.ToString(DateFormat));
            }

            // The UTC suffix follows whichever dates were written.
            builder.AddMarkupContent(30, "<text> UTC</text>");
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}

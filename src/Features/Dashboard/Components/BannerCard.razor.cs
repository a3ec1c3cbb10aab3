/*
 * Renders a row of banner cards from the Banners parameter by building the render tree by hand.
 * BuildRenderTree emits the row wrapper and passes each banner to RenderBanner, which writes one
 * card with an optional image, a label, a title and an optional subtitle. BackgroundColor turns
 * the banner's background name into an inline CSS colour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using IxlaZa.Core.Models;

namespace IxlaZa.Features.Dashboard.Components;

public class BannerCard : ComponentBase
{
    [Parameter]
    public List<DashboardBanner> Banners { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no banners nothing is emitted at all, not even the empty row wrapper.
        if (Banners.Count == 0)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "db-banner-row");

        foreach (var banner in Banners)
        {
            RenderBanner(builder, banner);
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Sequence numbers here are fixed per source position, so every banner reuses 2 to 20 for its
    /// sibling card inside the row.
    /// </summary>
    private static void RenderBanner(RenderTreeBuilder builder, DashboardBanner banner)
    {
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "db-banner-card");
        // The background name becomes an inline colour, e.g. bg-red-700 gives the style
        // "background: #b91c1c;".
        builder.AddAttribute(4, "style", $"background: {BackgroundColor(banner.Background)};");

        if (!string.IsNullOrEmpty(banner.ImageUrl))
        {
            builder.OpenElement(5, "img");
            builder.AddAttribute(6, "class", "db-banner-img");
            builder.AddAttribute(7, "src", banner.ImageUrl);
            // This overload takes no value, so alt is added as a valueless attribute.
            builder.AddAttribute(8, "alt");
            builder.CloseElement();
        }

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "db-banner-content");

        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "db-banner-label");
        builder.AddContent(13, banner.Label);
        builder.CloseElement();

        builder.AddMarkupContent(14, "\r\n                    ");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "db-banner-title");
        builder.AddContent(17, banner.Title);
        builder.CloseElement();

        if (!string.IsNullOrEmpty(banner.Subtitle))
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "db-banner-subtitle");
            builder.AddContent(20, banner.Subtitle);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Only these six names map to hex colours; any other value, null included, falls back to the
    /// surface CSS variable.
    /// </summary>
    private static string BackgroundColor(string background) => background switch
    {
        "bg-sky-700" => "#0369a1",
        "bg-emerald-700" => "#047857",
        "bg-amber-700" => "#b45309",
        "bg-red-700" => "#b91c1c",
        "bg-purple-700" => "#6d28d9",
        "bg-slate-700" => "#334155",
        _ => "var(--bg-surface-2)"
    };
}

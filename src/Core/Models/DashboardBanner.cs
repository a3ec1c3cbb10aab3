/*
 * Holds a dashboard banner's texts and an optional image, link and background; the three main
 * texts default to empty rather than null.
 */
namespace IxlaZa.Core.Models
{
    public class DashboardBanner
    {
        public string Category { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string? Subtitle { get; set; }
        public string? ImageUrl { get; set; }
        public string? Href { get; set; }
        public string? Background { get; set; }
    }
}

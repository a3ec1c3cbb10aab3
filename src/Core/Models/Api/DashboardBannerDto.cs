/*
 * A dashboard banner: category, label and title must be present, the picture, link, subtitle and
 * background are optional.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class DashboardBannerDto
{
    /// <summary>
    /// A required member: a banner without it fails to deserialise.
    /// </summary>
    [JsonPropertyName("category")]
    public required string Category { get; set; }

    [JsonPropertyName("label")]
    public required string Label { get; set; }

    [JsonPropertyName("title")]
    public required string Title { get; set; }

    [JsonPropertyName("subtitle")]
    public string? Subtitle { get; set; }

    [JsonPropertyName("image_url")]
    public string? ImageUrl { get; set; }

    [JsonPropertyName("href")]
    public string? Href { get; set; }

    [JsonPropertyName("background")]
    public string? Background { get; set; }
}

/*
 * Carries one alert with a title, a body in both plain and markdown form, and a type. The show
 * window is kept as raw strings and is not parsed into dates.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class AlertDto
{
    [JsonPropertyName("id")]
    public required int Id { get; set; }

    [JsonPropertyName("start_showing")]
    public required string StartShowing { get; set; }

    /// <summary>
    /// This is the only optional field. A null value leaves the alert without a stated end to its
    /// window.
    /// </summary>
    [JsonPropertyName("stop_showing")]
    public string? StopShowing { get; set; }

    [JsonPropertyName("title")]
    public required string Title { get; set; }

    [JsonPropertyName("content")]
    public required string Content { get; set; }

    [JsonPropertyName("content_markdown")]
    public required string ContentMarkdown { get; set; }

    [JsonPropertyName("type")]
    public required string Type { get; set; }
}

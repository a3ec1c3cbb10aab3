/*
 * A news item: id, title and content are required; author, picture and publication time may be
 * missing.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class NewsItemDto
{
    [JsonPropertyName("id")]
    public required int Id { get; set; }

    [JsonPropertyName("title")]
    public required string Title { get; set; }

    [JsonPropertyName("content")]
    public required string Content { get; set; }

    [JsonPropertyName("author")]
    public string? Author { get; set; }

    [JsonPropertyName("image_url")]
    public string? ImageUrl { get; set; }

    /// <summary>
    /// Nullable, so an unpublished or undated item still deserialises.
    /// </summary>
    [JsonPropertyName("published_at")]
    public DateTime? PublishedAt { get; set; }
}

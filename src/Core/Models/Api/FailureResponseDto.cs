using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

/// <summary>
/// The body of an error answer: Message carries the error code (INVALID_CREDENTIALS, ...).
/// </summary>
public class FailureResponseDto
{
    [JsonPropertyName("status")]
    public int Status { get; set; }

    [JsonPropertyName("message")]
    public string? Message { get; set; }

    [JsonPropertyName("error")]
    public string? Error { get; set; }
}

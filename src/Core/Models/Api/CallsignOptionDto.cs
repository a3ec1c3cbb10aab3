/*
 * One callsign choice from the server: key and label are required, code is optional and count is
 * zero when absent.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class CallsignOptionDto
{
    [JsonPropertyName("key")]
    public required string Key { get; set; }

    [JsonPropertyName("label")]
    public required string Label { get; set; }

    [JsonPropertyName("code")]
    public string? Code { get; set; }

    [JsonPropertyName("count")]
    public int Count { get; set; }
}

/*
 * The operator shown on the live map: a name and a dark logo link, both optional.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class LiveMapOperatorDto
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("logo_url_dark")]
    public string? LogoUrlDark { get; set; }
}

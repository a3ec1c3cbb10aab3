/*
 * Login response that carries an auth token and the server's clock time.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api;

public class AuthResponseDto : ResponseDto
{
    [JsonPropertyName("token")]
    public required string Token { get; set; }

    /// <summary>
    /// UtcDateTimeJsonConverter reads server_time in place of the default DateTime conversion.
    /// </summary>
    [JsonPropertyName("server_time")]
    [JsonConverter(typeof(UtcDateTimeJsonConverter))]
    public required DateTime ServerTime { get; set; }
}

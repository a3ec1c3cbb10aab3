/*
 * Login request body that serializes email and password under their JSON keys, on top of whatever
 * RequestDto adds.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class AuthRequestDto : RequestDto
{
    [JsonPropertyName("email")]
    public required string Email { get; set; }

    [JsonPropertyName("password")]
    public required string Password { get; set; }
}

/*
 * Base request bodies: every request can carry application_key, and the derived class adds
 * api_key. Both are nullable and are set after construction.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public abstract class RequestDto
    {
        [JsonPropertyName("application_key")]
        public string? ApplicationKey { get; set; }
    }

    public class RequestWithApiKeyDto : RequestDto
    {
        [JsonPropertyName("api_key")]
        public string? ApiKey { get; set; }
    }
}

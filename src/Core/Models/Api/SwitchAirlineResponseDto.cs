/*
 * Confirms the now-active airline; ActiveAirlineId stays 0 if the field is missing.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class SwitchAirlineResponseDto : ResponseDto
    {
        [JsonPropertyName("active_airline_id")]
        public int ActiveAirlineId { get; set; }
    }
}

/*
 * Timetable query for one airline, which can be narrowed by a callsign parameter.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class TimetableRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        /// <summary>
        /// Callsign parameter ID; omitted from the request when null.
        /// </summary>
        [JsonPropertyName("callsign_parameter_id")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? CallsignParameterId { get; set; }

        /// <summary>
        /// Defaults to true, so requests ask for the aircraft catalog unless a caller sets it to
        /// false.
        /// </summary>
        [JsonPropertyName("aircraft_catalog")]
        public bool AircraftCatalog { get; set; } = true;
    }
}

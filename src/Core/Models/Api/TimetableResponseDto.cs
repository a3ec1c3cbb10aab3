/*
 * Timetable response with the selected callsign, current airport, flights, callsign choices and
 * aircraft. The three lists default to empty, and the current airport stays null when absent.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    /// <summary>
    /// Current airport in the timetable response.
    /// </summary>
    public class TimetableCurrentAirportDto
    {
        /// <summary>
        /// Every airport field is nullable, so a partially filled airport still deserializes.
        /// </summary>
        [JsonPropertyName("icao")]
        public string? Icao { get; set; }

        [JsonPropertyName("iata")]
        public string? Iata { get; set; }

        [JsonPropertyName("name")]
        public string? Name { get; set; }
    }

    public class TimetableResponseDto : ResponseDto
    {
        [JsonPropertyName("selected_callsign")]
        public string? SelectedCallsign { get; set; }

        [JsonPropertyName("current_airport")]
        public TimetableCurrentAirportDto? CurrentAirport { get; set; }

        [JsonPropertyName("flights")]
        public List<TimetableFlightDto> Flights { get; set; } = [];

        [JsonPropertyName("available_callsigns")]
        public List<CallsignOptionDto> AvailableCallsigns { get; set; } = [];

        /// <summary>
        /// An aircraft list for the whole response, separate from each flight's own
        /// EligibleAircraft.
        /// </summary>
        [JsonPropertyName("aircraft")]
        public List<BookingAircraftDto> Aircraft { get; set; } = [];
    }
}

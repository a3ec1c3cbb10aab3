/*
 * Pilot report submission for a booking, carrying the flight log, a required comment and an
 * optional flight distance. Touchdowns and approach samples start as empty lists, so a report with
 * none of them sends empty arrays rather than omitting the data.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class PilotReportRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        [JsonPropertyName("log")]
        public required List<LogDto> Log { get; set; }

        [JsonPropertyName("comment")]
        public required string Comment { get; set; }

        [JsonPropertyName("flight_distance")]
        public int? FlightDistance { get; set; }

        [JsonPropertyName("touchdowns")]
        public List<TouchdownDto> Touchdowns { get; set; } = [];

        /// <summary>
        /// Time-series samples covering the approach phase.
        /// </summary>
        [JsonPropertyName("approach_samples")]
        public List<ApproachSampleDto> ApproachSamples { get; set; } = [];
    }
}

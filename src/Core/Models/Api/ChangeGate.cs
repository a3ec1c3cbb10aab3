/*
 * Carries a gate change for a booking: the request names the airline, the booking and an optional
 * stand, and the response may return the updated BookingDto, a list of StandOptionDto choices, or
 * both, since each is nullable.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class ChangeGateRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        [JsonPropertyName("stand_id")]
        public int? StandId { get; set; }
    }

    public class ChangeGateResponseDto : ResponseDto
    {
        [JsonPropertyName("booking")]
        public BookingDto? Booking { get; set; }

        [JsonPropertyName("available_stands")]
        public List<StandOptionDto>? AvailableStands { get; set; }
    }
}

/*
 * Booking response; Booking stays null when the payload has no booking object.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class BookFlightResponseDto : ResponseDto
{
    [JsonPropertyName("booking")]
    public BookingDto? Booking { get; set; }
}

/*
 * Shapes for dispatching a booking and releasing it: DispatchRequestDto sends flight plan, load
 * and SimBrief choices for one booking, and DispatchResponseDto returns a dispatch id, release
 * status and updated BookingDto. DispatchReleaseRequestDto then names a dispatch by that string
 * id, and its response reports the release status and time. Only the airline, booking and dispatch
 * ids are required; every other field is nullable, so callers may leave any of them unset.
 */
using System;
using IxlaZa.Core.Converters;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class DispatchRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        /// <summary>
        /// Sent through the nullable UTC converter; the duration below is a plain count of minutes.
        /// </summary>
        [JsonPropertyName("departure_time")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? DepartureTime { get; set; }

        [JsonPropertyName("estimated_flight_duration_minutes")]
        public int? EstimatedFlightDurationMinutes { get; set; }

        [JsonPropertyName("network")]
        public string? Network { get; set; }

        [JsonPropertyName("release")]
        public bool? Release { get; set; }

        [JsonPropertyName("release_notes")]
        public string? ReleaseNotes { get; set; }

        [JsonPropertyName("route")]
        public string? Route { get; set; }

        /// <summary>
        /// Altitude is a string here, while BookingDto.Altitude is an int read through
        /// AltitudeJsonConverter.
        /// </summary>
        [JsonPropertyName("altitude")]
        public string? Altitude { get; set; }

        [JsonPropertyName("cost_index")]
        public string? CostIndex { get; set; }

        [JsonPropertyName("passengers")]
        public int? Passengers { get; set; }

        [JsonPropertyName("hold_luggage_pax")]
        public int? HoldLuggagePax { get; set; }

        [JsonPropertyName("cargo")]
        public int? Cargo { get; set; }

        /// <summary>
        /// These flags are bool?, so null is distinct from false; whether null is written depends
        /// on the serializer options.
        /// </summary>
        [JsonPropertyName("use_simbrief")]
        public bool? UseSimbrief { get; set; }

        [JsonPropertyName("store_sb_preferences")]
        public bool? StoreSbPreferences { get; set; }

        [JsonPropertyName("sboptions")]
        public SimBriefOptionsDto? SbOptions { get; set; }
    }

    public class DispatchResponseDto : ResponseDto
    {
        [JsonPropertyName("dispatch_id")]
        public string? DispatchId { get; set; }

        [JsonPropertyName("release_status")]
        public string? ReleaseStatus { get; set; }

        [JsonPropertyName("booking")]
        public BookingDto? Booking { get; set; }
    }

    public class DispatchReleaseRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        /// <summary>
        /// A string, matching the type of DispatchResponseDto.DispatchId and BookingDto.DispatchId.
        /// </summary>
        [JsonPropertyName("dispatch_id")]
        public required string DispatchId { get; set; }

        [JsonPropertyName("release_notes")]
        public string? ReleaseNotes { get; set; }
    }

    public class DispatchReleaseResponseDto : ResponseDto
    {
        [JsonPropertyName("dispatch_id")]
        public string? DispatchId { get; set; }

        [JsonPropertyName("release_status")]
        public string? ReleaseStatus { get; set; }

        /// <summary>
        /// Nullable and read through the UTC converter, so it stays null when the reply has no
        /// release time.
        /// </summary>
        [JsonPropertyName("released_at")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? ReleasedAt { get; set; }
    }
}

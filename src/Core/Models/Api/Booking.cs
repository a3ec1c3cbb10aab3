/*
 * Defines the JSON shapes for booking traffic with the airline API: the booking itself with its
 * airports, aircraft, sound pack, SimBrief data and times, and the request/response pairs for a
 * booking, its cancellation and a continuation offer. BookingDto is the shared payload, nested in
 * BookingResponseDto and BookingContinuationResponseDto here and in the gate and dispatch
 * responses elsewhere. Properties marked required must be set in object initializers, and
 * System.Text.Json rejects a payload that omits them. Nullable properties simply stay null when
 * their key is absent. Timestamps go through the UTC converters, except the continuation offer's
 * expiry.
 */
using System;
using IxlaZa.Core.Converters;
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    /// <summary>
    /// Each wire name is fixed by JsonPropertyName, so a C# property can be renamed freely, but
    /// changing an attribute string breaks the match with the server's keys.
    /// </summary>
    public class BookingDto
    {
        [JsonPropertyName("id")]
        public required int Id { get; set; }

        [JsonPropertyName("callsign")]
        public required string Callsign { get; set; }

        [JsonPropertyName("flight_number")]
        public required string FlightNumber { get; set; }

        [JsonPropertyName("route")]
        public string? Route { get; set; }

        /// <summary>
        /// Read and written through AltitudeJsonConverter instead of the default int handling;
        /// DispatchRequestDto sends altitude as a string, so values cannot be copied between the
        /// two without conversion.
        /// </summary>
        [JsonPropertyName("altitude")]
        [JsonConverter(typeof(AltitudeJsonConverter))]
        public int? Altitude { get; set; }

        [JsonPropertyName("cost_index")]
        public string? CostIndex { get; set; }

        [JsonPropertyName("network")]
        public required string Network { get; set; }

        /// <summary>
        /// The four optional times use the nullable UTC converter, and an absent key leaves them
        /// null rather than DateTime.MinValue.
        /// </summary>
        [JsonPropertyName("departure_time")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? DepartureTime { get; set; }

        [JsonPropertyName("arrival_time")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? ArrivalTime { get; set; }

        /// <summary>
        /// The wire keys est_out and est_in map to the longer C# names EstimatedDepartureTime and
        /// EstimatedArrivalTime.
        /// </summary>
        [JsonPropertyName("est_out")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? EstimatedDepartureTime { get; set; }

        [JsonPropertyName("est_in")]
        [JsonConverter(typeof(UtcNullableDateTimeJsonConverter))]
        public DateTime? EstimatedArrivalTime { get; set; }

        [JsonPropertyName("type")]
        public required string Type { get; set; }

        [JsonPropertyName("passengers")]
        public int? Passengers { get; set; }

        [JsonPropertyName("freight")]
        public int? Freight { get; set; }

        [JsonPropertyName("luggage_weight")]
        public int? LuggageWeight { get; set; }

        [JsonPropertyName("remarks")]
        public string? Remarks { get; set; }

        [JsonPropertyName("simbrief_ofp_pdf")]
        public string? SimbriefOfpPdf { get; set; }


        [JsonPropertyName("departure_gate")]
        public string? DepartureGate { get; set; }


        [JsonPropertyName("dispatch_id")]
        public string? DispatchId { get; set; }

        /// <summary>
        /// Nested SimBrief objects are optional and stay null when the server omits them.
        /// </summary>
        [JsonPropertyName("sboptions")]
        public SimBriefOptionsDto? SbOptions { get; set; }

        [JsonPropertyName("simbrief_ofp")]
        public SimbriefOfpDto? SimbriefOfp { get; set; }

        // Timestamp fields
        [JsonPropertyName("valid_to")]
        [JsonConverter(typeof(UtcDateTimeJsonConverter))]
        public required DateTime ValidTo { get; set; }

        /// <summary>
        /// Unlike the optional times above, the three timestamps here are required, non-nullable
        /// DateTime values and use the non-nullable UTC converter.
        /// </summary>
        [JsonPropertyName("created_at")]
        [JsonConverter(typeof(UtcDateTimeJsonConverter))]
        public required DateTime CreatedAt { get; set; }

        [JsonPropertyName("updated_at")]
        [JsonConverter(typeof(UtcDateTimeJsonConverter))]
        public required DateTime UpdatedAt { get; set; }

        // Related data
        [JsonPropertyName("departure")]
        public required BookingAirportDto DepartureAirport { get; set; }

        /// <summary>
        /// Departure and arrival share BookingAirportDto, and their wire keys are plain departure
        /// and arrival, without an airport suffix.
        /// </summary>
        [JsonPropertyName("arrival")]
        public required BookingAirportDto ArrivalAirport { get; set; }

        [JsonPropertyName("aircraft")]
        public required BookingAircraftDto Aircraft { get; set; }

        /// <summary>
        /// Optional, so a booking without a sound pack deserializes with SoundPack null.
        /// </summary>
        [JsonPropertyName("soundpack")]
        public BookingSoundPackDto? SoundPack { get; set; }
    }


    // Soundpack
    public class BookingSoundPackDto
    {
        /// <summary>
        /// Holds one optional sound per flight phase; each slot is independent, so a pack may fill
        /// any subset and missing keys stay null.
        /// </summary>
        [JsonPropertyName("boarding")]
        public BookingSoundDto? Boarding { get; set; }
        [JsonPropertyName("pushback")]
        public BookingSoundDto? Pushback { get; set; }
        [JsonPropertyName("taxi")]
        public BookingSoundDto? Taxi { get; set; }
        [JsonPropertyName("climb")]
        public BookingSoundDto? Climb { get; set; }
        [JsonPropertyName("cruise")]
        public BookingSoundDto? Cruise { get; set; }
        [JsonPropertyName("descent")]
        public BookingSoundDto? Descent { get; set; }
        [JsonPropertyName("approach")]
        public BookingSoundDto? Approach { get; set; }
        [JsonPropertyName("landing")]
        public BookingSoundDto? Landing { get; set; }
        [JsonPropertyName("deboarding")]
        public BookingSoundDto? Deboarding { get; set; }
    }


    /// <summary>
    /// Identity fields are required, while the weight figures Oew, Mzfw, PaxWgt and BagWgt are
    /// nullable doubles that stay null when omitted.
    /// </summary>
    public class BookingAircraftDto
    {
        [JsonPropertyName("id")] public required int Id { get; set; }
        [JsonPropertyName("name")] public required string Name { get; set; }
        [JsonPropertyName("registration")] public required string Registration { get; set; }
        [JsonPropertyName("fleet_code")] public required string FleetCode { get; set; }
        [JsonPropertyName("fleet_name")] public required string FleetName { get; set; }
        [JsonPropertyName("selcal")] public string? Selcal { get; set; }
        [JsonPropertyName("image")] public string? Image { get; set; }
        [JsonPropertyName("oew")] public double? Oew { get; set; }
        [JsonPropertyName("mzfw")] public double? Mzfw { get; set; }
        [JsonPropertyName("paxwgt")] public double? PaxWgt { get; set; }
        [JsonPropertyName("bagwgt")] public double? BagWgt { get; set; }
        /// <summary>
        /// The aircraft state is a nested optional object.
        /// </summary>
        [JsonPropertyName("state")] public AircraftStateDto? State { get; set; }
    }

    /// <summary>
    /// Adds only the airline id to the inherited request base.
    /// </summary>
    public class BookingRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }



    public class BookingResponseDto : ResponseDto
    {
        /// <summary>
        /// Has no JsonPropertyName, so its JSON key comes from the C# name and whatever naming
        /// policy the serializer options apply.
        /// </summary>
        public BookingDto? Booking { get; set; }

        [JsonPropertyName("continuation_offer")]
        public ContinuationOfferDto? ContinuationOffer { get; set; }
    }

    public class ContinuationOfferDto
    {
        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        /// <summary>
        /// A DateTimeOffset with the default converter, so the offset in the JSON is kept rather
        /// than normalized through the UTC converters used elsewhere.
        /// </summary>
        [JsonPropertyName("expires_at")]
        public required DateTimeOffset ExpiresAt { get; set; }

        [JsonPropertyName("diversion_airport")]
        public required ContinuationAirportDto DiversionAirport { get; set; }

        [JsonPropertyName("destination_airport")]
        public required ContinuationAirportDto DestinationAirport { get; set; }
    }

    /// <summary>
    /// Both ids are required; the cancellation reason is optional.
    /// </summary>
    public class BookingCancelRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        [JsonPropertyName("cancellation_reason")]
        public string? CancellationReason { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so a reply carrying only the base response fields still
    /// deserializes.
    /// </summary>
    public class BookingCancelResponseDto : ResponseDto
    {
        [JsonPropertyName("booking_id")]
        public int? BookingId { get; set; }

        [JsonPropertyName("booking_status")]
        public string? BookingStatus { get; set; }

        [JsonPropertyName("dispatch_status")]
        public string? DispatchStatus { get; set; }
    }

    public class BookingContinuationRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }

        [JsonPropertyName("booking_id")]
        public required int BookingId { get; set; }

        /// <summary>
        /// Accept is a required bool, so false is a real answer that is always sent, not an absent
        /// value.
        /// </summary>
        [JsonPropertyName("accept")]
        public required bool Accept { get; set; }
    }

    public class BookingContinuationResponseDto : ResponseDto
    {
        /// <summary>
        /// Like BookingResponseDto.Booking, it has no JsonPropertyName and relies on the
        /// serializer's naming.
        /// </summary>
        public BookingDto? Booking { get; set; }
    }
}

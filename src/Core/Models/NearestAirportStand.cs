/*
 * Result of a nearest-stand lookup: stand and airport identifiers that default to empty strings,
 * required flags for departure, arrival and diversion, and the distance to arrival in nautical
 * miles.
 */
namespace IxlaZa.Core.Models
{
    public class NearestAirportStand
    {
        public int? AirportId { get; set; }
        public int? WorldAirportId { get; set; }
        public string StandName { get; set; } = string.Empty;
        public string AirportIcao { get; set; } = string.Empty;
        public string AirportIata { get; set; } = string.Empty;
        public required bool IsAtDepartureAirport { get; set; }
        public required bool IsAtArrivalAirport { get; set; }
        public required bool HasDiverted { get; set; }
        public required double DistanceToArrivalNm { get; set; }
    }
}

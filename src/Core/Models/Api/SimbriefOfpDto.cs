using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    /// <summary>
    /// SimBrief OFP data returned by the BELLAVIA server.
    /// </summary>
    public class SimbriefOfpDto
    {
        /// <summary>PENDING | SUCCESS | FAILED</summary>
        [JsonPropertyName("status")]
        public string? Status { get; set; }

        /// <summary>Error description when status=FAILED</summary>
        [JsonPropertyName("error")]
        public string? Error { get; set; }

        /// <summary>Filed route, e.g. "MERGI DCT NEDIG/M82F410 UT6 OSMOS UT2 SASNA"</summary>
        [JsonPropertyName("route")]
        public string? Route { get; set; }

        /// <summary>Cruise altitude FL, e.g. "41"</summary>
        [JsonPropertyName("altitude")]
        public string? Altitude { get; set; }

        /// <summary>True when SimBrief determined the route requires ETOPS compliance.</summary>
        [JsonPropertyName("is_etops")]
        public bool? IsEtops { get; set; }

        /// <summary>Optimal departure runway chosen by SimBrief, e.g. "05R"</summary>
        [JsonPropertyName("departure_runway")]
        public string? DepartureRunway { get; set; }

        /// <summary>Optimal arrival runway chosen by SimBrief, e.g. "35"</summary>
        [JsonPropertyName("arrival_runway")]
        public string? ArrivalRunway { get; set; }

        /// <summary>Alternate airport ICAO code, e.g. "VIDD"</summary>
        [JsonPropertyName("alternate_icao")]
        public string? AlternateIcao { get; set; }

        /// <summary>Taxi fuel in kg (or lb if fuel_units = "LB")</summary>
        [JsonPropertyName("fuel_taxi")]
        public int? FuelTaxi { get; set; }

        /// <summary>Route contingency fuel</summary>
        [JsonPropertyName("fuel_contingency")]
        public int? FuelContingency { get; set; }

        /// <summary>Reserve fuel</summary>
        [JsonPropertyName("fuel_reserve")]
        public int? FuelReserve { get; set; }

        /// <summary>Extra fuel added by dispatcher</summary>
        [JsonPropertyName("fuel_extra")]
        public int? FuelExtra { get; set; }

        /// <summary>Unit for all fuel values: "KGS" or "LB"</summary>
        [JsonPropertyName("fuel_units")]
        public string? FuelUnits { get; set; }

        /// <summary>Total planned ramp fuel (the value to load)</summary>
        [JsonPropertyName("plan_ramp")]
        public int? PlanRamp { get; set; }

        /// <summary>Minimum brake release weight from TLR calculation</summary>
        [JsonPropertyName("min_takeoff")]
        public int? MinTakeoff { get; set; }

        /// <summary>AIRAC cycle identifier, e.g. "2605"</summary>
        [JsonPropertyName("airac")]
        public string? Airac { get; set; }

        /// <summary>ATC/SimBrief advisory messages.</summary>
        [JsonPropertyName("messages")]
        public List<string>? Messages { get; set; }

        /// <summary>Full formatted ICAO OFP text block.</summary>
        [JsonPropertyName("ofp_text")]
        public string? OfpText { get; set; }

        /// <summary>Timestamp of the last successful OFP fetch.</summary>
        [JsonPropertyName("fetched_at")]
        public DateTime? FetchedAt { get; set; }

        /// <summary>Set when the last OFP fetch attempt failed.</summary>
        [JsonPropertyName("failed_at")]
        public DateTime? FailedAt { get; set; }
    }
}

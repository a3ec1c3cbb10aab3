/*
 * A SimBrief flight plan summary whose Status string drives the IsPending, IsReady and IsError
 * helpers. Each helper is an exact match against one fixed value, so any other Status, including
 * the initial one, leaves all three false. The remaining fields stay null until they are filled
 * in.
 */
using System;
using System.Collections.Generic;

namespace IxlaZa.Core.Models
{
    public class SimbriefOfp
    {
        public string Status { get; set; } = string.Empty; // pending | ready | error
        public string? Error { get; set; }

        // Route summary
        public string? Route { get; set; }
        public string? Altitude { get; set; }
        public bool? IsEtops { get; set; }
        public string? DepartureRunway { get; set; }
        public string? ArrivalRunway { get; set; }
        public string? AlternateIcao { get; set; }

        // Fuel
        public int? FuelTaxi { get; set; }
        public int? FuelContingency { get; set; }
        public int? FuelReserve { get; set; }
        public int? FuelExtra { get; set; }
        public string? FuelUnits { get; set; }

        // Mass
        public int? PlanRamp { get; set; }
        public int? MinTakeoff { get; set; }

        // Validity
        public string? Airac { get; set; }

        // Pre-flight messages
        public List<string> Messages { get; set; } = [];

        public string? OfpText { get; set; }

        /// <summary>
        /// These two times are independent; nothing here clears one when the other is set.
        /// </summary>
        public DateTime? FetchedAt { get; set; }
        public DateTime? FailedAt { get; set; }

        /// <summary>
        /// The comparisons are exact and case-sensitive, so a Status of Ready matches none of them.
        /// </summary>
        public bool IsPending => Status == "pending";
        public bool IsReady => Status == "ready";
        public bool IsError => Status == "error";
        /// <summary>
        /// False for null, empty or whitespace-only text.
        /// </summary>
        public bool HasOfpText => !string.IsNullOrWhiteSpace(OfpText);
    }
}

/*
 * Holds one NOTAM as text fields that all default to empty strings, plus optional effective and
 * expiry times.
 */
using System;

namespace IxlaZa.Core.Models
{
    public class Notam
    {
        public int Id { get; set; }
        public string Identifier { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string QCode { get; set; } = string.Empty;
        public string Fir { get; set; } = string.Empty;
        public string Coordinates { get; set; } = string.Empty;
        public string Altitude { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// Either time may be null, and nothing here checks that the expiry comes after the
        /// effective time.
        /// </summary>
        public DateTime? EffectiveDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }
}

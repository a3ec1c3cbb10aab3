/*
 * Describes an offer, tied to a booking and carrying an expiry time, to continue from a diversion
 * airport to the destination.
 */
using System;

namespace IxlaZa.Core.Models
{
    public class ContinuationOffer
    {
        public required int BookingId { get; set; }
        public required DateTimeOffset ExpiresAt { get; set; }
        public required ContinuationAirport DiversionAirport { get; set; }
        public required ContinuationAirport DestinationAirport { get; set; }
    }

    public class ContinuationAirport
    {
        public required string Ident { get; set; }
        public          string? Name  { get; set; }
        /// <summary>
        /// A name "Alpha Field" with ident ABCD gives "Alpha Field (ABCD)"; a blank name, or one
        /// equal to the ident, gives just "ABCD".
        /// </summary>
        public string Display => string.IsNullOrWhiteSpace(Name) || Name == Ident
        ? Ident
        : $"{Name} ({Ident})";
    }
}

/*
 * Pairs a booking with an optional continuation offer, which is null when there is none.
 */
namespace IxlaZa.Core.Models
{
    public record BookingState(Booking Booking, ContinuationOffer? ContinuationOffer);
}

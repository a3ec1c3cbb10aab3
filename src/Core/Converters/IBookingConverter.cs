/*
 * Declares conversion into a Booking from either of two booking DTO shapes.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface IBookingConverter
{
    Booking ConvertBooking(BookingDto bookingDto);
    Booking ConvertBooking(AirlineBookingDto airlineBookingDto);
}

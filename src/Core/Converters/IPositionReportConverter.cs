/*
 * Builds the position report request DTO from a timestamp, the current flight state, the booking
 * and the airline.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface IPositionReportConverter
{
    PositionReportRequestDto ConvertPositionReportRequest(DateTime timestamp, FlightState flightState, Booking booking, Airline airline);
}

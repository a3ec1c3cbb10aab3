/*
 * Declares the expansion of one flight event into a list of log DTOs.
 */
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.FlightEvents;

namespace IxlaZa.Core.Converters;

public interface IFlightEventConverter
{
    List<LogDto> ConvertEvent(FlightEvent flightEvent);
}

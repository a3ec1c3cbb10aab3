/*
 * Consumes each new simulator reading together with the flight state and an optional booking.
 */
using IxlaZa.Core.Models;

namespace IxlaZa.Core.Services;

public interface IFlightDataProcessingService
{
    void ProcessNewData(FlightState flightState, Booking? booking, FlightData flightData);
}

/*
 * Maps the portal's aircraft state DTO onto the domain AircraftState by copying each field one to
 * one, except that the nested last-flight object is flattened into two ICAO strings.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

/// <summary>
/// Converts a raw <see cref="AircraftStateDto"/> from the portal API into a domain <see cref="AircraftState"/>.
/// </summary>
public static class AircraftStateConverter
{
    public static AircraftState? Convert(AircraftStateDto? dto)
    {
        // A null DTO gives null rather than an empty state, so callers such as BookingConverter
        // can pass an absent aircraft state straight through.
        if (dto is null) return null;
        // If LastFlight is null, both last-flight ICAO properties come out null instead of
        // throwing.
        return new AircraftState
        {
            Status = dto.Status,
            AirportId = dto.AirportId,
            AirportIcao = dto.AirportIcao,
            StandName = dto.StandName,
            FuelKg = dto.FuelKg,
            PayloadKg = dto.PayloadKg,
            Passengers = dto.Passengers,
            CargoKg = dto.CargoKg,
            TotalFlightMinutes = dto.TotalFlightMinutes,
            TotalCycles = dto.TotalCycles,
            LastFlightDepartureIcao = dto.LastFlight?.DepartureIcao,
            LastFlightArrivalIcao = dto.LastFlight?.ArrivalIcao,
            LastStateAt = dto.LastStateAt,
        };
    }
}

/*
 * Timetable operations per airline: listing airlines, fetching flights with an optional callsign
 * parameter, reading the pilot, and booking a flight whose route, altitude, departure time and
 * cost index are optional and default to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services;

public interface ITimetableService
{
    Task<List<Airline>?> GetAirlinesAsync();

    Task<TimetableResult?> GetFlightsAsync(int airlineId, string? callsignParameterId = null);

    Task<BookFlightResponseDto?> BookFlightAsync(int airlineId, int flightId, int aircraftId, string? route = null, int? altitude = null, DateTime? departureTime = null, string? costIndex = null);

    Task<Pilot?> GetPilotAsync(int airlineId);
}

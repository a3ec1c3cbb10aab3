/*
 * Loads the current pilot's airline logbook from the v1 API and maps each returned PIREP and its
 * log lines into LogbookEntry models. GetEntriesAsync reports failures through the tuple's error
 * string. Exceptions raised while fetching or mapping are caught, and in every failure case the
 * entries list is empty.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Logbook;

public class LogbookService
{
    private readonly IApiClientV1 _apiClient;
    private readonly IApplicationService _applicationService;

    public LogbookService(IApiClientV1 apiClient, IApplicationService applicationService)
    {
        _apiClient = apiClient;
        _applicationService = applicationService;
    }

    /// <summary>
    /// Fetch the logbook for the current pilot's airline.
    /// <paramref name="error"/> is non-empty on failure (so the
    /// caller can render an error and keep the existing UI), and
    /// <paramref name="entries"/> only carries data on success.
    /// </summary>
    public async Task<(List<LogbookEntry> entries, string? error)> GetEntriesAsync(Pilot? pilotOverride = null)
    {
        // An override lets a caller load the logbook for a pilot other than the application's
        // current one.
        var pilot = pilotOverride ?? _applicationService.Pilot;
        if (pilot == null)
        {
            // Returns an error without calling the API when no pilot is available.
            return ([], "No pilot selected.");
        }

        try
        {
            var airlineId = pilot.Airline.Id;
            var response = await _apiClient.Logbook(new LogbookRequestDto
            {
                AirlineId = airlineId,
            });

            // Mapping runs inside the try, so an exception thrown during conversion is also
            // reported as an error rather than thrown.
            var entries = response.Pireps.Select(p => new LogbookEntry
            {
                Id = p.Id,
                Callsign = p.Callsign,
                FlightNumber = p.FlightNumber,
                DepartureIcao = p.DepartureIcao,
                DepartureName = p.DepartureName,
                ArrivalIcao = p.ArrivalIcao,
                ArrivalName = p.ArrivalName,
                AircraftName = p.AircraftName,
                AircraftRegistration = p.AircraftRegistration,
                FlightTime = TryParseFlightTime(p.FlightTime),
                LandingRate = p.LandingRate,
                SubmittedAt = p.SubmittedAt,
                Comment = p.Comment,
                PirepUrl = p.PirepUrl,
                Log = p.Log.Select(l => new LogbookLogEntry
                {
                    Timestamp = l.Timestamp,
                    TimestampIso = l.TimestampIso,
                    Message = l.Message,
                    Type = l.Type,
                }).ToList(),
            }).ToList();

            return (entries, null);
        }
        catch (ApiException ex)
        {
            return ([], $"Failed to load logbook: {ex.Message}");
        }
        catch (Exception ex)
        {
            return ([], $"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Returns null for null, empty or unparseable input instead of throwing. For example,
    /// "01:30:00" gives 1 hour 30 minutes, and "abc" gives null.
    /// </summary>
    private static TimeSpan? TryParseFlightTime(string? value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        return TimeSpan.TryParse(value, out var parsed) ? parsed : null;
    }
}

/*
 * Builds the dashboard model by fetching the user, resolving one airline from it, and then
 * fetching that airline's pilot, news and banners and mapping each DTO into a domain object. A
 * finished payload is cached for twenty seconds behind a lock. Any user or pilot change clears the
 * cache and bumps a generation counter, so a fetch that began before the change cannot store its
 * now-stale result. API and other exceptions come back as a payload with Error set rather than
 * being thrown. System-notice banners are moved out of the banner list and shown as NOTAMs ahead
 * of the pilot alerts.
 */
using IxlaZa.Core.Converters;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Services;
using System.Globalization;

namespace IxlaZa.Features.Dashboard;

/// <summary>
/// Instances are meant to live long enough for the cache and event subscriptions to matter, since
/// both are per-instance state.
/// </summary>
public class DashboardService
{
    private readonly IApiClientV1 _apiClient;
    private readonly IRankConverter _rankConverter;

    /// <summary>
    /// A payload older than this is refetched on the next call even if no user or pilot event
    /// fired.
    /// </summary>
    private static readonly TimeSpan PayloadCacheLifetime = TimeSpan.FromSeconds(20);

    private DashboardPayload? _cachedPayload;
    private DateTime _cachedPayloadAtUtc;
    private readonly object _cacheLock = new();
    /// <summary>
    /// Counts invalidations so an in-flight fetch can tell whether the cache was cleared while it
    /// was awaiting the API.
    /// </summary>
    private int _cacheGeneration;

    private const string SystemNoticeCategory = "system_notice";

    public DashboardService(
        IApiClientV1 apiClient,
        IRankConverter rankConverter,
        IApplicationService applicationService)
    {
        _apiClient = apiClient;
        _rankConverter = rankConverter;

        // The lambdas capture this instance, so the application service keeps it alive for as long
        // as those events hold the handlers.
        applicationService.UserChanged += (_, _) => InvalidateCache();
        applicationService.PilotChanged += (_, _) => InvalidateCache();
    }

    private void InvalidateCache()
    {
        lock (_cacheLock)
        {
            _cachedPayload = null;
            // Clearing the payload alone would not stop a fetch already in flight from writing its
            // stale result back afterwards.
            _cacheGeneration++;
        }
    }

    public async Task<DashboardPayload> GetDashboardPayloadAsync()
    {
        int generation;
        lock (_cacheLock)
        {
            // Both the freshness check and the return happen under the lock, so a concurrent
            // InvalidateCache cannot interleave between them.
            if (_cachedPayload is not null &&
                (DateTime.UtcNow - _cachedPayloadAtUtc) < PayloadCacheLifetime)
            {
                return _cachedPayload;
            }

            // Records the generation this fetch starts from; the lock is then released so several
            // callers can fetch concurrently on a cache miss.
            generation = _cacheGeneration;
        }

        // The lists start empty so an early or error return still hands the caller non-null
        // collections.
        var payload = new DashboardPayload
        {
            News = [],
            Notams = [],
            Banners = [],
            DebugJson = []
        };

        try
        {
            var userResponse = await _apiClient.User(new UserRequestDto());
            var selectedAirline = ResolveAirline(userResponse.User);

            if (selectedAirline is null)
            {
                payload.Error = "No airline profile found for this account.";
                // Error payloads are never written to the cache, so the next call retries the API
                // immediately.
                return payload;
            }

            var pilotResponse = await _apiClient.Pilot(new PilotRequestDto
            {
                AirlineId = selectedAirline.Id
            });

            // A news failure is swallowed and leaves newsResponse null, which MapNews turns into
            // an empty list without failing the whole dashboard.
            NewsResponseDto? newsResponse = null;
            try
            {
                newsResponse = await _apiClient.News(new NewsRequestDto
                {
                    AirlineId = selectedAirline.Id
                });
            }
            catch
            {
            }

            DashboardBannersResponseDto? bannersResponse = null;
            // Banner failures are swallowed the same way, which also empties the system notices
            // that MapNotams takes from this response.
            try
            {
                bannersResponse = await _apiClient.DashboardBanners(new DashboardBannersRequestDto
                {
                    AirlineId = selectedAirline.Id
                });
            }
            catch
            {
            }

            payload.User = MapUser(userResponse.User);
            payload.Pilot = MapPilot(userResponse.User, selectedAirline, pilotResponse, _rankConverter);
            payload.News = MapNews(newsResponse);
            payload.Notams = MapNotams(pilotResponse.Alerts, bannersResponse);
            payload.Banners = MapBanners(bannersResponse);

            lock (_cacheLock)
            {
                // Stores the result only if no invalidation happened since the fetch began; for
                // example, a fetch starting at generation 3 that finishes after a PilotChanged
                // event (now 4) is returned to its caller but not cached.
                if (generation == _cacheGeneration)
                {
                    _cachedPayload = payload;
                    _cachedPayloadAtUtc = DateTime.UtcNow;
                }
            }

            return payload;
        }
        catch (ApiException ex)
        {
            payload.Error = $"API error: {ex.RequestError} - {ex.Message}";
            return payload;
        }
        catch (Exception ex)
        {
            payload.Error = $"Unexpected dashboard error: {ex.Message}";
            return payload;
        }
    }

    /// <summary>
    /// Prefers the active airline, falling back to the first one when no active id is set or the id
    /// matches none; for example, ActiveAirlineId 9 with airlines [4, 7] yields airline 4.
    /// </summary>
    private static AirlineDto? ResolveAirline(UserDto user)
    {
        if (user.Airlines.Count == 0)
            return null;

        if (user.ActiveAirlineId.HasValue)
            return user.Airlines.FirstOrDefault(a => a.Id == user.ActiveAirlineId.Value)
                   ?? user.Airlines[0];

        return user.Airlines[0];
    }

    private static Pilot MapPilot(
        UserDto user,
        AirlineDto airline,
        PilotResponseDto pilotResponse,
        IRankConverter rankConverter)
    {
        // A blank pilot id falls back to the username, and a missing username falls back to an
        // empty string.
        var username = string.IsNullOrWhiteSpace(pilotResponse.PilotId)
            ? pilotResponse.Username ?? string.Empty
            : pilotResponse.PilotId;

        var rank = pilotResponse.Rank != null
            ? rankConverter.ConvertRank(pilotResponse.Rank)
            : new Rank { Name = "Pilot" };

        // Without an honorary rank, the pilot's regular rank is reused as the honorary rank.
        var honoraryRank = pilotResponse.HonoraryRank != null
            ? rankConverter.ConvertRank(pilotResponse.HonoraryRank)
            : rank;

        // The three parts are summed rather than validated, so Hours 12, Minutes 30, Seconds 15
        // gives 12:30:15, and Minutes 90 simply adds 1.5 hours.
        var totalTime = TimeSpan.FromHours(pilotResponse.Stats.TimeFlown.Hours) +
                        TimeSpan.FromMinutes(pilotResponse.Stats.TimeFlown.Minutes) +
                        TimeSpan.FromSeconds(pilotResponse.Stats.TimeFlown.Seconds);

        return new Pilot
        {
            Id = user.Id,
            Username = username,
            PirepCount = pilotResponse.Stats.Pireps,
            TotalTime = totalTime,
            TotalPoints = pilotResponse.Stats.TotalPoints,
            MemberSince = pilotResponse.MemberSince,
            Rank = rank,
            HonoraryRank = honoraryRank,
            Airline = new Airline
            {
                Id = airline.Id,
                Name = airline.Name,
                Prefix = airline.Prefix,
                LogoUrlLight = airline.LogoUrlLight,
                LogoUrlDark = airline.LogoUrlDark,
                AccentColorHex = airline.AccentColor,
                NavigraphLinked = airline.NavigraphLinked
            },
            Booking = BuildBooking(airline),
            Alerts = pilotResponse.Alerts.Select(a => new Alert
            {
                Title = a.Title,
                Message = a.Content,
                Type = a.Type
            }).ToList()
        };
    }

    private static User MapUser(UserDto user)
    {
        return new User
        {
            FirstName = user.FirstName,
            LastName = user.LastName,
            Email = user.Email,
            ActiveAirlineId = user.ActiveAirlineId
        };
    }

    private static List<NewsItem> MapNews(NewsResponseDto? response)
    {
        // Covers both a failed or skipped news request and a response whose News list is null.
        if (response?.News is null)
        {
            return [];
        }

        return response.News.Select(n => new NewsItem
        {
            Id = n.Id,
            Title = n.Title,
            Content = n.Content,
            Author = n.Author ?? string.Empty,
            ImageUrl = n.ImageUrl ?? string.Empty,
            PublishedDate = n.PublishedAt ?? DateTime.UtcNow
        }).ToList();
    }

    private static List<DashboardBanner> MapBanners(DashboardBannersResponseDto? response)
    {
        if (response?.Banners is null)
            return [];

        // System notices are dropped here because MapNotams shows them as NOTAMs instead.
        return response.Banners
            .Where(b => !IsSystemNotice(b.Category))
            .Select(b => new DashboardBanner
            {
                Category = b.Category,
                Label = b.Label,
                Title = b.Title,
                Subtitle = b.Subtitle,
                ImageUrl = b.ImageUrl,
                Href = b.Href,
                Background = b.Background
            })
            .ToList();
    }

    private static bool IsSystemNotice(string category)
    {
        // Matching ignores case, so "System_Notice" also counts; a null category compares unequal
        // and is kept as an ordinary banner.
        return string.Equals(category, SystemNoticeCategory, StringComparison.OrdinalIgnoreCase);
    }

    private static List<Notam> MapNotams(List<AlertDto>? alerts, DashboardBannersResponseDto? bannersResponse)
    {
        var notams = new List<Notam>();

        // The null-conditional chain gives an empty sequence when the response or its Banners list
        // is null.
        var systemNotices = bannersResponse?.Banners?
                                .Where(b => IsSystemNotice(b.Category))
                            ?? [];

        foreach (var notice in systemNotices)
        {
            // Platform notices get no Id or dates; a blank Label is shown as "Notice".
            notams.Add(new Notam
            {
                Identifier = "PLATFORM",
                Location = string.IsNullOrWhiteSpace(notice.Label) ? "Notice" : notice.Label,
                Status = "Notice",
                Title = notice.Title,
                Message = notice.Subtitle ?? string.Empty
            });
        }

        if (alerts is not null)
        {
            // Alert ids are zero-padded to at least three digits: Id 7 gives "VA-007" and Id 1234
            // gives "VA-1234".
            notams.AddRange(alerts.Select(a => new Notam
            {
                Id = a.Id,
                Identifier = $"VA-{a.Id:D3}",
                Location = "ALL",
                Status = "Active",
                Title = a.Title,
                Message = a.Content,
                EffectiveDate = ParseLooseDateTimeNullable(a.StartShowing),
                ExpiryDate = ParseLooseDateTimeNullable(a.StopShowing)
            }));
        }

        return notams;
    }

    private static DateTime? ParseLooseDateTimeNullable(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;

        // A null provider means the current culture's date formats apply. A string without an
        // offset is taken as UTC, and one with an offset is converted to UTC. Unparseable text
        // yields null rather than an error.
        if (DateTime.TryParse(value, null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var parsed))
            return parsed;

        return null;
    }

    private static Booking BuildBooking(AirlineDto airline)
    {
        // Without a booking, a placeholder with Id 1 and "----" airports is returned so
        // Pilot.Booking is never null.
        if (airline.Booking == null)
        {
            return new Booking()
            {
                Id = 1,
                Callsign = string.Empty,
                FlightNumber = string.Empty,
                Departure = new Airport
                {
                    Ident = "----",
                    Name = "Unknown",
                    Latitude = 0,
                    Longitude = 0
                },
                Arrival = new Airport
                {
                    Ident = "----",
                    Name = "Unknown",
                    Latitude = 0,
                    Longitude = 0
                },
                DepartureTime = DateTime.UtcNow,
                ArrivalTime = DateTime.UtcNow,
                AircraftName = "Unknown",
                AircraftRegistration = "Unknown",
            };
        }
        else
        {
            var booking = airline.Booking;

            // Only ids, names, ICAO codes and aircraft type come from the booking. Coordinates are
            // zero and both times are set to the current UTC time, as in the placeholder.
            return new Booking()
            {
                Id = booking.Id,
                Callsign = booking.Callsign,
                FlightNumber = booking.FlightNumber,
                Departure = new Airport
                {
                    Ident = booking.DepartureAirportIcao,
                    Name = booking.DepartureAirportName,
                    Latitude = 0,
                    Longitude = 0
                },
                Arrival = new Airport
                {
                    Ident = booking.ArrivalAirportIcao,
                    Name = booking.ArrivalAirportName,
                    Latitude = 0,
                    Longitude = 0
                },
                DepartureTime = DateTime.UtcNow,
                ArrivalTime = DateTime.UtcNow,
                AircraftName = booking.AircraftType ?? "Unknown",
                AircraftRegistration = string.Empty
            };
        }
    }
}

/// <summary>
/// Result object returned by GetDashboardPayloadAsync; the same instance may be handed to several
/// callers while cached.
/// </summary>
public sealed class DashboardPayload
{
    public User? User { get; set; }
    public Pilot? Pilot { get; set; }
    public List<NewsItem> News { get; set; } = [];
    public List<Notam> Notams { get; set; } = [];
    public List<DashboardBanner> Banners { get; set; } = [];
    /// <summary>
    /// When set, User and Pilot may still be null because mapping stopped before they were
    /// assigned.
    /// </summary>
    public string? Error { get; set; }
    public List<string> DebugJson { get; set; } = [];
}

// Stand-in for the airline's web API: the state it keeps in memory, seeded with two airlines,
// their pilots, airports with real coordinates and stands, aircraft and a timetable.
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.ApiServer;

public record AirlineRec(int Id, string Name, string Username, string Prefix, string AccentColor, bool NavigraphLinked, bool HasSoundPack);

public record StandRec(int Id, string Name, double Latitude, double Longitude);

public record AirportRec(int Id, string Icao, string Iata, string Name, double Latitude, double Longitude, List<StandRec> Stands);

public record RouteRec(int Id, int AirlineId, string Group, string Callsign, string FlightNumber, string From, string To,
    TimeSpan DepartureUtc, int BlockMinutes, string FleetCode, string? Route, string Altitude, string CostIndex);

public record NewsRec(int Id, int AirlineId, string Title, string Content, string Author, DateTime PublishedAt);

public record MembershipRec(int AirlineId, int PilotRecordId, string PilotId, string HomeIcao, DateTime RegisteredAt);

public class UserRec
{
    public required int Id { get; init; }
    public required string FirstName { get; init; }
    public required string LastName { get; init; }
    public required string Email { get; init; }
    public required string Password { get; init; }
    public required List<MembershipRec> Memberships { get; init; }
    public int? ActiveAirlineId { get; set; }
    public string Name => $"{FirstName} {LastName}";
}

public class AircraftRec
{
    public required int Id { get; init; }
    public required int AirlineId { get; init; }
    public required string Name { get; init; }
    public required string Registration { get; init; }
    public required string FleetCode { get; init; }
    public required string FleetName { get; init; }
    public required double Oew { get; init; }
    public required double Mzfw { get; init; }
    public required string LocationIcao { get; set; }
    public int? StandId { get; set; }
    public int FuelKg { get; set; }
    public int TotalMinutes { get; set; }
    public int Cycles { get; set; }
    public string? LastDeparture { get; set; }
    public string? LastArrival { get; set; }
    public DateTime LastStateAt { get; set; } = DateTime.UtcNow;
}

public class BookingRec
{
    public required int Id { get; init; }
    public required int UserId { get; init; }
    public required int AirlineId { get; init; }
    public required string Callsign { get; init; }
    public required string FlightNumber { get; init; }
    public required string From { get; init; }
    public required string To { get; init; }
    public required int AircraftId { get; set; }
    public string Status { get; set; } = "active";
    public string Network { get; set; } = "offline";
    public string? Route { get; set; }
    public int? Altitude { get; set; }
    public string? CostIndex { get; set; }
    public DateTime? DepartureTime { get; set; }
    public int DurationMinutes { get; set; }
    public int? Passengers { get; set; }
    public int? Cargo { get; set; }
    public int? Luggage { get; set; }
    public string? Remarks { get; set; }
    public int? StandId { get; set; }
    public string? DispatchId { get; set; }
    public DateTime? ReleasedAt { get; set; }
    public DateTime? SimbriefRequestedAt { get; set; }
    public SimBriefOptionsDto? SimbriefOptions { get; set; }
    public DateTime CreatedAt { get; init; } = DateTime.UtcNow;
    public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;
    public PositionReportRequestDto? LastPosition { get; set; }
    public DateTime LastPositionAt { get; set; }
    public string? DivertedTo { get; set; }
}

public class PirepRec
{
    public required int Id { get; init; }
    public required BookingRec Booking { get; init; }
    public required List<LogDto> Log { get; init; }
    public required string Comment { get; init; }
    public required string Arrival { get; init; }
    public required TimeSpan FlightTime { get; init; }
    public int? LandingRate { get; init; }
    public required int Points { get; init; }
    public DateTime SubmittedAt { get; init; } = DateTime.UtcNow;
}

public class OfferRec
{
    public required BookingRec Diverted { get; init; }
    public required DateTimeOffset ExpiresAt { get; init; }
    public BookingRec? Continuation { get; set; }
}

public class Store
{
    public const string DefaultApplicationKey = "YOUR_APPLICATION_KEY";

    public string ApplicationKey { get; init; } = DefaultApplicationKey;

    /// <summary>Where the server answers, once it has started.</summary>
    public string BaseUrl { get; set; } = "";

    public List<AirlineRec> Airlines { get; } =
    [
        new(1, "Northwind Airways", "northwind", "NWA", "#1f6feb", true, true),
        new(2, "Alpine Connect", "alpine", "ALC", "#d32f2f", false, false),
    ];

    public List<AirportRec> Airports { get; } =
    [
        new(1, "EGLL", "LHR", "London Heathrow", 51.4700, -0.4543,
            [new(101, "A10", 51.4713, -0.4493), new(102, "A12", 51.4716, -0.4480), new(103, "B34", 51.4697, -0.4402)]),
        new(2, "EDDF", "FRA", "Frankfurt am Main", 50.0379, 8.5622,
            [new(201, "A20", 50.0495, 8.5710), new(202, "A22", 50.0501, 8.5725), new(203, "V155", 50.0426, 8.5884)]),
        new(3, "LFPG", "CDG", "Paris Charles de Gaulle", 49.0097, 2.5479,
            [new(301, "E22", 49.0044, 2.5703), new(302, "E24", 49.0039, 2.5721)]),
        new(4, "EHAM", "AMS", "Amsterdam Schiphol", 52.3105, 4.7683,
            [new(401, "D7", 52.3082, 4.7632), new(402, "D9", 52.3088, 4.7624)]),
        new(5, "LSZH", "ZRH", "Zurich", 47.4582, 8.5555,
            [new(501, "A52", 47.4531, 8.5629), new(502, "A54", 47.4527, 8.5641)]),
        new(6, "EDDM", "MUC", "Munich", 48.3538, 11.7861,
            [new(601, "G11", 48.3550, 11.7866), new(602, "G13", 48.3554, 11.7879)]),
    ];

    public List<UserRec> Users { get; } =
    [
        new()
        {
            Id = 1, FirstName = "Alex", LastName = "Pilot", Email = "pilot@example.org", Password = "pilot123",
            Memberships = [new(1, 11, "NWA001", "EGLL", new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc)),
                           new(2, 21, "ALC017", "EHAM", new DateTime(2025, 6, 15, 0, 0, 0, DateTimeKind.Utc))]
        },
        new()
        {
            Id = 3, FirstName = "Jordan", LastName = "Captain", Email = "captain@example.org", Password = "captain123",
            Memberships = [new(1, 13, "NWA003", "EDDF", new DateTime(2023, 9, 1, 0, 0, 0, DateTimeKind.Utc))]
        },
        new()
        {
            Id = 2, FirstName = "Sam", LastName = "Copilot", Email = "copilot@example.org", Password = "copilot123",
            Memberships = [new(1, 12, "NWA002", "EDDF", new DateTime(2025, 1, 10, 0, 0, 0, DateTimeKind.Utc))]
        },
    ];

    public List<AircraftRec> Aircraft { get; } =
    [
        new() { Id = 1, AirlineId = 1, Name = "Airbus A320", Registration = "G-NWAA", FleetCode = "A320", FleetName = "A320 family", Oew = 42600, Mzfw = 62500, LocationIcao = "EGLL", StandId = 101, FuelKg = 3200 },
        new() { Id = 2, AirlineId = 1, Name = "Airbus A320", Registration = "G-NWAB", FleetCode = "A320", FleetName = "A320 family", Oew = 42600, Mzfw = 62500, LocationIcao = "EDDF", StandId = 201, FuelKg = 2800 },
        new() { Id = 3, AirlineId = 1, Name = "Boeing 737-800", Registration = "G-NWAC", FleetCode = "B738", FleetName = "737 NG", Oew = 41400, Mzfw = 62700, LocationIcao = "LFPG", StandId = 301, FuelKg = 0 },
        new() { Id = 6, AirlineId = 1, Name = "Boeing 737-800", Registration = "G-NWAD", FleetCode = "B738", FleetName = "737 NG", Oew = 41400, Mzfw = 62700, LocationIcao = "EGLL", StandId = 103, FuelKg = 2100 },
        new() { Id = 7, AirlineId = 1, Name = "Airbus A320", Registration = "G-NWAE", FleetCode = "A320", FleetName = "A320 family", Oew = 42600, Mzfw = 62500, LocationIcao = "EDDF", FuelKg = 0 },
        new() { Id = 4, AirlineId = 2, Name = "Airbus A320", Registration = "HB-ALA", FleetCode = "A320", FleetName = "A320 family", Oew = 42600, Mzfw = 62500, LocationIcao = "EHAM", StandId = 401, FuelKg = 1500 },
        new() { Id = 5, AirlineId = 2, Name = "Boeing 737-800", Registration = "HB-ALB", FleetCode = "B738", FleetName = "737 NG", Oew = 41400, Mzfw = 62700, LocationIcao = "LSZH", StandId = 501, FuelKg = 0 },
    ];

    public List<RouteRec> Routes { get; } =
    [
        new(1, 1, "NWA", "NWA101", "101", "EGLL", "EDDF", new(7, 30, 0), 95, "A320", "DVR UL9 KONAN UL607 SPI T180 UNOKO", "FL360", "30"),
        new(2, 1, "NWA", "NWA102", "102", "EDDF", "EGLL", new(11, 0, 0), 105, "A320", "ANEKI Y163 NATOR UN850 KONAN UL607 DVR", "FL350", "30"),
        new(3, 1, "NWA", "NWA201", "201", "EDDF", "LFPG", new(13, 15, 0), 80, "A320", null, "FL340", "25"),
        new(4, 1, "NWX", "NWX301", "301", "LFPG", "EGLL", new(16, 45, 0), 75, "B738", null, "FL300", "20"),
        new(5, 2, "ALC", "ALC410", "410", "EHAM", "LSZH", new(8, 0, 0), 90, "A320", null, "FL370", "35"),
        new(6, 2, "ALC", "ALC411", "411", "LSZH", "EHAM", new(12, 30, 0), 95, "A320", null, "FL360", "35"),
        new(7, 2, "ALC", "ALC520", "520", "LSZH", "EDDM", new(15, 0, 0), 55, "B738", null, "FL240", "20"),
    ];

    public List<NewsRec> News { get; } =
    [
        new(1, 1, "Summer schedule online", "Frankfurt and Paris rotations are back in the timetable.", "Operations", new DateTime(2026, 11, 20, 9, 0, 0, DateTimeKind.Utc)),
        new(2, 1, "New A320 livery", "G-NWAA wears the new livery from today.", "Fleet", new DateTime(2026, 12, 1, 12, 0, 0, DateTimeKind.Utc)),
        new(3, 2, "Winter operations in Zurich", "Expect de-icing delays on early departures.", "Operations", new DateTime(2026, 12, 5, 7, 0, 0, DateTimeKind.Utc)),
    ];

    public List<(int AirlineId, DashboardBannerDto Banner)> Banners { get; } =
    [
        (1, new DashboardBannerDto { Category = "event", Label = "Event", Title = "Frankfurt fly-in", Subtitle = "Saturday 18:00Z", Href = "https://example.org/events/1", Background = "#1f6feb" }),
        (1, new DashboardBannerDto { Category = "system_notice", Label = "System notice", Title = "Maintenance on Sunday 02:00Z", Subtitle = "The crew center is offline for 30 minutes." }),
        (2, new DashboardBannerDto { Category = "promo", Label = "Tour", Title = "Alpine tour", Subtitle = "Six legs through the Alps", Href = "https://example.org/tours/alpine" }),
        (2, new DashboardBannerDto { Category = "system_notice", Label = "System notice", Title = "New rank structure", Subtitle = "Ranks now follow hours flown." }),
    ];

    public List<(int AirlineId, AlertDto Alert)> Alerts { get; } =
    [
        (1, new AlertDto { Id = 1, StartShowing = "2026-12-01 00:00:00", Title = "EGLL NOTAM", Content = "Runway 09L closed for night works.", ContentMarkdown = "Runway **09L** closed for night works.", Type = "notam" }),
        (2, new AlertDto { Id = 2, StartShowing = "2026-12-01 00:00:00", Title = "Welcome", Content = "Welcome to Alpine Connect.", ContentMarkdown = "Welcome to **Alpine Connect**.", Type = "notice" }),
    ];

    public Dictionary<string, int> Tokens { get; } = [];
    public List<BookingRec> Bookings { get; } = [];
    public List<PirepRec> Pireps { get; } = [];
    public List<OfferRec> Offers { get; } = [];
    public List<(int AirlineId, ChatMessageDto Message)> ChatMessages { get; } = [];

    private int _nextId = 1000;

    public Store()
    {
        // Another pilot's flight in the air, for the live map.
        SeededFlight = new BookingRec
        {
            Id = NextId(), UserId = 3, AirlineId = 1, Callsign = "NWA201", FlightNumber = "201", From = "EDDF", To = "LFPG",
            AircraftId = 7, Altitude = 34000, DurationMinutes = 80, DepartureTime = DateTime.UtcNow
        };
        Bookings.Add(SeededFlight);
    }

    public BookingRec SeededFlight { get; }

    /// <summary>
    /// The seeded flight reports where it is now, flying its route over and over.
    /// </summary>
    public void AdvanceSeededFlight()
    {
        var from = Airport(SeededFlight.From);
        var to = Airport(SeededFlight.To);
        var progress = (DateTime.UtcNow - SeededFlight.CreatedAt).TotalMinutes / SeededFlight.DurationMinutes % 1;
        var latitude = from.Latitude + (to.Latitude - from.Latitude) * progress;
        var longitude = from.Longitude + (to.Longitude - from.Longitude) * progress;
        var heading = (int)GreatCircleCalculator.CalculateInitialBearing(latitude, longitude, to.Latitude, to.Longitude);
        SeededFlight.LastPosition = new PositionReportRequestDto
        {
            AirlineId = SeededFlight.AirlineId,
            BookingId = SeededFlight.Id,
            Timestamp = DateTime.UtcNow,
            Altitude = SeededFlight.Altitude!.Value,
            MagneticHeading = heading,
            TrueHeading = heading,
            Latitude = latitude,
            Longitude = longitude,
            GroundSpeed = 440,
            DistanceRemaining = (int)GreatCircleCalculator.GetDistance(latitude, longitude, to.Latitude, to.Longitude),
            Phase = 5,
            TimeRemaining = TimeSpan.FromMinutes(SeededFlight.DurationMinutes * (1 - progress)).ToString(@"hh\:mm")
        };
        SeededFlight.LastPositionAt = DateTime.UtcNow;
    }

    public int NextId() => ++_nextId;

    public AirportRec Airport(string icao) => Airports.First(a => a.Icao == icao);

    public AircraftRec AircraftOf(BookingRec booking) => Aircraft.First(a => a.Id == booking.AircraftId);

    public AirportRec? NearestAirport(double latitude, double longitude, double withinNm) =>
        Airports.Select(a => (Airport: a, Distance: GreatCircleCalculator.GetDistance(latitude, longitude, a.Latitude, a.Longitude)))
            .Where(a => a.Distance <= withinNm)
            .OrderBy(a => a.Distance)
            .Select(a => a.Airport)
            .FirstOrDefault();

    public BookingRec? ActiveBooking(int userId, int airlineId) =>
        Bookings.FirstOrDefault(b => b.UserId == userId && b.AirlineId == airlineId && b.Status == "active");

    /// <summary>Stands taken by a parked aircraft or an active booking.</summary>
    public bool IsStandOccupied(int standId, BookingRec? except = null) =>
        Aircraft.Any(a => a.StandId == standId && except?.AircraftId != a.Id) ||
        Bookings.Any(b => b != except && b.Status == "active" && b.StandId == standId);
}

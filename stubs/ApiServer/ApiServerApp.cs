// Stand-in for the airline's web API: every POST endpoint that ApiClientV1 calls, answering from
// the in-memory Store with the program's own DTOs.
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.ApiServer;

public static class ApiServerApp
{
    private const string Base = "/api/v1/";

    /// <summary>
    /// --port (default 5090), --application-key and --reverb-app-key (default the program's keys).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls($"http://127.0.0.1:{builder.Configuration["port"] ?? "5090"}");
        builder.Services.AddSingleton(new Store
        {
            ApplicationKey = builder.Configuration["application-key"] ?? Store.DefaultApplicationKey
        });

        var app = builder.Build();
        var store = app.Services.GetRequiredService<Store>();
        app.Lifetime.ApplicationStarted.Register(() => store.BaseUrl = app.Urls.First());

        // The airline's sound pack: the program's bundled announcements, served as the airline's.
        app.MapGet("/soundpacks/{name}.wav", (string name) =>
            Path.Combine(AppContext.BaseDirectory, "Sounds", "Announcements", Path.GetFileName(name) + ".wav") is var path && File.Exists(path)
                ? Results.File(path, "audio/wav")
                : Results.NotFound());

        app.MapPost(Base + "auth", (AuthRequestDto r) =>
        {
            lock (store)
            {
                if (r.ApplicationKey != store.ApplicationKey) return Fail(401, "INVALID_APPLICATION");
                var user = store.Users.FirstOrDefault(u =>
                    string.Equals(u.Email, r.Email, StringComparison.OrdinalIgnoreCase) && u.Password == r.Password);
                if (user == null) return Fail(401, "INVALID_CREDENTIALS");

                var token = Guid.NewGuid().ToString("N");
                store.Tokens[token] = user.Id;
                return Results.Json(new AuthResponseDto { Status = 200, Message = "OK", Token = token, ServerTime = DateTime.UtcNow });
            }
        });

        Post<UserRequestDto>(app, store, "user", (r, user) =>
            Results.Json(new UserResponseDto { Status = 200, Message = "OK", User = ToUserDto(store, user) }));

        PostForAirline<PilotRequestDto>(app, store, "pilot", r => r.AirlineId, (r, user, membership) =>
        {
            var pireps = store.Pireps.Where(p => p.Booking.UserId == user.Id && p.Booking.AirlineId == r.AirlineId).ToList();
            var time = TimeSpan.FromTicks(pireps.Sum(p => p.FlightTime.Ticks));
            return Results.Json(new PilotResponseDto
            {
                Status = 200,
                Message = "OK",
                PilotId = membership.PilotId,
                Username = user.Name,
                MemberSince = membership.RegisteredAt,
                Rank = new RankDto { Name = time.TotalHours >= 50 ? "Captain" : time.TotalHours >= 10 ? "First Officer" : "Cadet" },
                Stats = new StatsDto
                {
                    Hours = $"{(int)time.TotalHours}:{time.Minutes:D2}",
                    Pireps = pireps.Count,
                    LandingRate = (int)Math.Round(pireps.Where(p => p.LandingRate != null).Select(p => (double)p.LandingRate!).DefaultIfEmpty(0).Average()),
                    TotalPoints = pireps.Sum(p => p.Points),
                    TimeFlown = new TimeDto { Hours = (int)time.TotalHours, Minutes = time.Minutes, Seconds = time.Seconds }
                },
                Alerts = store.Alerts.Where(a => a.AirlineId == r.AirlineId).Select(a => a.Alert).ToList()
            });
        });

        PostForAirline<NewsRequestDto>(app, store, "news", r => r.AirlineId, (r, _, _) => Results.Json(new NewsResponseDto
        {
            Status = 200,
            Message = "OK",
            News = store.News.Where(n => n.AirlineId == r.AirlineId).OrderByDescending(n => n.PublishedAt)
                .Select(n => new NewsItemDto { Id = n.Id, Title = n.Title, Content = n.Content, Author = n.Author, PublishedAt = n.PublishedAt })
                .ToList()
        }));

        PostForAirline<DashboardBannersRequestDto>(app, store, "dashboard/banners", r => r.AirlineId, (r, _, _) =>
            Results.Json(new DashboardBannersResponseDto
            {
                Status = 200,
                Message = "OK",
                Banners = store.Banners.Where(b => b.AirlineId == r.AirlineId).Select(b => b.Banner).ToList()
            }));

        PostForAirline<SwitchAirlineRequestDto>(app, store, "user/switch-airline", r => r.AirlineId, (r, user, _) =>
        {
            user.ActiveAirlineId = r.AirlineId;
            return Results.Json(new SwitchAirlineResponseDto { Status = 200, Message = "OK", ActiveAirlineId = r.AirlineId });
        });

        PostForAirline<BookingRequestDto>(app, store, "booking", r => r.AirlineId, (r, user, _) =>
        {
            var booking = store.ActiveBooking(user.Id, r.AirlineId);
            var offer = booking == null
                ? store.Offers.FirstOrDefault(o => o.Diverted.UserId == user.Id && o.Diverted.AirlineId == r.AirlineId &&
                                                   o.Continuation == null && o.ExpiresAt > DateTimeOffset.UtcNow)
                : null;
            return Results.Json(new BookingResponseDto
            {
                Status = 200,
                Message = "OK",
                Booking = booking == null ? null : ToBookingDto(store, booking),
                ContinuationOffer = offer == null ? null : FlightEndpoints.ToOfferDto(store, offer)
            });
        });

        BookingEndpoints.Map(app, store);
        FlightEndpoints.Map(app, store);
        ChatEndpoints.Map(app, store, builder.Configuration["reverb-app-key"] ?? ChatEndpoints.DefaultReverbAppKey);
        return app;
    }

    /// <summary>
    /// An endpoint that needs the application key and a valid token.
    /// </summary>
    internal static void Post<TRequest>(WebApplication app, Store store, string path, Func<TRequest, UserRec, IResult> handler)
        where TRequest : RequestWithApiKeyDto
    {
        app.MapPost(Base + path, (TRequest r) =>
        {
            lock (store)
            {
                if (r.ApplicationKey != store.ApplicationKey) return Fail(401, "INVALID_APPLICATION");
                if (r.ApiKey == null || !store.Tokens.TryGetValue(r.ApiKey, out var userId)) return Fail(401, "INVALID_TOKEN");
                return handler(r, store.Users.First(u => u.Id == userId));
            }
        });
    }

    /// <summary>
    /// An endpoint for one of the pilot's airlines.
    /// </summary>
    internal static void PostForAirline<TRequest>(WebApplication app, Store store, string path, Func<TRequest, int> airlineOf,
        Func<TRequest, UserRec, MembershipRec, IResult> handler)
        where TRequest : RequestWithApiKeyDto
    {
        Post<TRequest>(app, store, path, (r, user) =>
            user.Memberships.FirstOrDefault(m => m.AirlineId == airlineOf(r)) is { } membership
                ? handler(r, user, membership)
                : Fail(403, "NO_AIRLINE_MEMBERSHIP"));
    }

    internal static IResult Fail(int status, string message, string? error = null) =>
        Results.Json(new FailureResponseDto { Status = status, Message = message, Error = error }, statusCode: status);

    private static UserDto ToUserDto(Store store, UserRec user)
    {
        var airlines = user.Memberships.Select(m =>
        {
            var airline = store.Airlines.First(a => a.Id == m.AirlineId);
            var booking = store.ActiveBooking(user.Id, airline.Id);
            return new AirlineDto
            {
                Id = airline.Id,
                Name = airline.Name,
                Username = airline.Username,
                Prefix = airline.Prefix,
                AccentColor = airline.AccentColor,
                NavigraphLinked = airline.NavigraphLinked,
                LogoUrlLight = "",
                LogoUrlDark = "",
                Booking = booking == null ? null : ToAirlineBookingDto(store, booking)
            };
        }).ToList();

        return new UserDto
        {
            Id = user.Id,
            Name = user.Name,
            FirstName = user.FirstName,
            LastName = user.LastName,
            Email = user.Email,
            ActiveAirlineId = user.ActiveAirlineId,
            Airlines = airlines,
            Pilots = user.Memberships.Select(m => new PilotDto
            {
                Id = m.PilotRecordId,
                PilotId = m.PilotId,
                Airline = airlines.First(a => a.Id == m.AirlineId),
                RegisteredAt = m.RegisteredAt,
                VaStaff = false
            }).ToList()
        };
    }

    private static AirlineBookingDto ToAirlineBookingDto(Store store, BookingRec booking)
    {
        var from = store.Airport(booking.From);
        var to = store.Airport(booking.To);
        return new AirlineBookingDto
        {
            Id = booking.Id,
            Callsign = booking.Callsign,
            FlightNumber = booking.FlightNumber,
            AircraftType = store.AircraftOf(booking).FleetCode,
            DepartureAirportIcao = from.Icao,
            DepartureAirportIata = from.Iata,
            DepartureAirportName = from.Name,
            ArrivalAirportIcao = to.Icao,
            ArrivalAirportIata = to.Iata,
            ArrivalAirportName = to.Name
        };
    }

    internal static BookingAircraftDto ToAircraftDto(Store store, AircraftRec aircraft)
    {
        var airport = store.Airport(aircraft.LocationIcao);
        return new BookingAircraftDto
        {
            Id = aircraft.Id,
            Name = aircraft.Name,
            Registration = aircraft.Registration,
            FleetCode = aircraft.FleetCode,
            FleetName = aircraft.FleetName,
            Oew = aircraft.Oew,
            Mzfw = aircraft.Mzfw,
            PaxWgt = BookingEndpoints.PassengerKg,
            BagWgt = BookingEndpoints.BagKg,
            State = new AircraftStateDto
            {
                Status = "parked",
                AirportId = airport.Id,
                AirportIcao = airport.Icao,
                AirportIata = airport.Iata,
                StandId = aircraft.StandId,
                StandName = airport.Stands.FirstOrDefault(s => s.Id == aircraft.StandId)?.Name,
                FuelKg = aircraft.FuelKg,
                TotalFlightMinutes = aircraft.TotalMinutes,
                TotalCycles = aircraft.Cycles,
                LastFlight = aircraft.LastDeparture == null ? null : new AircraftStateLastFlightDto { DepartureIcao = aircraft.LastDeparture, ArrivalIcao = aircraft.LastArrival },
                LastStateAt = aircraft.LastStateAt
            }
        };
    }

    internal static BookingDto ToBookingDto(Store store, BookingRec booking)
    {
        var from = store.Airport(booking.From);
        var departure = booking.DepartureTime;
        var arrival = departure?.AddMinutes(booking.DurationMinutes);
        return new BookingDto
        {
            Id = booking.Id,
            Callsign = booking.Callsign,
            FlightNumber = booking.FlightNumber,
            Route = booking.Route,
            Altitude = booking.Altitude,
            CostIndex = booking.CostIndex,
            Network = booking.Network,
            DepartureTime = departure,
            ArrivalTime = arrival,
            EstimatedDepartureTime = booking.DispatchId == null ? null : departure,
            EstimatedArrivalTime = booking.DispatchId == null ? null : arrival,
            Type = "scheduled",
            Passengers = booking.Passengers,
            Freight = booking.Cargo,
            LuggageWeight = booking.Luggage,
            Remarks = booking.Remarks,
            DepartureGate = from.Stands.FirstOrDefault(s => s.Id == booking.StandId)?.Name,
            DispatchId = booking.DispatchId,
            SbOptions = booking.SimbriefOptions,
            SimbriefOfp = BookingEndpoints.SimbriefOfp(store, booking),
            ValidTo = booking.CreatedAt.AddDays(1),
            CreatedAt = booking.CreatedAt,
            UpdatedAt = booking.UpdatedAt,
            DepartureAirport = ToBookingAirport(from),
            ArrivalAirport = ToBookingAirport(store.Airport(booking.To)),
            Aircraft = ToAircraftDto(store, store.AircraftOf(booking)),
            SoundPack = store.Airlines.First(a => a.Id == booking.AirlineId).HasSoundPack ? SoundPack(store) : null
        };
    }

    private static BookingSoundPackDto SoundPack(Store store)
    {
        BookingSoundDto Sound(string name) => new() { File = $"{store.BaseUrl}/soundpacks/{name}.wav", Type = "fa" };
        return new BookingSoundPackDto
        {
            Boarding = Sound("boarding"), Pushback = Sound("pushback"), Taxi = Sound("taxi"), Climb = Sound("climb"),
            Cruise = Sound("cruise"), Descent = Sound("descent"), Approach = Sound("approach"), Landing = Sound("landing"),
            Deboarding = Sound("unloading")
        };
    }

    private static BookingAirportDto ToBookingAirport(AirportRec airport) => new()
    {
        Id = airport.Id,
        Identifier = airport.Icao,
        Name = airport.Name,
        Latitude = airport.Latitude,
        Longitude = airport.Longitude
    };

    internal static double Distance(AirportRec from, AirportRec to) =>
        GreatCircleCalculator.GetDistance(from.Latitude, from.Longitude, to.Latitude, to.Longitude);
}

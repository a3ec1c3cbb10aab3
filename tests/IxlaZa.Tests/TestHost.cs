using System.Runtime.CompilerServices;
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.Time.Testing;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Services;

// The tests share one settings folder, as the program's instances on one machine do.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxlaZa.Tests;

/// <summary>
/// The program's own registration, as the hosts build it, with a window of the test's own. The
/// settings, credentials and checkpoints go to a folder of this test run.
/// </summary>
public static class TestHost
{
    [ModuleInitializer]
    internal static void UseOwnConfigFolder()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME",
            Directory.CreateTempSubdirectory("ixlaza-tests-").FullName);
    }

    public static IServiceCollection AddTestServices(this IServiceCollection services)
    {
        return services.AddIxlaZa().AddSingleton<IWindowService, TestWindow>();
    }

    /// <summary>
    /// With an API URL the program talks to that server (a Debug build honours the override).
    /// </summary>
    public static ServiceProvider CreateServices(string? apiUrl = null)
    {
        var services = new ServiceCollection().AddTestServices().BuildServiceProvider();
        PointAt(services, apiUrl);
        return services;
    }

    public static BunitContext CreateContext(string? apiUrl = null)
    {
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.Services.AddTestServices();
        PointAt(context.Services, apiUrl);
        return context;
    }

    private static void PointAt(IServiceProvider services, string? apiUrl)
    {
        var settings = services.GetRequiredService<ISettingsService>();
        settings.ApiUrlOverride = apiUrl;
        settings.ReverbHostOverride = apiUrl == null ? null : new Uri(new Uri(apiUrl), "/").ToString().Replace("http", "ws");
    }

    /// <summary>
    /// Starts the web API stand-in on a free port of 127.0.0.1, or on the given one.
    /// </summary>
    public static async Task<(WebApplication App, string ApiUrl)> StartApiServer(int port = 0,
        string applicationKey = ApiServer.Store.DefaultApplicationKey)
    {
        var app = ApiServer.ApiServerApp.Build(["--port", port.ToString(), "--application-key", applicationKey]);
        await app.StartAsync();
        return (app, app.Urls.First() + "/api/v1/");
    }

    public sealed class TestWindow : IWindowService
    {
        public bool TopMost { get; private set; }
        public bool IsMaximized => false;
        public void Minimize() { }
        public void ToggleMaximize() { }
        public void Close() { }
        public void SetTopMost(bool topMost) => TopMost = topMost;
        public Task<string?> BrowseFolderAsync(string? initialPath = null) => Task.FromResult<string?>(null);
    }

    /// <summary>Feeds samples to the program's flight processing, half a second apart on a clock of the test's own.</summary>
    /// <summary>Signs the seeded pilot in for Northwind Airways and books NWA101 EGLL-EDDF with a dispatch, as the timetable does; G-NWAA is parked at EGLL A10.</summary>
    public static async Task<IApplicationService> BookNwa101(IServiceProvider services)
    {
        var application = services.GetRequiredService<IApplicationService>();
        await application.Login("pilot@example.org", "pilot123");
        await application.SwitchAirlineAsync(1);

        var timetable = services.GetRequiredService<ITimetableService>();
        var flight = (await timetable.GetFlightsAsync(1))!.Flights.Single(f => f.Callsign == "NWA101");
        var booking = await timetable.BookFlightAsync(1, flight.Id, flight.EligibleAircraft[0].Id);
        application.SelectPilot((await timetable.GetPilotAsync(1))!);
        await application.DispatchAndAcceptAsync(new DispatchRequestDto { AirlineId = 1, BookingId = booking!.Booking!.Id, Network = "VATSIM" });
        await application.RefreshBooking();
        return application;
    }

    public sealed class Flight
    {
        private readonly IFlightDataProcessingService _processing;
        private readonly Booking _booking;
        private readonly FakeTimeProvider _clock = new();
        private readonly FlightData _data = new()
        {
            Connection = "UDP", FlightSimulator = FlightSimulator.XPlane12, Latitude = 51.4713, Longitude = -0.4493,
            IsOnGround = true, IsGearDown = true, SimRate = 1, EngineCount = 2, EngineRunning = [false, false], FuelWeight = 3200
        };

        public Flight(IFlightDataProcessingService processing, Booking booking)
        {
            _processing = processing;
            _booking = booking;
            State = new FlightState(_clock);
        }

        public FlightState State { get; }
        public List<FlightPhase> Phases { get; } = [];

        public void Fly(Action<FlightData> change, int samples = 3)
        {
            change(_data);
            for (var i = 0; i < samples; i++)
            {
                Sample();
            }
        }

        /// <summary>
        /// The whole flight from the departure stand: doors, beacon, pushback, engines, taxi, takeoff,
        /// a minute level at FL360, a pause, fuel added, descent, approach, landing at the given
        /// point and taxi to the given stand, engines off.
        /// </summary>
        public async Task FlyTo((double Latitude, double Longitude) landing, (double Latitude, double Longitude) stand)
        {
            Fly(d => d.IsAnyDoorOpen = true);
            Fly(d => { d.IsAnyDoorOpen = false; d.LightsBeacon = true; d.GroundSpeed = 3; });
            Fly(d => { d.EngineRunning = [true, true]; d.LightsTaxi = true; d.GroundSpeed = 12; });
            Fly(d => { d.Flaps = 1; d.GroundSpeed = 80; d.IndicatedAirspeed = 80; d.ThrottleLeverPositionPercent = 95; });
            Fly(d => { d.IsOnGround = false; d.AltitudeAboveGround = 1000; d.AltitudeIndicated = 1100; d.VerticalSpeed = 2500; });
            Fly(d => { d.IsGearDown = false; d.Flaps = 0; d.AltitudeAboveGround = 35800; d.AltitudeIndicated = 36000; d.VerticalSpeed = 0; }, samples: 130);
            Fly(d => d.IsPaused = true);
            Fly(d => { d.IsPaused = false; d.FuelWeight = 6000; });
            Fly(d => { d.AltitudeIndicated = 35000; d.AltitudeAboveGround = 34800; d.VerticalSpeed = -1800; });
            Fly(d => { d.Flaps = 1; d.AltitudeIndicated = 8100; d.AltitudeAboveGround = 8000; });
            Fly(d => { d.IsGearDown = true; d.AltitudeIndicated = 2100; d.AltitudeAboveGround = 1800; d.VerticalSpeed = -700; (d.Latitude, d.Longitude) = landing; });
            Fly(d => { d.VerticalSpeed = -180; d.VerticalSpeedTouchdown = -180; d.AltitudeAboveGround = 20; });
            Fly(d => { d.IsOnGround = true; d.AltitudeAboveGround = 0; d.VerticalSpeed = 0; d.Longitude += 0.05; });
            Fly(d => { d.GroundSpeed = 15; d.Longitude += 0.01; });
            Fly(d => { d.GroundSpeed = 0; (d.Latitude, d.Longitude) = stand; });
            Fly(d => d.EngineRunning = [false, false]);
            await FlyUntil(FlightPhase.Deboarding);
        }

        /// <summary>Some phases wait for the location lookup at the web API.</summary>
        private async Task FlyUntil(FlightPhase phase)
        {
            for (var i = 0; i < 100 && State.FlightPhase != phase; i++)
            {
                Sample();
                await Task.Delay(50);
            }
        }

        private void Sample()
        {
            _clock.Advance(TimeSpan.FromMilliseconds(500));
            _processing.ProcessNewData(State, _booking, JsonSerializer.Deserialize<FlightData>(JsonSerializer.Serialize(_data))!);
            if (Phases.LastOrDefault() != State.FlightPhase) Phases.Add(State.FlightPhase);
        }
    }

    public static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++)
        {
            await Task.Delay(100);
        }
        Assert.True(condition());
    }
}

/// <summary>
/// A test with the web API stand-in and one instance of the program pointed at it. No flight is
/// left to recover, before or after.
/// </summary>
public abstract class ProgramWithServer : IAsyncLifetime
{
    protected Microsoft.AspNetCore.Builder.WebApplication Server { get; private set; } = null!;
    protected ServiceProvider Services { get; private set; } = null!;

    public virtual async Task InitializeAsync()
    {
        (Server, var apiUrl) = await TestHost.StartApiServer();
        Services = TestHost.CreateServices(apiUrl);
        Services.GetRequiredService<IFlightRecoveryService>().Clear();
    }

    public async Task DisposeAsync()
    {
        // Ends the flight, so the simulator loops that go on in the background save no checkpoint.
        Services.GetRequiredService<IApplicationService>().CancelFlight();
        await Services.DisposeAsync();
        await Server.DisposeAsync();
    }
}

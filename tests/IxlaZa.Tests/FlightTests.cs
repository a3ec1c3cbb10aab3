using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Time.Testing;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.FlightEvents;
using IxlaZa.Core.Services;
using IxlaZa.Core.Simulator.Interfaces;
using IxlaZa.XPlane;

namespace IxlaZa.Tests;

public class FlightTests : IAsyncLifetime
{
    private Microsoft.AspNetCore.Builder.WebApplication _server = null!;
    private ServiceProvider _services = null!;

    public async Task InitializeAsync()
    {
        (_server, var apiUrl) = await TestHost.StartApiServer();
        _services = TestHost.CreateServices(apiUrl);
        _services.GetRequiredService<IFlightRecoveryService>().Clear();
    }

    public async Task DisposeAsync()
    {
        // Ends the flight, so the simulator loops that go on in the background save no checkpoint.
        _services.GetRequiredService<IApplicationService>().CancelFlight();
        await _services.DisposeAsync();
        await _server.DisposeAsync();
    }

    /// <summary>Signs the seeded pilot in and books NWA101 EGLL-EDDF in G-NWAA, parked at EGLL A10.</summary>
    private async Task<IApplicationService> BookEgllEddf()
    {
        var application = _services.GetRequiredService<IApplicationService>();
        await application.Login("pilot@example.org", "pilot123");
        await application.SwitchAirlineAsync(1);
        var booking = await _services.GetRequiredService<ITimetableService>().BookFlightAsync(1, 1, 1);
        await application.DispatchAndAcceptAsync(new DispatchRequestDto { AirlineId = 1, BookingId = booking!.Booking!.Id });
        await application.RefreshBooking();
        return application;
    }

    [Fact]
    public async Task BookedFlightStartsFromTheSimulatorWithTheBookedFuelAndReportsItsPosition()
    {
        using var xplane = new XPlaneStandIn(0);
        xplane.Set("sim/flightmodel/weight/m_fuel_total", "9000");
        _services.GetRequiredService<ISettingsService>().XPlanePort = xplane.Port;
        var application = await BookEgllEddf();
        var simulator = _services.GetRequiredService<ISimulatorDataService>();

        _services.StartIxlaZa();
        await Until(() => application.ApplicationState == ApplicationState.FlightStarted && simulator.FlightState.FlightPhase == FlightPhase.Boarding);
        Assert.Equal(3200, xplane.Value("sim/flightmodel/weight/m_fuel_total"));

        xplane.Set("sim/cockpit2/switches/door_open", "0");
        xplane.Set("sim/flightmodel/position/groundspeed", "1.5");
        await Until(() => simulator.FlightState.FlightPhase == FlightPhase.Pushback);
        var store = _server.Services.GetRequiredService<ApiServer.Store>();
        await Until(() => store.Bookings.Single(b => b.Id == application.Flight!.Id).LastPosition?.Phase == 1);
        await Until(() => simulator.FlightState.Events.Any(e => e is DepartureParkingFlightEvent { Stand: "A10" }));
    }

    [Fact]
    public async Task LostConnectionThatComesBackElsewhereWaitsForTheResume()
    {
        var port = new XPlaneStandIn(0);
        var xplanePort = port.Port;
        _services.GetRequiredService<ISettingsService>().XPlanePort = xplanePort;
        var application = await BookEgllEddf();
        var simulator = _services.GetRequiredService<ISimulatorDataService>();
        _services.StartIxlaZa();
        await Until(() => application.ApplicationState == ApplicationState.FlightStarted);

        port.Dispose();
        await Until(() => simulator.FlightState.IsConnectionLost);
        using var moved = new XPlaneStandIn(xplanePort);
        moved.Set("sim/flightmodel/position/latitude", "51.9");
        await Until(() => simulator.FlightState.IsManualResumeRequired);

        simulator.ResumeFlight();

        Assert.False(simulator.FlightState.IsManualResumeRequired);
        Assert.Contains(simulator.FlightState.Events, e => e is ResumeFlightEvent { IsResumed: true });
    }

    [Fact]
    public async Task XPlaneServiceReadsTheAircraftAndTelemetryAndWritesFuel()
    {
        using var xplane = new XPlaneStandIn(0);
        var service = _services.GetRequiredService<IXPlaneService>();

        await service.Open("127.0.0.1", xplane.Port);
        xplane.Set("sim/flightmodel/position/groundspeed", "10");
        xplane.Set("sim/flightmodel/engine/ENGN_running[1]", "1");
        await Task.Delay(300);
        service.ProcessData();
        var data = service.GetData();
        service.SetFuelKg(4100);
        await Until(() => xplane.Value("sim/flightmodel/weight/m_fuel_total") == 4100);
        service.Close();

        Assert.Equal(FlightSimulator.XPlane12, service.FlightSimulator);
        Assert.Equal("ToLiss A320", data.Aircraft!.AddonName);
        Assert.Equal("A320", data.Aircraft.TypeDesignator);
        Assert.Equal("Northwind", data.Aircraft.Livery);
        Assert.Equal(51.4713, data.Latitude, 4);
        Assert.Equal(19.44, data.GroundSpeed, 2);
        Assert.Equal(271, data.HeadingMagnetic, 1);
        Assert.Equal([false, true], data.EngineRunning);
        Assert.True(data.IsOnGround);
    }

    [Fact]
    public async Task FlightGoesThroughEveryPhaseFromStandToStand()
    {
        var booking = (await BookEgllEddf()).Flight!;
        var flight = new Flight(_services.GetRequiredService<IFlightDataProcessingService>(), booking);

        flight.Fly(d => d.IsAnyDoorOpen = true);
        flight.Fly(d => { d.IsAnyDoorOpen = false; d.LightsBeacon = true; d.GroundSpeed = 3; });
        flight.Fly(d => { d.EngineRunning = [true, true]; d.LightsTaxi = true; d.GroundSpeed = 12; });
        flight.Fly(d => { d.Flaps = 1; d.GroundSpeed = 80; d.IndicatedAirspeed = 80; d.ThrottleLeverPositionPercent = 95; });
        flight.Fly(d => { d.IsOnGround = false; d.AltitudeAboveGround = 1000; d.AltitudeIndicated = 1100; d.VerticalSpeed = 2500; });
        flight.Fly(d => { d.IsGearDown = false; d.Flaps = 0; d.AltitudeAboveGround = 35800; d.AltitudeIndicated = 36000; d.VerticalSpeed = 0; }, samples: 130);
        flight.Fly(d => d.IsPaused = true);
        flight.Fly(d => { d.IsPaused = false; d.FuelWeight = 6000; });
        flight.Fly(d => { d.AltitudeIndicated = 35000; d.AltitudeAboveGround = 34800; d.VerticalSpeed = -1800; });
        flight.Fly(d => { d.Flaps = 1; d.AltitudeIndicated = 8100; d.AltitudeAboveGround = 8000; });
        flight.Fly(d => { d.IsGearDown = true; d.AltitudeIndicated = 2100; d.AltitudeAboveGround = 1800; d.VerticalSpeed = -700; d.Latitude = 50.036; d.Longitude = 8.45; });
        flight.Fly(d => { d.VerticalSpeed = -180; d.VerticalSpeedTouchdown = -180; d.AltitudeAboveGround = 20; });
        flight.Fly(d => { d.IsOnGround = true; d.AltitudeAboveGround = 0; d.VerticalSpeed = 0; d.Longitude = 8.53; });
        flight.Fly(d => { d.GroundSpeed = 15; d.Latitude = 50.04; d.Longitude = 8.56; });
        flight.Fly(d => { d.GroundSpeed = 0; d.Latitude = 50.0495; d.Longitude = 8.5710; });
        flight.Fly(d => d.EngineRunning = [false, false]);
        await flight.FlyUntil(FlightPhase.Deboarding);

        Assert.Equal([FlightPhase.Boarding, FlightPhase.Pushback, FlightPhase.TaxiOut, FlightPhase.Takeoff, FlightPhase.Climb,
            FlightPhase.Cruise, FlightPhase.Descent, FlightPhase.Approach, FlightPhase.FinalApproach, FlightPhase.Landing,
            FlightPhase.TaxiIn, FlightPhase.ArrivedAtGate, FlightPhase.Deboarding], flight.Phases);
        var events = flight.State.Events.ToList();
        Assert.Contains(events, e => e is EngineFlightEvent { EngineNumber: 2, IsEngineOn: true });
        Assert.Contains(events, e => e is LightsFlightEvent { LightsBeacon: true });
        Assert.Contains(events, e => e is GearFlightEvent { IsGearDown: false });
        Assert.Contains(events, e => e is FlapsFlightEvent);
        Assert.Contains(events, e => e is PauseFlightEvent);
        Assert.Contains(events, e => e is FuelIncreaseFlightEvent { FuelWeightFrom: 3200, FuelWeightTo: 6000 });
        Assert.Contains(events, e => e is OnBlockFlightEvent { Stand: "A20" });
        Assert.Equal(-180, flight.State.LandingRate);
    }

    /// <summary>Feeds samples to the program's flight processing, half a second apart on a clock of the test's own.</summary>
    private sealed class Flight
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

        /// <summary>Some phases wait for the location lookup at the web API.</summary>
        public async Task FlyUntil(FlightPhase phase)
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

    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 300 && !condition(); i++)
        {
            await Task.Delay(100);
        }
        Assert.True(condition());
    }
}

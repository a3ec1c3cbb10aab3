/*
 * Runs flights against the program and API server that ProgramWithServer supplies as Services and
 * Server, with an XPlaneStandIn answering as X-Plane. Each XPlaneStandIn binds port 0, so the
 * system picks a free port, which is read back from Port and written to the settings before the
 * program starts.
 */
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.FlightEvents;
using IxlaZa.Core.Services;
using IxlaZa.Core.Simulator.Interfaces;
using IxlaZa.XPlane;

namespace IxlaZa.Tests;

public class FlightTests : ProgramWithServer
{
    [Fact]
    public async Task BookedFlightStartsFromTheSimulatorWithTheBookedFuelAndReportsItsPosition()
    {
        using var xplane = new XPlaneStandIn(0);
        // The simulator starts with 9000 of fuel and later reads 3200, so the program wrote the
        // booked fuel to it.
        xplane.Set("sim/flightmodel/weight/m_fuel_total", "9000");
        Services.GetRequiredService<ISettingsService>().XPlanePort = xplane.Port;
        var application = await TestHost.BookNwa101(Services);
        var simulator = Services.GetRequiredService<ISimulatorDataService>();

        Services.StartIxlaZa();
        await TestHost.Until(() => application.ApplicationState == ApplicationState.FlightStarted && simulator.FlightState.FlightPhase == FlightPhase.Boarding);
        Assert.Equal(3200, xplane.Value("sim/flightmodel/weight/m_fuel_total"));
        Assert.InRange(simulator.FlightState.DistanceToDestination!.Value, 352, 355);

        xplane.Set("sim/cockpit2/switches/door_open", "0");
        // Groundspeed is not among the parked values, so Set adds it. A value of 1.5 with the door
        // shut moves the phase from Boarding to Pushback.
        xplane.Set("sim/flightmodel/position/groundspeed", "1.5");
        await TestHost.Until(() => simulator.FlightState.FlightPhase == FlightPhase.Pushback);
        var store = Server.Services.GetRequiredService<ApiServer.Store>();
        // The program's position report must reach the API server, whose store records phase 1 for
        // this booking.
        await TestHost.Until(() => store.Bookings.Single(b => b.Id == application.Flight!.Id).LastPosition?.Phase == 1);
        await TestHost.Until(() => simulator.FlightState.Events.Any(e => e is DepartureParkingFlightEvent { Stand: "A10" }));
    }

    [Fact]
    public async Task LostConnectionThatComesBackElsewhereWaitsForTheResume()
    {
        // This instance is not in a using because it is disposed midway to cut the connection. Its
        // port is kept so that a new instance can take the port the settings point to.
        var port = new XPlaneStandIn(0);
        var xplanePort = port.Port;
        Services.GetRequiredService<ISettingsService>().XPlanePort = xplanePort;
        var application = await TestHost.BookNwa101(Services);
        var simulator = Services.GetRequiredService<ISimulatorDataService>();
        Services.StartIxlaZa();
        await TestHost.Until(() => application.ApplicationState == ApplicationState.FlightStarted);

        port.Dispose();
        await TestHost.Until(() => simulator.FlightState.IsConnectionLost);
        using var moved = new XPlaneStandIn(xplanePort);
        // The new instance starts from the parked values except for the latitude, so the program
        // finds the aircraft elsewhere and waits for a manual resume.
        moved.Set("sim/flightmodel/position/latitude", "51.9");
        await TestHost.Until(() => simulator.FlightState.IsManualResumeRequired);

        simulator.ResumeFlight();

        Assert.False(simulator.FlightState.IsManualResumeRequired);
        Assert.Contains(simulator.FlightState.Events, e => e is ResumeFlightEvent { IsResumed: true });
    }

    [Fact]
    public async Task XPlaneServiceReadsTheAircraftAndTelemetryAndWritesFuel()
    {
        using var xplane = new XPlaneStandIn(0);
        var service = Services.GetRequiredService<IXPlaneService>();

        await service.Open("127.0.0.1", xplane.Port);
        xplane.Set("sim/flightmodel/position/groundspeed", "10");
        // The exact name with index 1 answers 1. Index 0 is not set on its own, so Value falls
        // back to the whole array's 0, giving [false, true].
        xplane.Set("sim/flightmodel/engine/ENGN_running[1]", "1");
        // Engines are sent twice a second.
        await Task.Delay(1200);
        service.ProcessData();
        var data = service.GetData();
        service.SetFuelKg(4100);
        await TestHost.Until(() => xplane.Value("sim/flightmodel/weight/m_fuel_total") == 4100);
        service.Close();

        Assert.Equal(FlightSimulator.XPlane12, service.FlightSimulator);
        Assert.Equal("ToLiss A320", data.Aircraft!.AddonName);
        Assert.Equal("A320", data.Aircraft.TypeDesignator);
        Assert.Equal("Northwind", data.Aircraft.Livery);
        Assert.Equal(51.4713, data.Latitude, 4);
        // 10 m/s of groundspeed is about 19.44 knots, and heading 271 is psi 270 less the magnetic
        // variation of -1.
        Assert.Equal(19.44, data.GroundSpeed, 2);
        Assert.Equal(271, data.HeadingMagnetic, 1);
        Assert.Equal([false, true], data.EngineRunning);
        Assert.True(data.IsOnGround);

        // An add-on aircraft still loaded when the program connects again reads its own flap
        // handle through the new connection.
        xplane.Set("sim/aircraft/view/acf_relative_path", "X-Aviation/CL650/CL650.acf");
        await service.Open("127.0.0.1", xplane.Port);
        await Task.Delay(1500);
        service.ProcessData();
        service.Close();
        await service.Open("127.0.0.1", xplane.Port);
        // The flap dataref is set only after the reconnect, so a value of 3 can arrive only
        // through subscriptions made on the new connection.
        xplane.Set("CL650/pedestal/flaps_value", "3");
        await TestHost.Until(() =>
        {
            service.ProcessData();
            return service.GetData().Flaps == 3;
        });
        service.Close();
    }

    [Fact]
    public async Task FlightGoesThroughEveryPhaseFromStandToStand()
    {
        var booking = (await TestHost.BookNwa101(Services)).Flight!;
        // No XPlaneStandIn is used here: TestHost.Flight feeds samples for the booking straight
        // into the processing service, up to the given landing point and stand.
        var flight = new TestHost.Flight(Services.GetRequiredService<IFlightDataProcessingService>(), booking);

        await flight.FlyTo(landing: (50.0365, 8.53), stand: (50.0495, 8.5710));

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
}

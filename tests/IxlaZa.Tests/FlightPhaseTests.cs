using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.FlightEvents;
using IxlaZa.Core.Services;

namespace IxlaZa.Tests;

public class FlightPhaseTests
{
    private static IFlightDataProcessingService CreateService() =>
        TestHost.CreateServices().GetRequiredService<IFlightDataProcessingService>();

    private static Booking CreateBooking() => new()
    {
        Id = 1,
        Callsign = "IXZ101",
        FlightNumber = "101",
        Departure = new Airport { Ident = "EGLL", Name = "London Heathrow", Latitude = 51.4700, Longitude = -0.4543 },
        Arrival = new Airport { Ident = "EDDF", Name = "Frankfurt", Latitude = 50.0379, Longitude = 8.5622 },
        AircraftName = "Airbus A320",
        AircraftRegistration = "D-AIXZ",
    };

    private static FlightData Parked(double groundSpeed = 0) => new()
    {
        Connection = "X-Plane",
        FlightSimulator = FlightSimulator.XPlane12,
        Latitude = 51.4700,
        Longitude = -0.4543,
        IsOnGround = true,
        IsGearDown = true,
        GroundSpeed = groundSpeed,
        SimRate = 1,
        EngineCount = 2,
        EngineRunning = [false, false],
    };

    [Fact]
    public void BookedFlightBoardsAtTheStandThenPushesBack()
    {
        var service = CreateService();
        var state = new FlightState(TimeProvider.System);
        var booking = CreateBooking();

        service.ProcessNewData(state, booking, Parked());
        Assert.Equal(FlightPhase.Boarding, state.FlightPhase);

        service.ProcessNewData(state, booking, Parked(groundSpeed: 2));
        Assert.Equal(FlightPhase.Pushback, state.FlightPhase);
        Assert.Contains(state.Events, e => e is PushbackFlightEvent);
    }

    [Fact]
    public void WithoutBookingTheFlightStaysOnBlocks()
    {
        var service = CreateService();
        var state = new FlightState(TimeProvider.System);

        service.ProcessNewData(state, null, Parked(groundSpeed: 2));

        Assert.Equal(FlightPhase.OnBlocks, state.FlightPhase);
    }
}

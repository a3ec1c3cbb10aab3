/*
 * Checks the phase logic of the flight data processing service on its own, with no server or
 * simulator, by feeding one data sample into a state on the system clock.
 */
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Services;

namespace IxlaZa.Tests;

public class FlightPhaseTests
{
    private static IFlightDataProcessingService CreateService() =>
        TestHost.CreateServices().GetRequiredService<IFlightDataProcessingService>();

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
    public void WithoutBookingTheFlightStaysOnBlocks()
    {
        var service = CreateService();
        var state = new FlightState(TimeProvider.System);

        // No booking is passed, so even moving at ground speed 2 must leave the phase on blocks.
        service.ProcessNewData(state, null, Parked(groundSpeed: 2));

        Assert.Equal(FlightPhase.OnBlocks, state.FlightPhase);
    }
}

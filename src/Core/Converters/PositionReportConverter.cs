/*
 * Builds one position report request from the current flight state, booking and airline. It rounds
 * telemetry to whole numbers, normalizes headings and maps the flight phase to a numeric code.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Converters;

public class PositionReportConverter : IPositionReportConverter
{
    /// <summary>
    /// Throws ArgumentException when CurrentFlightData is null. A missing distance or time to
    /// destination is sent as 0 and 00:00. TimeRemaining uses the hh format, which takes only the
    /// hours part, so 25 h 30 min prints as 01:30.
    /// </summary>
    public PositionReportRequestDto ConvertPositionReportRequest(
        DateTime timestamp, FlightState flightState, Booking booking, Airline airline)
    {
        if (flightState.CurrentFlightData == null)
        {
            throw new ArgumentException("No flight data in flight status", nameof(flightState));
        }

        var flightData = flightState.CurrentFlightData;

        return new PositionReportRequestDto
        {
            AirlineId = airline.Id,
            BookingId = booking.Id,
            Timestamp = timestamp,
            Altitude = (int)Math.Round(flightData.AltitudeIndicated),
            MagneticHeading = ToClosedDegreesInteger(flightData.HeadingMagnetic),
            TrueHeading = ToClosedDegreesInteger(flightData.HeadingTrue),
            Latitude = flightData.Latitude,
            Longitude = flightData.Longitude,
            DistanceRemaining = (int)Math.Round(flightState.DistanceToDestination ?? 0),
            GroundSpeed = (int)Math.Round(flightData.GroundSpeed),
            IndicatedAirspeed = (int)Math.Round(flightData.IndicatedAirspeed),
            Phase = ConvertFlightPhase(flightState.FlightPhase),
            TimeRemaining = (flightState.TimeToDestination ?? TimeSpan.Zero).ToString(@"hh\:mm"),
            FuelKg = (int)Math.Round(flightData.FuelWeight),
            PayloadKg = CalculatePayloadKg(flightData, booking),
            Passengers = booking.Passengers,
            MaxThrottlePct = flightState.CurrentMaxThrottlePct,
            MaxBankAngleDeg = flightState.CurrentMaxBankAngleDeg,
            MaxReverseThrustPct = flightState.CurrentMaxReverseThrustPct,
            MaxSpeedbrakePct = flightState.CurrentMaxSpeedbrakePct
        };
    }

    /// <summary>
    /// Payload is TotalWeight minus FuelWeight minus the booking's AircraftOew, floored at 0:
    /// 70,000 − 15,000 − 42,000 gives 13,000 kg. With no AircraftOew on the booking, the payload is
    /// null.
    /// </summary>
    private static int? CalculatePayloadKg(FlightData flightData, Booking booking)
    {
        if (booking.AircraftOew == null)
            return null;

        var payload = flightData.TotalWeight - flightData.FuelWeight - booking.AircraftOew.Value;
        return (int)Math.Max(0, Math.Round(payload));
    }

    /// <summary>
    /// Keeps a heading in 1 to 360 rather than 0 to 359, so north is 360. For example, −0.4 rounds
    /// to 0 and becomes 360, 365 becomes 5 and −10 becomes 350.
    /// </summary>
    private static int ToClosedDegreesInteger(double degrees)
    {
        var rounded = (int)Math.Round(degrees, 0);
        while (rounded <= 0)
            rounded += 360;
        while (rounded > 360)
            rounded -= 360;
        return rounded;
    }

    /// <summary>
    /// Several phases share a code: OnBlocks and Boarding are 0, Approach and GoAround are 7, and
    /// Deboarding, Arrived and Crashed are 11. Any other enum value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static int ConvertFlightPhase(FlightPhase flightPhase)
    {
        return flightPhase switch
        {
            FlightPhase.OnBlocks => 0,
            FlightPhase.Boarding => 0,
            FlightPhase.Pushback => 1,
            FlightPhase.TaxiOut => 2,
            FlightPhase.Takeoff => 3,
            FlightPhase.Climb => 4,
            FlightPhase.Cruise => 5,
            FlightPhase.Descent => 6,
            FlightPhase.Approach => 7,
            FlightPhase.FinalApproach => 8,
            FlightPhase.Landing => 9,
            FlightPhase.TaxiIn => 10,
            FlightPhase.Deboarding => 11,
            FlightPhase.Arrived => 11,
            FlightPhase.GoAround => 7,
            FlightPhase.Crashed => 11,
            _ => throw new ArgumentOutOfRangeException(nameof(flightPhase), flightPhase, "Unknown flight phase")
        };
    }
}

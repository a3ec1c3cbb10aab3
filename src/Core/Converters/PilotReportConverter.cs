/*
 * Turns a local Pirep into the request DTO for filing a pilot report, and turns an optional
 * continuation offer DTO back into a model. Numeric telemetry is rounded before it is sent, and
 * the log entries come from the injected flight event converter.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public class PilotReportConverter(IFlightEventConverter flightEventConverter) : IPilotReportConverter
{
    private readonly IFlightEventConverter _flightEventConverter = flightEventConverter;

    /// <summary>
    /// Events are sorted by Timestamp before each one is expanded into its log entries, so the log
    /// is in time order. OrderBy is stable, so events with equal timestamps keep their recorded
    /// order.
    /// </summary>
    public PilotReportRequestDto ConvertPilotReportRequest(Pirep pirep)
    {
        // Math.Round uses banker's rounding, so a distance of 12.5 nm becomes 12 and 13.5 becomes
        // 14. Headings, pitch and roll keep one decimal and g-force keeps two. Wind direction is
        // taken modulo 360 after rounding, so 359.7 rounds to 360 and is sent as 0. A null comment
        // becomes an empty string.
        return new PilotReportRequestDto
        {
            AirlineId = pirep.Airline.Id,
            BookingId = pirep.Booking.Id,
            Log = [.. pirep.FlightEvents.OrderBy(e => e.Timestamp).SelectMany(_flightEventConverter.ConvertEvent)],
            Comment = pirep.Comment ?? string.Empty,
            FlightDistance = pirep.FlightDistanceNm is { } distance
                ? (int?)Math.Round(distance)
                : null,
            Touchdowns = pirep.Touchdowns.Select(t => new TouchdownDto
            {
                Timestamp = t.TimestampUtc,
                Latitude = t.Latitude,
                Longitude = t.Longitude,
                TrueHeading = Math.Round(t.TrueHeading, 1),
                Groundspeed = Math.Round(t.GroundSpeed),
                IndicatedAirspeed = Math.Round(t.IndicatedAirspeed),
                VerticalSpeedFpm = Math.Round(t.VerticalSpeed),
                GForce = t.GForce is { } gf ? Math.Round(gf, 2) : null,
                Pitch = Math.Round(t.Pitch, 1),
                Roll = Math.Round(t.Roll, 1),
                WindDirection = t.WindDirection is { } dir
                    ? Math.Round(dir) % 360
                    : null,
                WindSpeed = t.WindSpeed is { } spd
                    ? Math.Round(spd)
                    : null
            }).ToList(),
            ApproachSamples = pirep.ApproachSamples.Select(s => new ApproachSampleDto
            {
                Timestamp = s.TimestampUtc,
                Latitude = s.Latitude,
                Longitude = s.Longitude,
                AltitudeMsl = Math.Round(s.AltitudeMsl),
                AltitudeAgl = Math.Round(s.AltitudeAgl),
                IndicatedAirspeed = Math.Round(s.IndicatedAirspeed),
                Groundspeed = Math.Round(s.GroundSpeed),
                VerticalSpeedFpm = Math.Round(s.VerticalSpeed),
                TrueHeading = Math.Round(s.TrueHeading, 1),
                Pitch = Math.Round(s.Pitch, 1),
                Roll = Math.Round(s.Roll, 1),
                Flaps = s.Flaps,
                GearDown = s.IsGearDown,
                OnGround = s.IsOnGround,
                WindDirection = s.WindDirection is { } dir
                    ? Math.Round(dir) % 360
                    : null,
                WindSpeed = s.WindSpeed is { } spd
                    ? Math.Round(spd)
                    : null
            }).ToList()
        };
    }

    /// <summary>
    /// A null offer yields null; otherwise both airports are converted with the same fallback rule.
    /// </summary>
    public ContinuationOffer? ConvertContinuationOffer(ContinuationOfferDto? offer)
    {
        if (offer == null)
        {
            return null;
        }

        return new ContinuationOffer
        {
            BookingId = offer.BookingId,
            ExpiresAt = offer.ExpiresAt,
            DiversionAirport = ConvertContinuationAirport(offer.DiversionAirport),
            DestinationAirport = ConvertContinuationAirport(offer.DestinationAirport)
        };
    }

    /// <summary>
    /// Ident prefers Icao, then Iata, then Name, then "Unknown". An airport with no codes and the
    /// name Example Field gets Ident Example Field, while Name stays as given, even when null.
    /// </summary>
    private static ContinuationAirport ConvertContinuationAirport(ContinuationAirportDto airport)
    {
        return new ContinuationAirport
        {
            Ident = airport.Icao ?? airport.Iata ?? airport.Name ?? "Unknown",
            Name = airport.Name
        };
    }
}

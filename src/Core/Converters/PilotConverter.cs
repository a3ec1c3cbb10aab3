/*
 * Builds a Pilot from one airline membership DTO and a display name chosen by the caller, handing
 * the airline and any booking to the injected converters.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;
public interface IPilotConverter
{
    Pilot ConvertPilot(AirlineDto airlineDto, string pilotName);
}

public class PilotConverter(IAirlineConverter airlineConverter, IBookingConverter bookingConverter) : IPilotConverter
{
    private readonly IAirlineConverter _airlineConverter = airlineConverter;
    private readonly IBookingConverter _bookingConverter = bookingConverter;

    public Pilot ConvertPilot(AirlineDto airlineDto, string pilotName)
    {
        // Only Id, Airline and Booking come from the DTO. Alerts, counts, totals, join date and
        // rank are set to fixed empty or zero values, and a missing booking stays null instead of
        // being converted.
        return new Pilot
        {
            Id = airlineDto.Id,
            Username = pilotName,
            Airline = _airlineConverter.ConvertAirline(airlineDto),
            Booking = airlineDto.Booking != null ? _bookingConverter.ConvertBooking(airlineDto.Booking) : null,
            Alerts = [],
            PirepCount = 0,
            TotalTime = TimeSpan.Zero,
            TotalPoints = 0,
            MemberSince = DateTime.MinValue,
            Rank = new Rank { Name = string.Empty }
        };
    }
}

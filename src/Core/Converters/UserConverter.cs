using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;
public class UserConverter(IPilotConverter pilotConverter, IAirlineConverter airlineConverter) : IUserConverter
{
    private readonly IPilotConverter _pilotConverter = pilotConverter;
    private readonly IAirlineConverter _airlineConverter = airlineConverter;

    public User ConvertUser(UserDto userDto)
    {
        // Pick the airline to surface as the single pilot card on the dashboard.
        // Preference order:
        //   1) the single membership (if user has exactly one airline),
        //   2) the membership matching the user's active airline id,
        //   3) none — render an empty state.
        var activeAirline = ResolveActiveAirline(userDto);
        // Trim removes the stray space when either name part is empty.
        var displayName = (userDto.FirstName + " " + userDto.LastName).Trim();

        return new User
        {
            FirstName = userDto.FirstName,
            LastName = userDto.LastName,
            Email = userDto.Email,
            ActiveAirlineId = userDto.ActiveAirlineId,
            Pilots = activeAirline is null
                ? []
                : [_pilotConverter.ConvertPilot(activeAirline, displayName)],
            Airlines = [.. userDto.Airlines.Select(_airlineConverter.ConvertAirline)]
        };
    }

    /// <summary>
    /// A single membership wins even when ActiveAirlineId points elsewhere. With several
    /// memberships, an active id that matches none yields null, as does a missing id.
    /// </summary>
    private static AirlineDto? ResolveActiveAirline(UserDto userDto)
    {
        if (userDto.Airlines.Count == 0)
            return null;
        if (userDto.Airlines.Count == 1)
            return userDto.Airlines[0];
        if (userDto.ActiveAirlineId is { } activeId)
            return userDto.Airlines.FirstOrDefault(a => a.Id == activeId);
        return null;
    }
}

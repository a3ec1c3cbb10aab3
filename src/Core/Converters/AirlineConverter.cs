/*
 * Builds a domain Airline from an AirlineDto by copying each field one to one; the DTO's
 * AccentColor is stored as AccentColorHex.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public class AirlineConverter : IAirlineConverter
{
    public Airline ConvertAirline(AirlineDto airlineDto)
    {
        // There is no null check here, so a null DTO throws as soon as its first property is read.
        return new Airline
        {
            Id = airlineDto.Id,
            Name = airlineDto.Name,
            Prefix = airlineDto.Prefix,
            LogoUrlLight = airlineDto.LogoUrlLight,
            LogoUrlDark = airlineDto.LogoUrlDark,
            AccentColorHex = airlineDto.AccentColor,
            NavigraphLinked = airlineDto.NavigraphLinked,
            EnableImperialUnits = airlineDto.EnableImperialUnits
        };
    }
}

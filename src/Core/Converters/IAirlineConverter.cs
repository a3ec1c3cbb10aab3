/*
 * Declares conversion of an airline DTO into the Airline model.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface IAirlineConverter
{
    Airline ConvertAirline(AirlineDto airlineDto);
}

/*
 * Copies every field of a location response DTO onto a NearestAirportStand one to one, with no
 * rounding or checks.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface ILocationConverter
{
    NearestAirportStand ConvertLocationResponse(LocationResponseDto locationResponseDto);
}

public class LocationConverter : ILocationConverter
{
    /// <summary>
    /// A null DTO is not guarded and fails with a NullReferenceException; every value, including
    /// any nulls, passes through unchanged.
    /// </summary>
    public NearestAirportStand ConvertLocationResponse(LocationResponseDto locationResponseDto) =>
        new()
        {
            StandName = locationResponseDto.StandName,
            AirportId = locationResponseDto.AirportId,
            WorldAirportId = locationResponseDto.WorldAirportId,
            AirportIcao = locationResponseDto.AirportIcao,
            AirportIata = locationResponseDto.AirportIata,
            IsAtDepartureAirport = locationResponseDto.IsAtDepartureAirport,
            IsAtArrivalAirport = locationResponseDto.IsAtArrivalAirport,
            HasDiverted = locationResponseDto.HasDiverted,
            DistanceToArrivalNm = locationResponseDto.DistanceToArrivalNm
        };
}

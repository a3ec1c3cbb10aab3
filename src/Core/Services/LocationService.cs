/*
 * Looks up the airport and stand nearest to an aircraft position through the V1 API. The booking,
 * position, heading and optional event name go into one request DTO, which is logged, posted
 * through the API client, and converted into the app's model by the injected location converter.
 */
namespace IxlaZa.Core.Services;

using Converters;
using log4net;
using Logging;
using Models;
using Models.Api;
using System.Threading.Tasks;

public class LocationService : ILocationService
{
    private static readonly ILog Log = AppLogger.For<LocationService>();
    private IApiClientV1 _apiClientV1;
    private ILocationConverter _locationConverter;

    public LocationService(
        IApiClientV1 apiClientV1,
        ILocationConverter locationConverter)
    {
        _apiClientV1 = apiClientV1;
        _locationConverter = locationConverter;
    }

    public async Task<NearestAirportStand> GetNearestAirportStand(int bookingId, double latitude,double longitude,
        int heading, string? eventName = null)
    {
        Log.Debug("Get nearest airport/stand");
        var locationRequestDto = new LocationRequestDto
        {
            Latitude = latitude,
            Longitude = longitude,
            Heading = heading,
            BookingId = bookingId,
            Event = eventName
        };

        // F6 prints latitude and longitude with six decimals, e.g. 48.353783, and a null event
        // prints as an empty string.
        Log.Debug($"POST /location → booking_id={locationRequestDto.BookingId} lat={locationRequestDto.Latitude:F6} lon={locationRequestDto.Longitude:F6} heading={locationRequestDto.Heading} event={locationRequestDto.Event}");

        var locationResponseDto = await _apiClientV1.Location(locationRequestDto);
        
        return _locationConverter.ConvertLocationResponse(locationResponseDto);
    }
}

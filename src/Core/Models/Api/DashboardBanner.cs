/*
 * Request and response for an airline's dashboard banners.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace IxlaZa.Core.Models.Api
{
    // Request
    public class DashboardBannersRequestDto : RequestWithApiKeyDto
    {
        [JsonPropertyName("airline_id")]
        public required int AirlineId { get; set; }
    }

    // Response
    public class DashboardBannersResponseDto : ResponseDto
    {
        /// <summary>
        /// Starts as an empty list, so a reply without a banners key gives an empty list instead of
        /// null.
        /// </summary>
        [JsonPropertyName("banners")]
        public List<DashboardBannerDto> Banners { get; set; } = new List<DashboardBannerDto>();
    }
}

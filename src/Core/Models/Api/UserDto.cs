/*
 * User account with airline memberships and pilot profiles. Id, first and last name, email and
 * airlines are required. Name is optional beside them, ActiveAirlineId stays null when omitted,
 * and Pilots defaults to empty.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class UserDto
    {
        [JsonPropertyName("id")]
        public required int Id { get; set; }

        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("first_name")]
        public required string FirstName { get; set; }

        [JsonPropertyName("last_name")]
        public required string LastName { get; set; }

        [JsonPropertyName("email")]
        public required string Email { get; set; }

        [JsonPropertyName("active_airline_id")]
        public int? ActiveAirlineId { get; set; }

        [JsonPropertyName("airlines")]
        public required List<AirlineDto> Airlines { get; set; }

        [JsonPropertyName("pilots")]
        public List<PilotDto> Pilots { get; set; } = [];
    }
}

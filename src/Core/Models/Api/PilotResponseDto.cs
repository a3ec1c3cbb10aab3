/*
 * Pilot profile response with identity, ranks, stats and alerts. Only Stats is required.
 * MemberSince is a non-nullable DateTime, so it stays at DateTime.MinValue when member_since is
 * absent. Both rank fields may be null, and Alerts defaults to empty.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    public class PilotResponseDto : ResponseDto
    {
        [JsonPropertyName("pilot_id")]
        public string? PilotId { get; set; }

        [JsonPropertyName("username")]
        public string? Username { get; set; }

        [JsonPropertyName("member_since")]
        [JsonConverter(typeof(UtcDateTimeJsonConverter))]
        public DateTime MemberSince { get; set; }

        [JsonPropertyName("rank")]
        public RankDto? Rank { get; set; }

        [JsonPropertyName("honorary_rank")]
        public RankDto? HonoraryRank { get; set; }

        [JsonPropertyName("stats")]
        public required StatsDto Stats { get; set; }

        [JsonPropertyName("alerts")]
        public List<AlertDto> Alerts { get; set; } = [];
    }
}

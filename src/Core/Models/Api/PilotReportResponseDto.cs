/*
 * Result of a pilot report submission: the new report's id and URL, plus a continuation offer that
 * stays null when the response has none.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    public class PilotReportResponseDto : ResponseDto
    {
        [JsonPropertyName("pirep_id")]
        public required int PirepId { get; set; }

        [JsonPropertyName("pirep_url")]
        public required string PirepUrl { get; set; }

        [JsonPropertyName("continuation_offer")]
        public ContinuationOfferDto? ContinuationOffer { get; set; }
    }
}

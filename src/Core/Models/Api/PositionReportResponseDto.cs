/*
 * Acknowledges a position report with its stored id, which stays 0 if the field is missing.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class PositionReportResponseDto : ResponseDto
    {
        [JsonPropertyName("position_report_id")]
        public int PositionReportId { get; set; }
    }
}

/*
 * News response whose News list stays empty when the news field is absent.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class NewsResponseDto : ResponseDto
    {
        [JsonPropertyName("news")]
        public List<NewsItemDto> News { get; set; } = [];
    }
}

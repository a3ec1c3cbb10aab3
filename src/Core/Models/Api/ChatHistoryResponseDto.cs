/*
 * Chat history answer; Messages starts empty so a missing list still reads as no messages.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api;

public class ChatHistoryResponseDto : ResponseDto
{
    [JsonPropertyName("messages")]
    public List<ChatMessageDto> Messages { get; set; } = [];
}

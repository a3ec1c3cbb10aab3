/*
 * Response to sending a chat message; ChatMessage defaults to a new instance when chat_message is
 * absent.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class SendChatMessageResponseDto : ResponseDto
    {
        [JsonPropertyName("chat_message")]
        public ChatMessageDto ChatMessage { get; set; } = new();
    }
}

/*
 * Common status and message fields for responses; both are required during deserialization.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class ResponseDto
    {
        public required int Status { get; set; }

        public required string Message { get; set; }
    }
}

/*
 * Wraps the required user record. Like Status and Message, User has no JSON name attribute.
 */
using System.Text.Json.Serialization;

namespace IxlaZa.Core.Models.Api
{
    public class UserResponseDto : ResponseDto
    {
        public required UserDto User { get; set; }
    }
}

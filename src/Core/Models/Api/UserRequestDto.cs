/*
 * Requests user data with only the inherited key fields and no members of its own.
 */
namespace IxlaZa.Core.Models.Api
{
    public class UserRequestDto : RequestWithApiKeyDto
    {
    }
}

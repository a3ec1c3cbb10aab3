/*
 * Maps a user DTO from the API into the User model.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface IUserConverter
{
    User ConvertUser(UserDto userDto);
}

/*
 * Maps a rank DTO from the API into the Rank model.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;

public interface IRankConverter
{
    Rank ConvertRank(RankDto rankDto);
}

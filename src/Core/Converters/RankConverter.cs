/*
 * Maps a rank DTO to a Rank, copying the name and turning an empty or whitespace-only image into a
 * null ImageUrl.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Converters;
public class RankConverter : IRankConverter
{
    public Rank ConvertRank(RankDto rankDto)
    {
        return new Rank
        {
            Name = rankDto.Name,
            ImageUrl = string.IsNullOrWhiteSpace(rankDto.Image) ? null : rankDto.Image
        };
    }
}

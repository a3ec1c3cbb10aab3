/*
 * Maps a Pirep to its API request DTO and maps a nullable continuation offer DTO back to the
 * model, returning null when there is no offer to map.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Converters;

public interface IPilotReportConverter
{
    PilotReportRequestDto ConvertPilotReportRequest(Pirep pirep);
    ContinuationOffer? ConvertContinuationOffer(ContinuationOfferDto? continuationOfferDto);
}

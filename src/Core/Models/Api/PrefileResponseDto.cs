/*
 * Prefile links for the VATSIM and IVAO networks. Each URL is nullable and stays null when the
 * response omits it.
 */
using System.Text.Json.Serialization;
using IxlaZa.Core.Converters;

namespace IxlaZa.Core.Models.Api
{
    public class PrefileResponseDto : ResponseDto
    {
        [JsonPropertyName("vatsim_prefile_url")]
        public string? VatsimPrefileUrl { get; set; }

        [JsonPropertyName("ivao_prefile_url")]
        public string? IvaoPrefileUrl { get; set; }
    }
}

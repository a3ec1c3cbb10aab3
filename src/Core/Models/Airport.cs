/*
 * Describes an airport by identifier, name and coordinates; Id may be null, and the information
 * URL defaults to empty.
 */
namespace IxlaZa.Core.Models
{
    public class Airport
    {
        public int? Id { get; set; }
        public required string Ident { get; set; }
        public required string Name { get; set; }
        public string AirportInformationUrl { get; set; } = string.Empty;
        public required double Latitude { get; set; }
        public required double Longitude { get; set; }
    }
}

/*
 * Holds one airline's id, name, prefix, light and dark logo URLs, an optional accent colour and
 * two feature switches, one of them for imperial units.
 */
namespace IxlaZa.Core.Models
{
    public class Airline
    {
        public required int Id { get; set; }
        public required string Name { get; set; }
        public required string Prefix { get; set; }
        public required string LogoUrlLight { get; set; }
        public required string LogoUrlDark { get; set; }
        public string? AccentColorHex { get; set; }
        public bool NavigraphLinked { get; set; }
        public bool EnableImperialUnits { get; set; }
    }
}

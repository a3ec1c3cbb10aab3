/*
 * A stand record holding an identifier, an airport identifier and a position, all required at
 * construction.
 */
namespace IxlaZa.Core.Models
{
    public class StandCsv
    {
        public required string Ident { get; set; }
        public required string AirportIdent { get; set; }
        public required double Latitude { get; set; }
        public required double Longitude { get; set; }
    }
}

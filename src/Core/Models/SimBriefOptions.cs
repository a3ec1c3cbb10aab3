/*
 * SimBrief planning options: six switches, of which only Navlog is on by default, optional numbers
 * that stay null until set, and units that default to kgs.
 */
namespace IxlaZa.Core.Models
{
    public class SimBriefOptions
    {
        public bool Etops        { get; set; } = false;
        public bool Stepclimbs   { get; set; } = false;
        public bool Tlr          { get; set; } = false;
        public bool Navlog       { get; set; } = true;
        public bool Notams       { get; set; } = false;
        public bool Firnot       { get; set; } = false;
        public double? TaxiOut   { get; set; }
        public double? TaxiIn    { get; set; }
        public double? AddedFuel { get; set; }
        /// <summary>
        /// Unlike Units, this has no default, so it is null until assigned.
        /// </summary>
        public string AddedFuelUnits { get; set; }
        public double? ContPct   { get; set; }
        public double? ResvRule  { get; set; }
        public string Units      { get; set; } = "kgs";
        public int? AltnCount    { get; set; }
    }
}

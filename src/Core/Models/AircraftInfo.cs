/*
 * Names an aircraft by add-on, type designator and livery; Addon is optional, the four strings are
 * required.
 */
#nullable disable
namespace IxlaZa.Core.Models
{
    public class AircraftInfo
    {
        public Addon    Addon        { get; set; }
        public required string AddonName   { get; set; }
        public required string Name        { get; set; }
        public required string TypeDesignator { get; set; }
        public required string Livery      { get; set; }
    }
}

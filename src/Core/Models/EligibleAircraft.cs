/*
 * One aircraft the user may pick, with its fleet name, registration and optional last known state.
 */
namespace IxlaZa.Core.Models
{
    public class EligibleAircraft
    {
        public required int Id { get; set; }
        public required string Name { get; set; }
        public required string Registration { get; set; }
        public required string FleetName { get; set; }
        public AircraftState? State { get; set; }
    }
}

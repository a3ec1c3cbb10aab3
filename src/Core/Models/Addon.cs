/*
 * Describes one aircraft add-on: its display texts, aircraft type, the aircraft names it covers,
 * optional flap positions, its aircraft file and the simulators it supports. Required members must
 * be set when the object is created.
 */
using System.Collections.Generic;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models
{
    public class Addon
    {
        public required string                    Name             { get; set; }
        public string                             Description      { get; set; } = string.Empty;
        public required string                    AircraftType     { get; set; }
        public string                             ReportedType     { get; set; } = string.Empty;
        public required List<string>              AircraftNames    { get; set; }
        public          string[]?                 FlapPositions    { get; set; }
        public required string                    AircraftFile     { get; set; }
        public required List<FlightSimulator>     Simulators       { get; set; }
    }
}

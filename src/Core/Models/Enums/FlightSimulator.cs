/*
 * Identifies the simulator family and release, with Unknown as the zero default. Values are
 * grouped by platform, and ISentryService.GetSimulatorName maps each one to a name.
 */
namespace IxlaZa.Core.Models.Enums;

public enum FlightSimulator
{
    Unknown,
    MicrosoftFlightSimulator2004,
    MicrosoftFlightSimulatorXRtm,
    MicrosoftFlightSimulatorXSp1,
    MicrosoftFlightSimulatorXSp2,
    MicrosoftFlightSimulatorXAccelerationPack,
    MicrosoftFlightSimulatorXSteamEdition,
    MicrosoftFlightSimulator2020,
    MicrosoftFlightSimulator2024,
    Prepar3Dv1,
    Prepar3Dv2,
    Prepar3Dv3,
    Prepar3Dv4,
    Prepar3Dv5,
    Prepar3Dv6,
    XPlane10,
    XPlane11,
    XPlane12
}

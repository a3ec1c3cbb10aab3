/*
 * Sets up the error-reporting scope, from either a user and pilot or just an email, and also
 * reports aircraft data tags and names simulators.
 */
using System.Collections.Generic;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

public interface ISentryService
{
    void ConfigureScope(User user, Pilot pilot);

    void ConfigureScope(string email);

    void ReportAircraftData(List<(string Name, string Value)> tags);

    string GetSimulatorName(FlightSimulator flightSimulator);
}

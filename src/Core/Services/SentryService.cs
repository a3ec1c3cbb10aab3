/*
 * Keeps Sentry's global scope in step with the signed-in user and sends aircraft data as Sentry
 * messages. With a user, ConfigureScope sets the lowercased email and full name, and sets airline
 * tags from the pilot. A null user clears the user and both tags, and a null pilot clears only the
 * tags. The email-only overload sets just the user.
 */
namespace IxlaZa.Core.Services;

using System;
using System.Diagnostics;
using Models;
using Models.Enums;
using Sentry;

public class SentryService : ISentryService
{
    public void ConfigureScope(User? user, Pilot? pilot)
    {
        SentrySdk.ConfigureScope(scope =>
        {
            // Logout
            if (user == null)
            {
                // A fresh, empty SentryUser replaces the previous identity, so later events carry
                // no email or name.
                scope.User = new SentryUser();
                scope.UnsetTag("airline");
                scope.UnsetTag("airline.id");
                return;
            }

            scope.User = new SentryUser
            {
                Email = user.Email.ToLowerInvariant()
            };

            // The name is stored in the user's extra data as first name, one space, then last
            // name.
            scope.User.Other.Add("name", user.FirstName + " " + user.LastName);

            if (pilot != null)
            {
                scope.SetTag("airline", pilot.Airline.Name);
                scope.SetTag("airline.id", pilot.Airline.Id.ToString());
            }
            else
            {
                scope.UnsetTag("airline");
                scope.UnsetTag("airline.id");
            }
        });
    }

    public void ConfigureScope(string email)
    {
        // Only the user is replaced; airline tags already on the scope stay as they are.
        SentrySdk.ConfigureScope(scope =>
        {
            scope.User = new SentryUser
            {
                Email = email.ToLowerInvariant()
            };
        });
    }

    public void ReportAircraftData(List<(string Name, string Value)> tags)
    {
        // Nothing is sent while a debugger is attached.
        if (Debugger.IsAttached)
        {
            return;
        }

        SentrySdk.CaptureMessage("Aircraft Data", scope =>
        {
            foreach (var (name, value) in tags)
            {
                // Empty or null values are skipped. Each other pair becomes a tag on this message
                // only, and a repeated name keeps its last value.
                if (!string.IsNullOrEmpty(value))
                {
                    scope.SetTag(name, value);
                }
            }
        }, SentryLevel.Info);
    }

    public string GetSimulatorName(FlightSimulator flightSimulator)
    {
        // Listed values map to fixed display text; a value that matches no arm throws
        // ArgumentOutOfRangeException.
        return flightSimulator switch
        {
            FlightSimulator.Unknown => "Unknown",
            FlightSimulator.MicrosoftFlightSimulator2004 => "Microsoft Flight Simulator 2004",
            FlightSimulator.MicrosoftFlightSimulatorXRtm => "Microsoft Flight Simulator X RTM",
            FlightSimulator.MicrosoftFlightSimulatorXSp1 => "Microsoft Flight Simulator X SP1",
            FlightSimulator.MicrosoftFlightSimulatorXSp2 => "Microsoft Flight Simulator X SP2",
            FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack => "Microsoft Flight Simulator X Acceleration Pack",
            FlightSimulator.MicrosoftFlightSimulatorXSteamEdition => "Microsoft Flight Simulator X Steam Edition",
            FlightSimulator.MicrosoftFlightSimulator2020 => "Microsoft Flight Simulator 2020",
            FlightSimulator.MicrosoftFlightSimulator2024 => "Microsoft Flight Simulator 2024",
            FlightSimulator.Prepar3Dv1 => "Prepar3D v1",
            FlightSimulator.Prepar3Dv2 => "Prepar3D v2",
            FlightSimulator.Prepar3Dv3 => "Prepar3D v3",
            FlightSimulator.Prepar3Dv4 => "Prepar3D v4",
            FlightSimulator.Prepar3Dv5 => "Prepar3D v5",
            FlightSimulator.Prepar3Dv6 => "Prepar3D v6",
            FlightSimulator.XPlane10 => "X-Plane 10",
            FlightSimulator.XPlane11 => "X-Plane 11",
            FlightSimulator.XPlane12 => "X-Plane 12",
            _ => throw new ArgumentOutOfRangeException(nameof(flightSimulator), flightSimulator,
                "Unknown simulator")
        };
    }
}

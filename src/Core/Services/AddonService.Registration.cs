/*
 * Builds the in-memory catalogue of supported aircraft: each Add…Addon helper appends Addon
 * records to the shared addons list, tagged with the simulator values they apply to, a lowercased
 * aircraft file key and flap detent names resolved through GetFlapPositions. The two helpers that
 * call NormalizeMsfsPath store only the part of the path after the airplanes folder marker, while
 * the others keep the whole path. The two helpers taking a list of aircraft files add one record
 * per file rather than one per call. LogSupportedAddons reads the finished list and writes one
 * debug report grouped by simulator, then the names still lacking flap data, so it reflects only
 * records added before it runs.
 */
using log4net;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services
{
    public partial class AddonService : IAddonService
    {
        /// <summary>
        /// One logger for the class; LogSupportedAddons writes its whole report through it at debug
        /// level.
        /// </summary>
        private static readonly ILog Log = AppLogger.For<AddonService>();

        /// <summary>
        /// Turns an aircraft file path into the lookup key stored by AddFs2020Addon and
        /// AddFs2024Addon: lowercased, and cut to the part after the airplanes folder marker when
        /// one is found. Null or empty input comes back unchanged.
        /// </summary>
        private string NormalizeMsfsPath(string aircraftFile)
        {
            if (string.IsNullOrEmpty(aircraftFile))
                return aircraftFile;

            // Lowercasing first lets the search for the all-lowercase marker match any casing of
            // the folder names, and keeps the returned key lowercase like the keys the other
            // helpers store.
            aircraftFile = aircraftFile.ToLowerInvariant();

            // Strip leading path if present
            var idx = aircraftFile.IndexOf("simobjects/airplanes/", StringComparison.InvariantCulture);
            // The marker and anything before it are stripped, so a relative path starting with the
            // marker gives the same key as a full one:
            // "Community/pkg/SimObjects/Airplanes/a320/aircraft.cfg" becomes "a320/aircraft.cfg".
            if (idx >= 0)
            {
                // The marker is 21 characters, so a path that ends right at the marker
                // ("simobjects/airplanes/") gives start 21, equal to its length, and falls through
                // to return the whole lowercased path instead of an empty key.
                var start = idx + "simobjects/airplanes/".Length;
                if (start < aircraftFile.Length)
                    return aircraftFile.Substring(start);
            }

            // The marker uses forward slashes, so a path written with backslashes never matches
            // and is returned whole, only lowercased.
            return aircraftFile;
        }

        /// <summary>
        /// Registers one record for this variant's single simulator value; aircraftFile must not be
        /// null because it is lowercased without a check, and the aircraftNames list is stored by
        /// reference, not copied.
        /// </summary>
        private void AddFs2004Addon(string name,
            string aircraftType,
            List<string> aircraftNames,
            string aircraftFile,
            string[]? flapPositions = null)
        {
            addons.Add(new Addon
            {
                Name = name,
                AircraftType = aircraftType,
                AircraftNames = aircraftNames,
                Simulators = new List<FlightSimulator>
                {
                    FlightSimulator.MicrosoftFlightSimulator2004
                },
                AircraftFile = aircraftFile.ToLowerInvariant(),
                FlapPositions = GetFlapPositions(flapPositions, aircraftType)
            });
        }

        /// <summary>
        /// One record covers all five editions of this simulator family, so a single call makes the
        /// aircraft match on any of them; LogSupportedAddons finds these records by checking only
        /// the first of the five values.
        /// </summary>
        private void AddFsXAddon(string name,
            string aircraftType,
            List<string> aircraftNames,
            string aircraftFile,
            string[]? flapPositions = null)
        {
            addons.Add(new Addon
            {
                Name = name,
                AircraftType = aircraftType,
                AircraftNames = aircraftNames,
                Simulators = new List<FlightSimulator>
                {
                    FlightSimulator.MicrosoftFlightSimulatorXRtm,
                    FlightSimulator.MicrosoftFlightSimulatorXSp1,
                    FlightSimulator.MicrosoftFlightSimulatorXSp2,
                    FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack,
                    FlightSimulator.MicrosoftFlightSimulatorXSteamEdition
                },
                AircraftFile = aircraftFile.ToLowerInvariant(),
                FlapPositions = GetFlapPositions(flapPositions, aircraftType)
            });
        }

        /// <summary>
        /// NormalizeMsfsPath already lowercases the path, so it is not lowercased again here, and a
        /// null path is stored as null instead of throwing.
        /// </summary>
        private void AddFs2020Addon(string name,
            string aircraftType,
            List<string> aircraftNames,
            string aircraftFile,
            string[]? flapPositions = null)
        {
            aircraftFile = NormalizeMsfsPath(aircraftFile);

            addons.Add(new Addon
            {
                Name = name,
                AircraftType = aircraftType,
                AircraftNames = aircraftNames,
                Simulators = new List<FlightSimulator>
                {
                    FlightSimulator.MicrosoftFlightSimulator2020
                },
                AircraftFile = aircraftFile,
                FlapPositions = GetFlapPositions(flapPositions, aircraftType)
            });
        }

        /// <summary>
        /// Same as AddFs2020Addon apart from the simulator value; both store the normalized key, so
        /// one aircraft folder yields the same key for either simulator.
        /// </summary>
        private void AddFs2024Addon(string name,
            string aircraftType,
            List<string> aircraftNames,
            string aircraftFile,
            string[]? flapPositions = null)
        {
            aircraftFile = NormalizeMsfsPath(aircraftFile);

            addons.Add(new Addon
            {
                Name = name,
                AircraftType = aircraftType,
                AircraftNames = aircraftNames,
                Simulators = new List<FlightSimulator>
                {
                    FlightSimulator.MicrosoftFlightSimulator2024
                },
                AircraftFile = aircraftFile,
                FlapPositions = GetFlapPositions(flapPositions, aircraftType)
            });
        }

        /// <summary>
        /// Adds one record per entry in aircraftFiles, all sharing the name, type, description and
        /// reported type; an empty list adds nothing. Each record gets its own one-item names list,
        /// but a non-empty flapPositions array is the same array object on every record.
        /// </summary>
        private void AddXPlane11Addon(string name,
            string aircraftType,
            string aircraftName,
            List<string> aircraftFiles,
            string description,
            string reportedType,
            string[]? flapPositions = null)
        {
            foreach (var aircraftFile in aircraftFiles)
            {
                var addon = new Addon
                {
                    Name = name,
                    AircraftType = aircraftType,
                    AircraftNames = new List<string>
                    {
                        aircraftName
                    },
                    Simulators = new List<FlightSimulator>
                    {
                        FlightSimulator.XPlane11
                    },
                    AircraftFile = aircraftFile.ToLowerInvariant(),
                    Description = description,
                    ReportedType = reportedType,
                    FlapPositions = GetFlapPositions(flapPositions, aircraftType)
                };

                addons.Add(addon);
            }
        }

        /// <summary>
        /// Same shape as AddXPlane11Addon but tags each record with the newer simulator value; only
        /// these two helpers set Description and ReportedType.
        /// </summary>
        private void AddXPlane12Addon(string name,
            string aircraftType,
            string aircraftName,
            List<string> aircraftFiles,
            string description,
            string reportedType,
            string[]? flapPositions = null)
        {
            foreach (var aircraftFile in aircraftFiles)
            {
                var addon = new Addon
                {
                    Name = name,
                    AircraftType = aircraftType,
                    AircraftNames = new List<string>
                    {
                        aircraftName
                    },
                    Simulators = new List<FlightSimulator>
                    {
                        FlightSimulator.XPlane12
                    },
                    AircraftFile = aircraftFile.ToLowerInvariant(),
                    Description = description,
                    ReportedType = reportedType,
                    FlapPositions = GetFlapPositions(flapPositions, aircraftType)
                };

                addons.Add(addon);
            }
        }

        /// <summary>
        /// Stores the full lowercased path with no normalization, like the other helpers that skip
        /// NormalizeMsfsPath.
        /// </summary>
        private void AddPrepar3Dv4Addon(string name,
            string aircraftType,
            List<string> aircraftNames,
            string aircraftFile,
            string[]? flapPositions = null)
        {
            var addon = new Addon
            {
                Name = name,
                AircraftType = aircraftType,
                AircraftNames = aircraftNames,
                Simulators = new List<FlightSimulator>
                {
                    FlightSimulator.Prepar3Dv4
                },
                AircraftFile = aircraftFile.ToLowerInvariant(),
                FlapPositions = GetFlapPositions(flapPositions, aircraftType)
            };

            addons.Add(addon);
        }

        /// <summary>
        /// Identical to AddPrepar3Dv4Addon apart from the simulator value.
        /// </summary>
        private void AddPrepar3Dv5Addon(string name,
            string aircraftType,
            List<string> aircraftNames,
            string aircraftFile,
            string[]? flapPositions = null)
        {
            var addon = new Addon
            {
                Name = name,
                AircraftType = aircraftType,
                AircraftNames = aircraftNames,
                Simulators = new List<FlightSimulator>
                {
                    FlightSimulator.Prepar3Dv5
                },
                AircraftFile = aircraftFile.ToLowerInvariant(),
                FlapPositions = GetFlapPositions(flapPositions, aircraftType)
            };

            addons.Add(addon);
        }

        /// <summary>
        /// Resolves the flaps stored on a record. Null falls back to the defaults for aircraftType,
        /// an empty array is an explicit "none" and becomes null so no defaults apply, and any
        /// other array is kept as passed. Records left with null end up in the missing flaps list
        /// of LogSupportedAddons.
        /// </summary>
        private string[]? GetFlapPositions(string[]? flapPositions, string aircraftType)
        {
            if (flapPositions != null && flapPositions.Length == 0) return null;
            return flapPositions ?? GetDefaultDetentNames(aircraftType);
        }

        private void LogSupportedAddons()
        {
            // Each row pairs a section header with the test that selects its records and the text
            // shown per record; a simulator appears in the report only if it has a row here.
            var sections = new (string Name, Func<Addon, bool> Predicate, Func<Addon, string> Format)[]
            {
                (
                    Name: "FS 2004",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulator2004), Format: a => a.Name),
                (
                    Name: "FS X",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulatorXRtm),
                    Format: a => a.Name),
                (
                    Name: "FS 2020",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulator2020),
                    Format: a => a.Name),
                (
                    Name: "FS 2024",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulator2024),
                    Format: a => a.Name),
                (
                    Name: "X-Plane 11",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.XPlane11),
                    Format: a => a.Name),
                (
                    Name: "X-Plane 12",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.XPlane12),
                    Format: a => a.Name),
                (
                    Name: "Prepar3D V4",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.Prepar3Dv4), Format: a => a.Name),
                (
                    Name: "Prepar3D V5",
                    Predicate: a => a.Simulators.Contains(FlightSimulator.Prepar3Dv5),
                    Format: a => a.Name)
            };

            var logMessage = new System.Text.StringBuilder();
            logMessage.AppendLine("Supported Addons");

            // Every section prints its header even when no record matches, and a record tagged
            // with several simulators appears under each matching section.
            foreach ((string header, var predicate, var formatter) in sections)
            {
                logMessage.AppendLine(header + ":");
                // Names are de-duplicated before sorting, so helpers that add one record per file
                // still show each aircraft name once.
                foreach (string item in addons.Where(predicate)
                    .Select(formatter)
                    .Distinct()
                    .OrderBy(x => x))
                {
                    logMessage.AppendLine("- " + item);
                }
                logMessage.AppendLine("");
            }

            // Collects only records whose flaps ended up null or empty; when there are none, the
            // whole block is left out of the report.
            var addonsMissingFlaps = addons.Where(a => a.FlapPositions == null || a.FlapPositions.Length == 0)
                .ToList();
            if (addonsMissingFlaps.Count > 0)
            {
                logMessage.AppendLine("Missing flaps/slats information:");
                var missingNames = addonsMissingFlaps.Select(a => a.Name).Distinct().OrderBy(x => x);
                foreach (var name in missingNames)
                {
                    logMessage.AppendLine("- " + name);
                }
                logMessage.AppendLine("Download and run https://downloads.example/flaps-tool.zip to help complete flaps information.");
            }

            // The report is built first and then logged in one call, so it appears as a single
            // multi-line debug entry.
            Log.Debug(logMessage.ToString());
        }
    }
}

/*
 * Matches aircraft reported through FSUIPC or SimConnect to known addons and splits the reported
 * title into an aircraft name and a livery. The constructor reads the addon service once and
 * builds one lookup per simulator family. GetAircraft picks the lookup for the simulator, keeps
 * only the part of the reported path after a family-specific folder marker, and looks that part
 * up. The addon it finds, if any, drives the name/livery split. The split tries the addon's known
 * names and their shortened forms first as a prefix and then as a suffix of the reported text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Services;

namespace IxlaZa.Core.Simulator.Converters;

public class FsuipcSimConnectAircraftConverter : IFsuipcSimConnectAircraftConverter
{
    /// <summary>
    /// Trimmed from both ends of the matched name and of the leftover livery, so "Boeing 737 -
    /// Delta" splits into "Boeing 737" and "Delta".
    /// </summary>
    private static readonly char[] NameSeparators = [' ', '-', '|', '_', '/'];

    /// <summary>
    /// Addons listed for FS2004, keyed by AircraftFile exactly as stored; only
    /// GetAddonFromPathFs2004 reads it.
    /// </summary>
    private readonly Dictionary<string, Addon> pathToAddonFs2004Dictionary;

    /// <summary>
    /// Addons listed for FSX RTM; every FSX edition is looked up here.
    /// </summary>
    private readonly Dictionary<string, Addon> pathToAddonFsXDictionary;

    /// <summary>
    /// Addons listed for 2020 or 2024 share one lookup.
    /// </summary>
    private readonly Dictionary<string, Addon> pathToAddonFs202XDictionary;

    /// <summary>
    /// Addons for any X-Plane version, with one addon kept per AircraftFile.
    /// </summary>
    private readonly Dictionary<string, Addon> pathToAddonXPlaneDictionary;

    /// <summary>
    /// Addons listed for any Prepar3D version from v1 to v6.
    /// </summary>
    private readonly Dictionary<string, Addon> pathToAddonPrepar3dDictionary;

    public FsuipcSimConnectAircraftConverter(IAddonService addonService)
    {
        // The dictionaries are built once from this list, so addons added to the service later are
        // not seen by this instance.
        var addons = addonService.GetAddons();

        // ToDictionary throws ArgumentException when two addons in a set share an AircraftFile, so
        // the FS2004, FSX, 2020/2024 and Prepar3D sets each need unique paths.
        pathToAddonFs2004Dictionary = addons
                                      .Where(a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulator2004))
                                      .ToDictionary(a => a.AircraftFile, a => a);

        pathToAddonFsXDictionary = addons
                                   .Where(a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulatorXRtm))
                                   .ToDictionary(a => a.AircraftFile, a => a);

        pathToAddonFs202XDictionary = addons
                                      .Where(a => a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulator2020)
                                               || a.Simulators.Contains(FlightSimulator.MicrosoftFlightSimulator2024))
                                      .ToDictionary(a => a.AircraftFile, a => a);

        // X-Plane addons that share an AircraftFile are grouped, and one per group is kept: the
        // one whose first aircraft name sorts lowest, then the one with the lowest AircraftType.
        // For example, "A320" is kept over "B737".
        pathToAddonXPlaneDictionary = addons
                                      .Where(a => a.Simulators.Contains(FlightSimulator.XPlane10)
                                               || a.Simulators.Contains(FlightSimulator.XPlane11)
                                               || a.Simulators.Contains(FlightSimulator.XPlane12))
                                      .GroupBy(a => a.AircraftFile)
                                      .ToDictionary(group => group.Key, group => group.OrderBy(ac => ac.AircraftNames.First()).ThenBy(ac => ac.AircraftType).First());

        pathToAddonPrepar3dDictionary = addons
                                        .Where(a => a.Simulators.Contains(FlightSimulator.Prepar3Dv1)
                                                 || a.Simulators.Contains(FlightSimulator.Prepar3Dv2)
                                                 || a.Simulators.Contains(FlightSimulator.Prepar3Dv3)
                                                 || a.Simulators.Contains(FlightSimulator.Prepar3Dv4)
                                                 || a.Simulators.Contains(FlightSimulator.Prepar3Dv5)
                                                 || a.Simulators.Contains(FlightSimulator.Prepar3Dv6))
                                        .ToDictionary(a => a.AircraftFile, a => a);
    }

    /// <summary>
    /// Looks up the addon by path, splits the name and livery with it, and turns null parts into
    /// empty strings. With no addon, Addon is null and AddonName and TypeDesignator are empty.
    /// </summary>
    public AircraftInfo GetAircraft(FlightSimulator simulator, string name, string livery, string type, string model, string airline, string path)
    {
        var addon = GetAddonFromPath(simulator, path);
        var (aircraftName, aircraftLivery) = GetAircraftNameAndLivery(addon, name, livery);

        return new AircraftInfo
        {
            Addon = addon,
            AddonName = addon?.Name ?? string.Empty,
            Name = aircraftName ?? string.Empty,
            TypeDesignator = addon?.AircraftType ?? string.Empty,
            Livery = aircraftLivery ?? string.Empty,
        };
    }

    /// <summary>
    /// When a livery is reported, the name is returned as given and only the livery is cleaned of a
    /// leading or trailing aircraft name. Otherwise the name is split into aircraft and livery,
    /// which needs a known addon.
    /// </summary>
    private static (string Aircraft, string Livery) GetAircraftNameAndLivery(Addon addon, string name, string livery)
    {
        if (!string.IsNullOrEmpty(livery))
        {
            if (addon == null)
            {
                return (name, livery);
            }

            // The aircraft part of the split is discarded here; if no known name matches, the
            // livery comes back unchanged.
            var (_, simLivery) = SplitNameAndLivery(addon, livery);
            return (name, simLivery);
        }

        if (string.IsNullOrEmpty(name))
        {
            // With nothing to split, both parts are null, which GetAircraft turns into empty
            // strings.
            return (null, null);
        }

        if (addon != null)
        {
            return SplitNameAndLivery(addon, name);
        }

        // Without an addon there are no known names to match, so the whole text is the aircraft
        // name and the livery is null.
        return (name, null);
    }

    /// <summary>
    /// Builds candidates by cutting each addon name again and again at its last space or hyphen,
    /// then orders them longest first so the most specific match wins. For example, "Boeing
    /// 737-800" yields "Boeing 737-800", "Boeing 737" and "Boeing".
    /// </summary>
    private static List<string> GetAircraftNames(Addon addon)
    {
        var names = new List<string>();

        foreach (var name in addon.AircraftNames)
        {
            var current = name;
            while (!string.IsNullOrEmpty(current))
            {
                names.Add(current);

                // Takes whichever separator comes later; the result is -1 only when neither
                // separator is present, which ends the loop for this name.
                var separatorIndex = Math.Max(current.LastIndexOf(' '), current.LastIndexOf('-'));
                if (separatorIndex == -1)
                {
                    break;
                }

                // Trim drops the spaces left before the cut; a name that starts with a separator
                // trims to empty and ends the loop.
                current = current[..separatorIndex].Trim();
            }
        }

        // Distinct removes repeats that arise when two addon names share a shortened form.
        return names.Distinct().OrderByDescending(name => name.Length).ToList();
    }

    /// <summary>
    /// A match at the start is preferred over a match at the end. When no candidate matches at
    /// either end, the result is (null, name).
    /// </summary>
    private static (string Aircraft, string Livery) SplitNameAndLivery(Addon addon, string name)
    {
        var possibleNames = GetAircraftNames(addon);

        // Case-insensitive prefix test in length order; for example, "Boeing 737-800 Delta"
        // matches "Boeing 737-800" and leaves the livery "Delta".
        var matchStart = possibleNames.FirstOrDefault(n => name.StartsWith(n, StringComparison.InvariantCultureIgnoreCase));
        if (matchStart != null)
        {
            var aircraftName = matchStart.Trim(NameSeparators);
            // The text after the candidate becomes the livery, which is empty when the text equals
            // a candidate.
            var aircraftLivery = name[matchStart.Length..].Trim(NameSeparators);

            return (aircraftName, aircraftLivery);
        }

        // Suffix fallback for titles that put the livery first; for example, "Delta Boeing 737"
        // matches "Boeing 737" and leaves the livery "Delta".
        var matchEnd = possibleNames.FirstOrDefault(n => name.EndsWith(n, StringComparison.InvariantCultureIgnoreCase));
        if (matchEnd == null)
        {
            return (null, name);
        }

        var aircraftNameEnd = matchEnd.Trim(NameSeparators);
        // The index counts from the end, keeping the text before the matched suffix.
        var aircraftLiveryEnd = name[..^matchEnd.Length].Trim(NameSeparators);

        return (aircraftNameEnd, aircraftLiveryEnd);
    }

    /// <summary>
    /// Routes to the family lookup for the simulator; a null path or any simulator not listed
    /// returns null.
    /// </summary>
    private Addon GetAddonFromPath(FlightSimulator simulator, string path)
    {
        if (path == null)
        {
            return null;
        }

        return simulator switch
        {
            FlightSimulator.MicrosoftFlightSimulator2004 => GetAddonFromPathFs2004(path),

            FlightSimulator.MicrosoftFlightSimulatorXRtm or FlightSimulator.MicrosoftFlightSimulatorXSp1 or FlightSimulator.MicrosoftFlightSimulatorXSp2 or FlightSimulator.MicrosoftFlightSimulatorXAccelerationPack or FlightSimulator.MicrosoftFlightSimulatorXSteamEdition => GetAddonFromPathFsX(path),

            FlightSimulator.MicrosoftFlightSimulator2020 or FlightSimulator.MicrosoftFlightSimulator2024 => GetAddonFromPathFs202X(path),

            FlightSimulator.Prepar3Dv1 or FlightSimulator.Prepar3Dv2 or FlightSimulator.Prepar3Dv3 or FlightSimulator.Prepar3Dv4 or FlightSimulator.Prepar3Dv5 or FlightSimulator.Prepar3Dv6 => GetAddonFromPathPrepar3d(path),

            FlightSimulator.XPlane10 or FlightSimulator.XPlane11 or FlightSimulator.XPlane12 => GetAddonFromXPlane(path),

            _ => null
        };
    }

    private Addon GetAddonFromPathFs202X(string path)
    {
        return TryGetFromPath(path, "simobjects/airplanes/", pathToAddonFs202XDictionary);
    }

    private Addon GetAddonFromPathFsX(string path)
    {
        return TryGetFromPath(path, "simobjects/airplanes/", pathToAddonFsXDictionary);
    }

    private Addon GetAddonFromPathFs2004(string path)
    {
        return TryGetFromPath(path, "aircraft/", pathToAddonFs2004Dictionary);
    }

    private Addon GetAddonFromXPlane(string path)
    {
        // No folder marker is searched here; the remainder after the fixed-length cut below is
        // used directly as the key.
        var normalizedPath = path.ToLowerInvariant().Replace('\\', '/');

        // Remove the first 9 characters from normalized path
        if (normalizedPath.Length <= 9)
        {
            // With 9 characters or fewer, nothing would remain after the cut.
            return null;
        }

        var shortenedPath = normalizedPath[9..];
        return pathToAddonXPlaneDictionary.GetValueOrDefault(shortenedPath);
    }

    private Addon GetAddonFromPathPrepar3d(string path)
    {
        return TryGetFromPath(path, "simobjects/airplanes/", pathToAddonPrepar3dDictionary);
    }

    /// <summary>
    /// Lowercases the path, turns backslashes into slashes, finds the first occurrence of the
    /// marker and looks up everything after it. For example,
    /// "C:\MSFS\SimObjects\Airplanes\A320\aircraft.cfg" gives the key "a320/aircraft.cfg". The
    /// dictionaries use the default ordinal comparer, so a stored AircraftFile must already be in
    /// this lowercase, forward-slash form to match.
    /// </summary>
    private static Addon TryGetFromPath(string path, string marker, Dictionary<string, Addon> dictionary)
    {
        var normalizedPath = path.ToLowerInvariant().Replace('\\', '/');
        if (normalizedPath.Length == 0)
        {
            return null;
        }

        var index = normalizedPath.IndexOf(marker, StringComparison.InvariantCulture);
        // A path without the marker yields no addon.
        if (index == -1)
        {
            return null;
        }

        var shortenedPath = normalizedPath[(index + marker.Length)..];
        return !dictionary.TryGetValue(shortenedPath, out var addon) ? null : addon;
    }
}

/*
 * Matches aircraft reported by X-Plane to known X-Plane addons and builds aircraft info from the
 * reported values, with addon data as a fallback. The constructor indexes addons by normalized
 * file path, ignoring case, and keeps one addon per path. GetAircraft looks up the reported
 * relative path, first exactly and then by the longest known prefix. It takes the name and type
 * from the first non-blank source and the livery from the last folder of the livery path. Addon is
 * never null: an empty Addon object is returned when no match is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Services;

namespace IxlaZa.Core.Simulator.Converters;

public class XPlaneAircraftConverter : IXPlaneAircraftConverter
{
    private readonly Dictionary<string, Addon> pathToAddon;

    public XPlaneAircraftConverter(IAddonService addonService)
    {
        pathToAddon = addonService.GetAddons()
                                  .Where(a => a.Simulators.Contains(FlightSimulator.XPlane10)
                                           || a.Simulators.Contains(FlightSimulator.XPlane11)
                                           || a.Simulators.Contains(FlightSimulator.XPlane12))
                                  .GroupBy(a => NormalizePath(a.AircraftFile), StringComparer.OrdinalIgnoreCase)
                                  .ToDictionary(
                                                group => group.Key,
                                                group => group
                                                         .OrderByDescending(a => a.AircraftNames.Count)
                                                         .ThenByDescending(a => !string.IsNullOrWhiteSpace(a.AircraftType))
                                                         .ThenBy(a => a.Name)
                                                         .First(),
                                                StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// AddonName stays empty when no addon matches, even though Addon itself holds an empty object.
    /// </summary>
    public AircraftInfo GetAircraft(string name, string type, string description, string relativePath, string liveryPath)
    {
        var addon = TryGetAddon(relativePath);

        // The reported name wins, then the description, then the addon's first aircraft name.
        var aircraftName = FirstNonEmpty(name, description, addon?.AircraftNames.FirstOrDefault()) ?? string.Empty;
        // The reported type wins, then the addon's AircraftType, then its ReportedType.
        var aircraftType = FirstNonEmpty(type, addon?.AircraftType, addon?.ReportedType) ?? string.Empty;
        var liveryName = GetLiveryName(liveryPath);

        return new AircraftInfo
               {
                   Addon = addon ?? CreateFallbackAddon(),
                   AddonName = addon?.Name ?? string.Empty,
                   Name = aircraftName,
                   TypeDesignator = aircraftType,
                   Livery = liveryName
               };
    }

    private Addon TryGetAddon(string relativePath)
    {
        // A blank path skips the lookup.
        if (string.IsNullOrWhiteSpace(relativePath))
        {
            return null;
        }

        var normalized = NormalizePath(relativePath);

        // An exact hit is returned first. Otherwise the longest key that prefixes the path wins;
        // for example, key "aircraft/laminar research/cessna 172sp" matches "aircraft/laminar
        // research/cessna 172sp/cessna_172sp.acf".
        if (pathToAddon.TryGetValue(normalized, out var addon))
        {
            return addon;
        }

        // Try to find a match by checking if any known path is a prefix of the provided path
        return pathToAddon
               .Where(kvp => normalized.StartsWith(kvp.Key, StringComparison.OrdinalIgnoreCase))
               .OrderByDescending(kvp => kvp.Key.Length)
               .Select(kvp => kvp.Value)
               .FirstOrDefault();
    }

    /// <summary>
    /// Used by both the index and the lookup, so both compare the same form: backslashes become
    /// slashes, outer whitespace and leading slashes are removed, and letters are lowercased. For
    /// example, " \Aircraft\A320" becomes "aircraft/a320".
    /// </summary>
    private static string NormalizePath(string path)
    {
        return path.Replace('\\', '/')
                   .Trim()
                   .TrimStart('/')
                   .ToLowerInvariant();
    }

    /// <summary>
    /// Returns the last path segment and ignores a trailing slash; "liveries\Delta\" gives "Delta",
    /// and a string without slashes is returned whole.
    /// </summary>
    private static string GetLiveryName(string liveryPath)
    {
        if (string.IsNullOrWhiteSpace(liveryPath))
        {
            return string.Empty;
        }

        var normalized = liveryPath.Replace('\\', '/').TrimEnd('/');
        var lastSlashIndex = normalized.LastIndexOf('/');

        return lastSlashIndex < 0 ? normalized : normalized[(lastSlashIndex + 1)..];
    }

    /// <summary>
    /// Whitespace-only values count as empty; returns null when every value is blank or null, and
    /// callers turn that into an empty string.
    /// </summary>
    private static string FirstNonEmpty(params string[] values)
    {
        return values.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v));
    }

    /// <summary>
    /// Gives GetAircraft a non-null Addon with empty strings and empty collections when no match is
    /// found.
    /// </summary>
    private static Addon CreateFallbackAddon()
    {
        return new Addon
               {
                   Name = string.Empty,
                   AircraftType = string.Empty,
                   AircraftNames = [],
                   AircraftFile = string.Empty,
                   Simulators = []
               };
    }
}

namespace IxlaZa.Core.Services;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using log4net;
using Logging;
using Models;
using Models.Enums;

/// <summary>
/// Upgrades the user configuration up to <see cref="CurrentSettingsVersion"/>:
///
/// - below version 2: values from the older config.json are imported,
/// - below version 3: a custom sound pack path pointing at the legacy sound
///   pack folder is cleared,
/// - below version 4: the ConnectionMode choice becomes MsFsConnectionType and
///   XPlaneConnectionType.
///
/// It also moves settings and sound packs out of the legacy app data folder.
/// </summary>
public static class LegacyConfigMigrator
{
    /// <summary>
    /// Settings schema version written after migration.
    /// </summary>
    public const int CurrentSettingsVersion = 4;

    private static readonly ILog Log = AppLogger.For<SettingsService>();

    private static string AppDataRoot =>
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

    /// <summary>
    /// The legacy app data folder whose settings and sound packs are moved on
    /// first launch.
    /// </summary>
    private static string LegacyFolder => Path.Combine(AppDataRoot, "bellaVia-Connect");

    /// <summary>
    /// The config.json location from the older client.
    /// </summary>
    private static string LegacyConfigPath =>
        Path.Combine(AppDataRoot, "BELLAVIA Connect", "config.json");

    /// <summary>
    /// The sound pack folder inside the legacy folder.
    /// </summary>
    private static string LegacySoundPackPath => Path.Combine(LegacyFolder, "soundpacks");

    /// <summary>
    /// Moves the settings and sound packs out of the legacy folder into the
    /// given folder.
    ///
    /// Safe to run on every start: a missing legacy folder is the normal case.
    /// An existing settings.json in the new folder is kept as
    /// settings.superseded.json and replaced by the legacy one. Sound packs are
    /// merged: a pack directory already present in the new folder wins.
    ///
    /// Never throws - the app must start even if a move is refused.
    /// </summary>
    public static void MigrateStorageLocation(string appDataFolder)
    {
        try
        {
            var legacyFolder = LegacyFolder;
            // Returning when the two folders resolve to the same path keeps the settings file from
            // being moved onto itself and archived as superseded.
            if (!Directory.Exists(legacyFolder) || PathsEqual(legacyFolder, appDataFolder))
            {
                return;
            }

            // Settings go before sound packs; either move can throw and skip the remaining steps,
            // leaving the legacy folder in place for the next start.
            MoveSettingsFile(legacyFolder, appDataFolder);
            MoveSoundPacks(legacyFolder, appDataFolder);

            // Only remove the old folder once everything worth keeping is out;
            // anything left behind stays untouched.
            if (!Directory.EnumerateFileSystemEntries(legacyFolder).Any())
            {
                // Directory.Delete without recursion only succeeds on an empty folder, matching
                // the emptiness check above.
                Directory.Delete(legacyFolder);
                Log.Info("Removed empty legacy folder " + legacyFolder);
            }
        }
        catch (Exception ex)
        {
            Log.Warn("Could not relocate settings from the legacy bellaVia-Connect folder", ex);
        }
    }

    private static void MoveSettingsFile(string legacyFolder, string appDataFolder)
    {
        var legacySettings = Path.Combine(legacyFolder, "settings.json");
        if (!File.Exists(legacySettings))
        {
            return;
        }

        var appDataSettings = Path.Combine(appDataFolder, "settings.json");
        if (File.Exists(appDataSettings))
        {
            // The legacy file takes over; keep the existing one as a backup.
            var archived = Path.Combine(appDataFolder, "settings.superseded.json");
            // Overwrite replaces any earlier superseded backup, so only the most recently
            // displaced settings file is kept.
            File.Move(appDataSettings, archived, overwrite: true);
            Log.Info("Existing " + appDataSettings + " superseded by the active settings file; kept as " + archived);
        }

        // No overwrite is needed here because any existing settings.json was just moved aside.
        File.Move(legacySettings, appDataSettings);
        Log.Info("Moved settings to " + appDataSettings);
    }

    private static void MoveSoundPacks(string legacyFolder, string appDataFolder)
    {
        var legacySoundPacks = Path.Combine(legacyFolder, "soundpacks");
        if (!Directory.Exists(legacySoundPacks))
        {
            return;
        }

        var appDataSoundPacks = Path.Combine(appDataFolder, "soundpacks");
        if (!Directory.Exists(appDataSoundPacks))
        {
            // With no target folder the whole directory moves in one step; the per-pack merge
            // below is only for an existing target.
            Directory.Move(legacySoundPacks, appDataSoundPacks);
            Log.Info("Moved sound packs to " + appDataSoundPacks);
            return;
        }

        foreach (var pack in Directory.EnumerateDirectories(legacySoundPacks))
        {
            var target = Path.Combine(appDataSoundPacks, Path.GetFileName(pack));
            // A pack name already present is left in the legacy folder, so that folder stays
            // non-empty and is not deleted.
            if (!Directory.Exists(target))
            {
                Directory.Move(pack, target);
            }
        }

        // Only directories are merged; loose files keep the legacy soundpacks folder, and with it
        // the legacy root, from being removed.
        if (!Directory.EnumerateFileSystemEntries(legacySoundPacks).Any())
        {
            Directory.Delete(legacySoundPacks);
        }

        Log.Info("Merged sound packs into " + appDataSoundPacks);
    }

    /// <summary>
    /// Compares two paths ignoring case and trailing separators.
    /// </summary>
    private static bool PathsEqual(string left, string right)
    {
        // GetFullPath resolves relative segments before comparing, so for example "C:\A\" and
        // "c:\a" compare equal.
        return string.Equals(
            Path.TrimEndingDirectorySeparator(Path.GetFullPath(left)),
            Path.TrimEndingDirectorySeparator(Path.GetFullPath(right)),
            StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Upgrades the loaded settings to <see cref="CurrentSettingsVersion"/>.
    /// Returns true when the caller should persist the result.
    /// </summary>
    public static bool Migrate(UserSettings settings)
    {
        // Settings already at or above the current version are left untouched and not re-saved.
        if (settings.SettingsVersion >= CurrentSettingsVersion)
        {
            return false;
        }

        // The steps run in ascending order and each checks the original version, so settings at
        // version 1 pass through all three.
        if (settings.SettingsVersion < 2)
        {
            ImportLegacyConfigFile(settings);
        }

        if (settings.SettingsVersion < 3)
        {
            ClearRelocatedSoundPackPath(settings);
        }

        if (settings.SettingsVersion < 4)
        {
            // Runs after the legacy import, so a ConnectionMode set on the settings object is
            // converted even when the import also applied a mode.
            MigrateConnectionMode(settings);
        }

        // The version is bumped even when a step logged a failure, so a failed legacy import is
        // not retried.
        settings.SettingsVersion = CurrentSettingsVersion;
        return true;
    }

    /// <summary>
    /// Sound packs moved out of the legacy folder. A custom path equal to the
    /// legacy sound pack folder is cleared so the default location is used.
    /// </summary>
    private static void ClearRelocatedSoundPackPath(UserSettings settings)
    {
        if (!string.IsNullOrWhiteSpace(settings.CustomSoundPackPath)
            && PathsEqual(settings.CustomSoundPackPath, LegacySoundPackPath))
        {
            settings.CustomSoundPackPath = null;
        }
    }

    private static void ImportLegacyConfigFile(UserSettings settings)
    {
        var path = LegacyConfigPath;
        if (!File.Exists(path))
        {
            return;
        }

        try
        {
            // Any read or parse error is caught below and leaves the settings with whatever values
            // were applied before the failure.
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            var root = document.RootElement;

            if (TryGetSection(root, "App", out var app))
            {
                if (TryGetBool(app, "DarkMode", out var darkMode))
                {
                    // The old boolean maps onto the theme name: true becomes "dark", false becomes
                    // "light".
                    settings.Theme = darkMode ? "dark" : "light";
                }

                if (TryGetBool(app, "DevMode", out var devMode))
                {
                    settings.DevMode = devMode;
                }

                if (TryGetBool(app, "TopMost", out var topMost))
                {
                    settings.TopMost = topMost;
                }
            }

            if (TryGetSection(root, "General", out var general))
            {
                if (TryGetBool(general, "RealFlightTimes", out var realFlightTimes))
                {
                    settings.RealFlightTimes = realFlightTimes;
                }

                if (TryGetInt(general, "RealFlightTimesOffset", out var offset))
                {
                    settings.RealFlightTimesOffset = offset;
                }

                // Unlike the other fields, this overwrites the keys with an empty list when the
                // array is missing or not an array.
                settings.PushToTalkKeys = ReadStringArray(general, "PushToTalkKeys");

                if (TryGetSection(general, "PushToTalkJoystick", out var joystick))
                {
                    settings.PushToTalkJoystick = new PushToTalkJoystick
                    {
                        Buttons = ReadStringArray(joystick, "Buttons"),
                        DeviceName = TryGetString(joystick, "DeviceName", out var deviceName) ? deviceName ?? string.Empty : string.Empty
                    };
                }
            }

            if (TryGetSection(root, "Announcements", out var announcements))
            {
                if (TryGetBool(announcements, "FAAnnouncements", out var faAnnouncements))
                {
                    settings.FaAnnouncements = faAnnouncements;
                }

                if (TryGetBool(announcements, "CPAnnouncements", out var cpAnnouncements))
                {
                    settings.CpAnnouncements = cpAnnouncements;
                }

                if (TryGetBool(announcements, "WelcomeAnnouncement", out var welcome))
                {
                    // The old welcome announcement maps to the boarding setting, and below takeoff
                    // maps to taxi and landed to deboarding.
                    settings.BoardingAnnouncement = welcome;
                }

                if (TryGetBool(announcements, "PushbackAnnouncement", out var pushback))
                {
                    settings.PushbackAnnouncement = pushback;
                }

                if (TryGetBool(announcements, "TakeoffAnnouncement", out var takeoff))
                {
                    settings.TaxiAnnouncement = takeoff;
                }

                if (TryGetBool(announcements, "ClimbAnnouncement", out var climb))
                {
                    settings.ClimbAnnouncement = climb;
                }

                if (TryGetBool(announcements, "CruiseAnnouncement", out var cruise))
                {
                    settings.CruiseAnnouncement = cruise;
                }

                if (TryGetBool(announcements, "DescentAnnouncement", out var descent))
                {
                    settings.DescentAnnouncement = descent;
                }

                if (TryGetBool(announcements, "ApproachAnnouncement", out var approach))
                {
                    settings.ApproachAnnouncement = approach;
                }

                if (TryGetBool(announcements, "LandingAnnouncement", out var landing))
                {
                    settings.LandingAnnouncement = landing;
                }

                if (TryGetBool(announcements, "LandedAnnouncement", out var landed))
                {
                    settings.DeboardingAnnouncement = landed;
                }
            }

            if (TryGetSection(root, "Notifications", out var notifications))
            {
                if (TryGetBool(notifications, "ConnectedNotification", out var connected))
                {
                    settings.ConnectedNotification = connected;
                }

                if (TryGetBool(notifications, "DisconnectedNotification", out var disconnected))
                {
                    settings.DisconnectedNotification = disconnected;
                }

                if (TryGetBool(notifications, "ChatNotification", out var chat))
                {
                    settings.ChatNotification = chat;
                }

                if (TryGetBool(notifications, "FlightPhaseNotification", out var phase))
                {
                    settings.FlightPhaseNotification = phase;
                }
            }

            if (TryGetSection(root, "SimBrief", out var simBrief))
            {
                // Import the username and enable route and altitude sync.
                if (TryGetString(simBrief, "Username", out var username))
                {
                    settings.SimBriefUsername = username;
                }

                // Both sync flags are turned on whenever a SimBrief section exists, even without a
                // username.
                settings.SimBriefSyncRoute = true;
                settings.SimBriefSyncAltitude = true;
            }

            if (TryGetSection(root, "Connection", out var connection))
            {
                // The removed single-mode choice.
                if (TryGetString(connection, "ConnectionMode", out var mode))
                {
                    ApplyConnectionMode(settings, ParseConnectionMode(mode));
                }

                if (TryGetSection(connection, "UdpSettings", out var udp))
                {
                    // Address and port are filled only where no value is already set, so an
                    // existing X-Plane address or port wins.
                    if (settings.XPlaneIp == null && TryGetString(udp, "XPlaneAddress", out var ip))
                    {
                        settings.XPlaneIp = ip;
                    }

                    if (!settings.XPlanePort.HasValue && TryGetInt(udp, "XPlanePort", out var port))
                    {
                        settings.XPlanePort = port;
                    }
                }
            }

            Log.Info("Migrated legacy settings from " + path);

            // Archiving runs only after a successful import; if the parse throws, the legacy file
            // stays and is not renamed.
            ArchiveLegacyConfig(path);
        }
        catch (Exception ex)
        {
            Log.Warn("Could not migrate legacy settings from " + path, ex);
        }
    }

    /// <summary>
    /// Renames the migrated file so the migration never runs a second time and a
    /// stale legacy file can never overwrite a newer settings.json.
    /// </summary>
    private static void ArchiveLegacyConfig(string path)
    {
        try
        {
            var archived = Path.ChangeExtension(path, ".migrated.json");
            // For example config.json becomes config.migrated.json, so the existence check above
            // no longer finds it.
            File.Move(path, archived, overwrite: true);
            Log.Info("Legacy config archived as " + archived);
        }
        catch (Exception ex)
        {
            // An archive failure is only logged at debug level and does not undo the import.
            Log.Debug("Could not archive legacy config", ex);
        }
    }

    private static ConnectionMode ParseConnectionMode(string? mode)
    {
        // Case and surrounding whitespace are ignored; null or any unrecognised value falls back
        // to Automatic.
        return mode?.Trim().ToLowerInvariant() switch
        {
            "simconnect" => ConnectionMode.SimConnect,
            "fsuipc" => ConnectionMode.Fsuipc,
            "xplane" => ConnectionMode.XPlaneUdp,
            _ => ConnectionMode.Automatic
        };
    }

    /// <summary>
    /// The version-4 step: a persisted explicit <see cref="ConnectionMode"/>
    /// becomes the split connection settings, once, and is then cleared.
    /// </summary>
    private static void MigrateConnectionMode(UserSettings settings)
    {
        if (settings.ConnectionMode is not { } mode)
        {
            return;
        }

        ApplyConnectionMode(settings, mode);
        // Clearing the old field makes the conversion happen only once.
        settings.ConnectionMode = null;

        Log.Info($"Migrated ConnectionMode.{mode} to MsFs={settings.MsFsConnectionType}, XPlane={settings.XPlaneConnectionType}");
    }

    private static void ApplyConnectionMode(UserSettings settings, ConnectionMode mode)
    {
        switch (mode)
        {
            case ConnectionMode.SimConnect:
                settings.MsFsConnectionType = MsFsConnectionType.SimConnect;
                break;
            case ConnectionMode.Fsuipc:
                // Fsuipc sets both simulator families, while SimConnect and XPlaneUdp each set
                // only their own field.
                settings.MsFsConnectionType = MsFsConnectionType.Fsuipc;
                settings.XPlaneConnectionType = XPlaneConnectionType.Xpuipc;
                break;
            case ConnectionMode.XPlaneUdp:
                settings.XPlaneConnectionType = XPlaneConnectionType.XPlaneUdp;
                break;
            default:
                // Automatic leaves the split fields unchanged.
                break;
        }
    }

    private static bool TryGetSection(JsonElement parent, string name, out JsonElement section)
    {
        foreach (var property in parent.EnumerateObject())
        {
            // Names match case-insensitively and the first matching object wins; a same-named
            // non-object property is skipped.
            if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase)
                && property.Value.ValueKind == JsonValueKind.Object)
            {
                section = property.Value;
                return true;
            }
        }

        section = default;
        return false;
    }

    private static bool TryGetValue(JsonElement parent, string name, out JsonElement value)
    {
        foreach (var property in parent.EnumerateObject())
        {
            if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                value = property.Value;
                return true;
            }
        }

        value = default;
        return false;
    }

    private static bool TryGetBool(JsonElement parent, string name, out bool result)
    {
        if (TryGetValue(parent, name, out var value)
            && value.ValueKind is JsonValueKind.True or JsonValueKind.False)
        {
            result = value.GetBoolean();
            return true;
        }

        result = false;
        return false;
    }

    private static bool TryGetInt(JsonElement parent, string name, out int result)
    {
        if (TryGetValue(parent, name, out var value)
            && value.ValueKind == JsonValueKind.Number
            && value.TryGetInt32(out result))
        {
            return true;
        }

        result = 0;
        return false;
    }

    private static List<string> ReadStringArray(JsonElement parent, string name)
    {
        var result = new List<string>();
        if (!TryGetValue(parent, name, out var value) || value.ValueKind != JsonValueKind.Array)
        {
            return result;
        }

        foreach (var element in value.EnumerateArray())
        {
            // Non-string entries are dropped silently instead of failing the whole array.
            if (element.ValueKind == JsonValueKind.String && element.GetString() is { } item)
            {
                result.Add(item);
            }
        }

        return result;
    }

    private static bool TryGetString(JsonElement parent, string name, out string? result)
    {
        if (TryGetValue(parent, name, out var value) && value.ValueKind == JsonValueKind.String)
        {
            result = value.GetString();
            return true;
        }

        result = null;
        return false;
    }
}

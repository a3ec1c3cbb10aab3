using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using IxlaZa.Core.Helpers;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

/// <summary>
/// Holds one in-memory UserSettings. Setters only change that object, so nothing reaches disk until
/// SaveSettings runs.
/// </summary>
public class SettingsService : ISettingsService
{
    private static readonly log4net.ILog Log = AppLogger.For<SettingsService>();
    private static readonly string AppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BELLAVIA Connect");
    private static readonly string SettingsPath = Path.Combine(AppDataFolder, "settings.json");
    private static readonly string DefaultSoundPackPath = Path.Combine(AppDataFolder, "soundpacks");
    private UserSettings userSettings = new();
    private const string DefaultApiUrl = "https://connect.service.example/api/v1/";

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public event EventHandler<EventArgs>? SettingsChanged;

    /// <summary>
    /// The folder is created before migration and loading because the storage-location migration
    /// and the first SaveSettings both write into it.
    /// </summary>
    public SettingsService()
    {
        // Ensure folder exists early - legacy migration and the first SaveSettings
        // both write here.
        Directory.CreateDirectory(AppDataFolder);
        LegacyConfigMigrator.MigrateStorageLocation(AppDataFolder);
        LoadSettings();
    }

    public string ApiUrl
    {
        get
        {
            // Outside debug builds the override is ignored even if the settings file holds one, so
            // release builds always use the default endpoint.
            if (!BuildConfig.IsDebug || string.IsNullOrWhiteSpace(userSettings.ApiUrlOverride))
            {
                return DefaultApiUrl;
            }
            var url = userSettings.ApiUrlOverride.Trim();
            return url.EndsWith('/') ? url : url + "/";
        }
    }

    /// <summary>
    /// Reads as null and ignores writes outside debug builds, so a stored override cannot be shown
    /// or changed there.
    /// </summary>
    public string? ApiUrlOverride
    {
        get => BuildConfig.IsDebug ? userSettings.ApiUrlOverride : null;
        set
        {
            if (BuildConfig.IsDebug)
            {
                userSettings.ApiUrlOverride = value;
            }
        }
    }

    /// <summary>
    /// True when a debug override differs from the default after trimming and slash normalisation;
    /// an override equal to the default counts as not overriding.
    /// </summary>
    public bool IsUsingApiUrlOverride => ApiUrl != DefaultApiUrl;

    public string ApplicationKey => "YOUR_APPLICATION_KEY";

    public string ReverbAppKey => "YOUR_REVERB_APP_KEY";

    /// <summary>
    /// Like the API URL, a debug build honours the override in the settings file.
    /// </summary>
    public string ReverbHost => BuildConfig.IsDebug && !string.IsNullOrWhiteSpace(userSettings.ReverbHostOverride)
        ? userSettings.ReverbHostOverride.Trim()
        : "ws.service.example";

    public string? ReverbHostOverride
    {
        get => BuildConfig.IsDebug ? userSettings.ReverbHostOverride : null;
        set
        {
            if (BuildConfig.IsDebug)
            {
                userSettings.ReverbHostOverride = value;
            }
        }
    }

    public string UpdateCheckUrl => "https://updates.service.example/connect";

    public bool MinimizeMessageSeen
    {
        get => userSettings.MinimizeMessageSeen;
        set => userSettings.MinimizeMessageSeen = value;
    }

    public Theme GetTheme()
    {
        // Any stored value other than "dark", including null or unknown text, maps to Light.
        return userSettings.Theme == "dark" ? Theme.Dark : Theme.Light;
    }

    public void SetTheme(Theme theme)
    {
        userSettings.Theme = theme == Theme.Dark ? "dark" : "light";
    }

    public bool DevMode
    {
        get => userSettings.DevMode;
        set => userSettings.DevMode = value;
    }

    public bool TopMost
    {
        get => userSettings.TopMost;
        set => userSettings.TopMost = value;
    }

    public bool RealFlightTimes
    {
        get => userSettings.RealFlightTimes;
        set => userSettings.RealFlightTimes = value;
    }

    public int RealFlightTimesOffset
    {
        get => userSettings.RealFlightTimesOffset;
        set => userSettings.RealFlightTimesOffset = value;
    }

    public bool RestoreFuelOnStart
    {
        get => userSettings.RestoreFuelOnStart;
        set => userSettings.RestoreFuelOnStart = value;
    }

    public int? WindowPositionLeft
    {
        get => userSettings.WindowPositionLeft;
        set => userSettings.WindowPositionLeft = value;
    }

    public int? WindowPositionTop
    {
        get => userSettings.WindowPositionTop;
        set => userSettings.WindowPositionTop = value;
    }

    public MsFsConnectionType MsFsConnectionType
    {
        get => userSettings.MsFsConnectionType;
        set => userSettings.MsFsConnectionType = value;
    }
    public XPlaneConnectionType XPlaneConnectionType
    {
        get => userSettings.XPlaneConnectionType;
        set => userSettings.XPlaneConnectionType = value;
    }
    public bool UseXPlaneMulticast
    {
        get => userSettings.UseXPlaneMulticast;
        set => userSettings.UseXPlaneMulticast = value;
    }
    public string? XPlaneHost
    {
        get => userSettings.XPlaneIp;
        set => userSettings.XPlaneIp = value;
    }
    public int? XPlanePort
    {
        get => userSettings.XPlanePort;
        set => userSettings.XPlanePort = value;
    }
    public bool IsDiscordRichPresenceEnabled
    {
        get => userSettings.IsDiscordRpcEnabled;
        set => userSettings.IsDiscordRpcEnabled = value;
    }
    public bool IsDiscordDetailsEnabled
    {
        get => userSettings.IsDiscordDetailsEnabled;
        set => userSettings.IsDiscordDetailsEnabled = value;
    }

    /// <summary>
    /// This is the only setter here that raises SettingsChanged, so listeners hear about
    /// announcement mode changes only.
    /// </summary>
    public AnnouncementMode AnnouncementMode
    {
        get => userSettings.AnnouncementMode;
        set
        {
            userSettings.AnnouncementMode = value;
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool FaAnnouncements
    {
        get => userSettings.FaAnnouncements;
        set => userSettings.FaAnnouncements = value;
    }

    public bool CpAnnouncements
    {
        get => userSettings.CpAnnouncements;
        set => userSettings.CpAnnouncements = value;
    }

    /// <summary>
    /// Sounds without a per-phase flag report enabled, so they are never muted by this check.
    /// </summary>
    public bool IsPhaseAnnouncementEnabled(AnnouncementSound sound)
    {
        return sound switch
        {
            AnnouncementSound.Boarding => userSettings.BoardingAnnouncement,
            AnnouncementSound.Pushback => userSettings.PushbackAnnouncement,
            AnnouncementSound.Taxi => userSettings.TaxiAnnouncement,
            AnnouncementSound.Climb => userSettings.ClimbAnnouncement,
            AnnouncementSound.Cruise => userSettings.CruiseAnnouncement,
            AnnouncementSound.Descent => userSettings.DescentAnnouncement,
            AnnouncementSound.Approach => userSettings.ApproachAnnouncement,
            AnnouncementSound.Landing => userSettings.LandingAnnouncement,
            AnnouncementSound.Unloading => userSettings.DeboardingAnnouncement,
            _ => true
        };
    }

    /// <summary>
    /// Sounds without a per-phase flag are logged and otherwise ignored; no value is stored for
    /// them.
    /// </summary>
    public void SetPhaseAnnouncementEnabled(AnnouncementSound sound, bool enabled)
    {
        switch (sound)
        {
            case AnnouncementSound.Boarding:
                userSettings.BoardingAnnouncement = enabled;
                break;
            case AnnouncementSound.Pushback:
                userSettings.PushbackAnnouncement = enabled;
                break;
            case AnnouncementSound.Taxi:
                userSettings.TaxiAnnouncement = enabled;
                break;
            case AnnouncementSound.Climb:
                userSettings.ClimbAnnouncement = enabled;
                break;
            case AnnouncementSound.Cruise:
                userSettings.CruiseAnnouncement = enabled;
                break;
            case AnnouncementSound.Descent:
                userSettings.DescentAnnouncement = enabled;
                break;
            case AnnouncementSound.Approach:
                userSettings.ApproachAnnouncement = enabled;
                break;
            case AnnouncementSound.Landing:
                userSettings.LandingAnnouncement = enabled;
                break;
            case AnnouncementSound.Unloading:
                userSettings.DeboardingAnnouncement = enabled;
                break;
            default:
                Log.Warn($"Unhandled announcement sound: {sound}");
                break;
        }
    }

    /// <summary>
    /// The stored list itself is returned, so callers that mutate it change the settings without a
    /// setter call.
    /// </summary>
    public List<string> PushToTalkKeys
    {
        get => userSettings.PushToTalkKeys;
        set => userSettings.PushToTalkKeys = value;
    }

    public PushToTalkJoystick PushToTalkJoystick
    {
        get => userSettings.PushToTalkJoystick;
        set => userSettings.PushToTalkJoystick = value;
    }

    public bool ConnectedNotification
    {
        get => userSettings.ConnectedNotification;
        set => userSettings.ConnectedNotification = value;
    }

    public bool DisconnectedNotification
    {
        get => userSettings.DisconnectedNotification;
        set => userSettings.DisconnectedNotification = value;
    }

    public bool ChatNotification
    {
        get => userSettings.ChatNotification;
        set => userSettings.ChatNotification = value;
    }

    public bool FlightPhaseNotification
    {
        get => userSettings.FlightPhaseNotification;
        set => userSettings.FlightPhaseNotification = value;
    }

    public string? SimBriefUsername
    {
        get => userSettings.SimBriefUsername;
        set => userSettings.SimBriefUsername = value;
    }

    public bool SimBriefSyncRoute
    {
        get => userSettings.SimBriefSyncRoute;
        set => userSettings.SimBriefSyncRoute = value;
    }

    public bool SimBriefSyncAltitude
    {
        get => userSettings.SimBriefSyncAltitude;
        set => userSettings.SimBriefSyncAltitude = value;
    }

    public string? TimetableStartPreference
    {
        get => userSettings.TimetableStartPreference;
        set => userSettings.TimetableStartPreference = value;
    }

    public int Volume
    {
        get => userSettings.Volume;
        set => userSettings.Volume = value;
    }
    public string? PlaybackDevice
    {
        get => userSettings.PlaybackDevice;
        set => userSettings.PlaybackDevice = value;
    }
    /// <summary>
    /// An empty or whitespace custom path falls back to the default sound pack folder, so the
    /// getter never returns null.
    /// </summary>
    public string? CustomSoundPackPath
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(userSettings.CustomSoundPackPath))
            {
                return userSettings.CustomSoundPackPath;
            }
            return DefaultSoundPackPath;
        }
        // Storing the default path as null keeps the file free of a machine-specific default and
        // lets the default follow the AppData location.
        set => userSettings.CustomSoundPackPath = value == DefaultSoundPackPath ? null : value;
    }
    public string? GetSoundPack(Airline airline)
    {
        return userSettings.CustomSoundPacks.TryGetValue(airline.Id, out var result) ? result : null;
    }
    /// <summary>
    /// A null or whitespace pack removes the airline's entry, so GetSoundPack then returns null
    /// rather than an empty string.
    /// </summary>
    public void SetSoundPack(Airline airline, string? soundPack)
    {
        if (string.IsNullOrWhiteSpace(soundPack))
        {
            userSettings.CustomSoundPacks.Remove(airline.Id);
        }
        else
        {
            userSettings.CustomSoundPacks[airline.Id] = soundPack;
        }
    }
    /// <summary>
    /// A missing file or a JSON "null" yields fresh defaults; a read or parse error is logged and
    /// also yields defaults, and the bad file stays on disk until the next save overwrites it.
    /// </summary>
    public void LoadSettings()
    {
        try
        {
            userSettings = File.Exists(SettingsPath)
                ? JsonSerializer.Deserialize<UserSettings>(File.ReadAllText(SettingsPath), JsonOptions) ?? new()
                : new();
        }
        catch (Exception e)
        {
            Log.Error("Failed to load settings from " + SettingsPath, e);
            LoadDefaults();
        }
        // Migration runs on whatever was loaded, defaults included, and the file is rewritten only
        // when the migrator reports a change.
        if (LegacyConfigMigrator.Migrate(userSettings))
        {
            SaveSettings();
        }
    }

    /// <summary>
    /// Failures are logged and swallowed, so callers cannot tell whether the write succeeded.
    /// </summary>
    public void SaveSettings()
    {
        try
        {
            Directory.CreateDirectory(AppDataFolder);
            File.WriteAllText(SettingsPath, JsonSerializer.Serialize(userSettings, JsonOptions));
        }
        catch (Exception e)
        {
            Log.Error("Failed to save settings to " + SettingsPath, e);
        }
    }
    private void LoadDefaults()
    {
        userSettings = new UserSettings();
    }
}

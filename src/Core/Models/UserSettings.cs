/*
 * Stores the user's preferences: theme and window position, developer API overrides, simulator
 * connection choices, Discord presence, push-to-talk, cabin announcements, sound output,
 * notifications, SimBrief options and the timetable start preference. Most toggles default to true
 * and the collections start empty, so a new instance already carries usable defaults.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models;

public class UserSettings
{
    /// <summary>
    /// SettingsVersion has no initializer, so it starts at 0 on a new instance.
    /// </summary>
    public int SettingsVersion { get; set; }
    public string Theme { get; set; } = "light";
    /// <summary>
    /// Both window coordinates stay null until a position is stored.
    /// </summary>
    public int? WindowPositionLeft { get; set; }
    public int? WindowPositionTop { get; set; }
    public bool DevMode { get; set; }
    public string? ApiUrlOverride { get; set; }
    public string? ReverbHostOverride { get; set; }
    public bool TopMost { get; set; }
    public bool MinimizeMessageSeen { get; set; }
    /// <summary>
    /// The offset defaults to 0, while RealFlightTimes itself is on by default.
    /// </summary>
    public int RealFlightTimesOffset { get; set; }
    public bool RealFlightTimes { get; set; } = true;
    public bool RestoreFuelOnStart { get; set; } = true;
    /// <summary>
    /// The two simulator connection type properties have no initializer and take the enum's zero
    /// value. ConnectionMode is nullable and starts as null.
    /// </summary>
    public MsFsConnectionType MsFsConnectionType { get; set; }
    public XPlaneConnectionType XPlaneConnectionType { get; set; }
    public ConnectionMode? ConnectionMode { get; set; }
    public bool UseXPlaneMulticast { get; set; }
    /// <summary>
    /// The X-Plane address and port stay null until they are set.
    /// </summary>
    public string? XPlaneIp { get; set; }
    public int? XPlanePort { get; set; }
    public bool IsDiscordRpcEnabled { get; set; } = true;
    public bool IsDiscordDetailsEnabled { get; set; } = true;
    public List<string> PushToTalkKeys { get; set; } = [];
    /// <summary>
    /// A new PushToTalkJoystick is created so this property is not null on a fresh instance.
    /// </summary>
    public PushToTalkJoystick PushToTalkJoystick { get; set; } = new();
    /// <summary>
    /// Announcements default to the Airline mode, and each announcement toggle below starts on.
    /// </summary>
    public AnnouncementMode AnnouncementMode { get; set; } = AnnouncementMode.Airline;
    public bool FaAnnouncements { get; set; } = true;
    public bool CpAnnouncements { get; set; } = true;
    public bool BoardingAnnouncement { get; set; } = true;
    public bool PushbackAnnouncement { get; set; } = true;
    public bool TaxiAnnouncement { get; set; } = true;
    public bool ClimbAnnouncement { get; set; } = true;
    public bool CruiseAnnouncement { get; set; } = true;
    public bool DescentAnnouncement { get; set; } = true;
    public bool ApproachAnnouncement { get; set; } = true;
    public bool LandingAnnouncement { get; set; } = true;
    public bool DeboardingAnnouncement { get; set; } = true;
    public string? PlaybackDevice { get; set; }
    /// <summary>
    /// Volume defaults to 100, and no range is enforced here.
    /// </summary>
    public int Volume { get; set; } = 100;
    /// <summary>
    /// An integer-keyed map of sound pack strings, initialized empty with a collection expression.
    /// </summary>
    public Dictionary<int, string> CustomSoundPacks { get; set; } = [];
    public string? CustomSoundPackPath { get; set; }

    // Notification toggles
    public bool ConnectedNotification { get; set; } = true;
    public bool DisconnectedNotification { get; set; } = true;
    public bool ChatNotification { get; set; } = true;
    public bool FlightPhaseNotification { get; set; } = true;

    /// <summary>
    /// The SimBrief username starts as null, while route and altitude sync both default to on.
    /// </summary>
    public string? SimBriefUsername { get; set; }
    public bool SimBriefSyncRoute { get; set; } = true;
    public bool SimBriefSyncAltitude { get; set; } = true;

    /// <summary>
    /// Nullable string that stays null until a timetable start preference is chosen.
    /// </summary>
    public string? TimetableStartPreference { get; set; }
}

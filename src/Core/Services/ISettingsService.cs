/*
 * Application settings contract. Read-only connection values (API URL, application key, Reverb
 * host and update URL) sit alongside user preferences for the window, flight times, Discord,
 * push-to-talk, simulator connectors, announcements, sound, notifications and SimBrief.
 * ApiUrlOverride and ReverbHostOverride are writable beside their read-only counterparts, and
 * IsUsingApiUrlOverride reports whether the API override is in use. LoadSettings and SaveSettings
 * move values to and from storage, and SettingsChanged signals updates.
 */
using System;
using System.Collections.Generic;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

public interface ISettingsService
{
    string ApiUrl { get; }

    string? ApiUrlOverride { get; set; }

    bool IsUsingApiUrlOverride { get; }

    string ApplicationKey { get; }

    string ReverbAppKey { get; }

    string ReverbHost { get; }

    /// <summary>
    /// Like ApiUrlOverride: read and written only in debug builds.
    /// </summary>
    string? ReverbHostOverride { get; set; }

    string UpdateCheckUrl { get; }

    Theme GetTheme();

    void SetTheme(Theme theme);

    bool DevMode { get; set; }

    bool TopMost { get; set; }

    bool MinimizeMessageSeen { get; set; }

    /// <summary>
    /// Nullable, so a missing saved position can be told apart from a real position of zero.
    /// </summary>
    int? WindowPositionLeft { get; set; }

    int? WindowPositionTop { get; set; }

    bool RealFlightTimes { get; set; }

    int RealFlightTimesOffset { get; set; }

    bool RestoreFuelOnStart { get; set; }

    bool IsDiscordRichPresenceEnabled { get; set; }

    bool IsDiscordDetailsEnabled { get; set; }

    List<string> PushToTalkKeys { get; set; }

    PushToTalkJoystick PushToTalkJoystick { get; set; }

    MsFsConnectionType MsFsConnectionType { get; set; }

    XPlaneConnectionType XPlaneConnectionType { get; set; }

    bool UseXPlaneMulticast { get; set; }

    string XPlaneHost { get; set; }

    int? XPlanePort { get; set; }

    AnnouncementMode AnnouncementMode { get; set; }

    bool FaAnnouncements { get; set; }  
    
    bool CpAnnouncements { get; set; }

    /// <summary>
    /// Each AnnouncementSound value has its own switch, read and written through this method pair
    /// rather than through separate properties.
    /// </summary>
    bool IsPhaseAnnouncementEnabled(AnnouncementSound sound);

    void SetPhaseAnnouncementEnabled(AnnouncementSound sound, bool enabled);

    int Volume { get; set; }

    string? PlaybackDevice { get; set; }

    string? CustomSoundPackPath { get; set; }

    /// <summary>
    /// The sound pack is keyed by airline, so switching airline changes which pack GetSoundPack
    /// returns; the result may be null.
    /// </summary>
    string? GetSoundPack(Airline airline);

    void SetSoundPack(Airline airline, string soundPack);

    bool ConnectedNotification { get; set; }

    bool DisconnectedNotification { get; set; }

    bool ChatNotification { get; set; }

    bool FlightPhaseNotification { get; set; }

    string SimBriefUsername { get; set; }

    bool SimBriefSyncRoute { get; set; }

    bool SimBriefSyncAltitude { get; set; }

    string TimetableStartPreference { get; set; }

    event EventHandler<EventArgs> SettingsChanged;

    void LoadSettings();

    void SaveSettings();
}

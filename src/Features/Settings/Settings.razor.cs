/*
 * Holds the settings page's handlers: each control's change goes into the settings service and,
 * for theme, top-most, volume and device, straight to the service that uses it. Sound packs are
 * listed from the custom folder for the pilot's airline and listed again when a new folder is
 * picked. Save writes the settings and reapplies the Discord connection.
 */
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Settings;

/// <summary>
/// The settings the program reads. Theme, top-most, volume and device apply at once; Save writes
/// them all and applies the Discord switches.
/// </summary>
public partial class Settings : ComponentBase
{
    [Inject] private ISettingsService SettingsService { get; set; } = null!;
    [Inject] private ThemeService ThemeService { get; set; } = null!;
    [Inject] private ISoundService SoundService { get; set; } = null!;
    [Inject] private ISoundPackService SoundPackService { get; set; } = null!;
    [Inject] private IWindowService WindowService { get; set; } = null!;
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;

    private bool _dark;
    private bool _saved;
    private List<PlaybackDevice> _devices = [];
    private List<string> _soundPacks = [];

    protected override void OnInitialized()
    {
        _dark = ThemeService.IsDark;
        _devices = SoundService.GetDevices();
        LoadSoundPacks();
    }

    private void LoadSoundPacks()
    {
        // Packs are listed only with a signed-in pilot's airline and a custom folder set;
        // otherwise the list is empty.
        _soundPacks = ApplicationService.Pilot?.Airline is { } airline && SettingsService.CustomSoundPackPath is { } path
            ? SoundPackService.GetSoundPacks(path, airline)
            : [];
    }

    private void SetDark(bool dark)
    {
        _dark = dark;
        SettingsService.SetTheme(dark ? Theme.Dark : Theme.Light);
        ThemeService.SetDark(dark);
    }

    private void SetTopMost(bool topMost)
    {
        SettingsService.TopMost = topMost;
        WindowService.SetTopMost(topMost);
    }

    private void ApplyVolume()
    {
        // The setting is in percent and the sound service takes a fraction: 75 becomes 0.75f, the
        // f keeping it from integer division.
        SoundService.Volume = SettingsService.Volume / 100f;
    }

    private void SetDevice(string? name)
    {
        // An empty choice is stored as null, meaning the default device; a name not found among
        // the listed devices also falls back to the default.
        SettingsService.PlaybackDevice = string.IsNullOrEmpty(name) ? null : name;
        if (_devices.FirstOrDefault(d => d.Name == name) is { } device)
        {
            SoundService.SetDevice(device);
        }
        else
        {
            SoundService.SetDefaultDevice();
        }
    }

    private async Task BrowseFolder()
    {
        // A null answer, as a host without a folder picker gives, leaves the path and the pack
        // list unchanged.
        if (await WindowService.BrowseFolderAsync(SettingsService.CustomSoundPackPath) is { } folder)
        {
            SettingsService.CustomSoundPackPath = folder;
            LoadSoundPacks();
        }
    }

    private void Save()
    {
        SettingsService.SaveSettings();
        // Applied after saving, so the Discord switches take effect with the values just written.
        ApplicationService.UpdateDiscordConnection();
        _saved = true;
    }
}

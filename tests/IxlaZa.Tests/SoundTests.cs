/*
 * Tests sound playback with the program running against the API server, on ALSA's null device so
 * no sound card is needed. One test pushes a notification and waits for the sound service's state
 * events to show playing and then stopped. The other reads log4net's captured messages to check
 * where the boarding announcement is taken from in each announcement mode.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Notifications;
using IxlaZa.Core.Services;
using IxlaZa.XPlane;

namespace IxlaZa.Tests;

public class SoundTests : ProgramWithServer
{
    /// <summary>ALSA's null device: the one playback device on a machine without a sound card.</summary>
    private const string DiscardDevice = "Discard all samples (playback) or generate zero samples (capture)";

    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        // Set before the program starts, so the sound service can open this device; the first test
        // waits for GetDevice to report it.
        Services.GetRequiredService<ISettingsService>().PlaybackDevice = DiscardDevice;
    }

    [Fact]
    public async Task NotificationPlaysItsSoundToTheEndOnTheChosenDevice()
    {
        var sound = Services.GetRequiredService<ISoundService>();
        var states = new List<SoundEventArgs>();
        sound.StateChanged += (_, e) => states.Add(e);
        Services.StartIxlaZa();
        await TestHost.Until(() => sound.GetDevice()?.Name == DiscardDevice);

        Services.GetRequiredService<NotificationService>().Push("Chat", "Hello");

        // Playing, then ended by itself.
        await TestHost.Until(() => states.Count >= 2 && !states[^1].IsPlaying && states[^2].IsPlaying);
        Assert.Contains(sound.GetDevices(), d => d.Name == DiscardDevice);
    }

    [Theory]
    [InlineData(AnnouncementMode.Airline, "Source=url | Path=http://127.0.0.1")]
    [InlineData(AnnouncementMode.CustomFirst, "Source=file | Path=CUSTOM")]
    [InlineData(AnnouncementMode.Custom, "Source=file | Path=BUNDLED")]
    public async Task BoardingAnnouncementComesFromTheChosenSource(AnnouncementMode mode, string expected)
    {
        var log = new MemoryAppender();
        // A MemoryAppender on the root repository keeps the rendered log lines, which are where
        // the test reads the source that was played.
        BasicConfigurator.Configure(LogManager.GetRepository(), log);
        var settings = Services.GetRequiredService<ISettingsService>();
        settings.AnnouncementMode = mode;
        var custom = Directory.CreateTempSubdirectory().FullName;
        settings.CustomSoundPackPath = custom;
        using var xplane = new XPlaneStandIn(0);
        settings.XPlanePort = xplane.Port;
        var application = await TestHost.BookNwa101(Services);
        // Only CustomFirst gets a pack, a folder named for the airline holding boarding.wav copied
        // from the bundled ding. Custom mode keeps an empty folder and is expected to use the
        // bundled announcements.
        if (mode == AnnouncementMode.CustomFirst)
        {
            var pack = Directory.CreateDirectory(Path.Combine(custom, "1 - Northwind Airways", "Northwind crew")).FullName;
            File.Copy(Path.Combine("Sounds", "ding.wav"), Path.Combine(pack, "boarding.wav"));
            settings.SetSoundPack(application.Pilot!.Airline, "Northwind crew");
        }

        Services.StartIxlaZa();

        var played = () => log.GetEvents().Select(e => e.RenderedMessage).FirstOrDefault(m => m?.Contains("Phase=Boarding") == true);
        await TestHost.Until(() => played() != null);
        Assert.Contains(expected.Replace("CUSTOM", custom).Replace("BUNDLED", Core.Helpers.BundledAnnouncements.Directory), played());
        ((log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository()).Root.RemoveAppender(log);
    }
}

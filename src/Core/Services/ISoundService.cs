/*
 * Audio playback contract. Init sets the device by name and the volume; sounds then play from a
 * URL, a file or a stream, and can be stopped, paused or resumed. StateChanged reports playback
 * changes. Note that Volume is a float while Init takes an int.
 */
using System;
using System.Collections.Generic;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Events;

namespace IxlaZa.Core.Services;

public interface ISoundService
{
    event EventHandler<SoundEventArgs> StateChanged;

    void Init(string? playbackDeviceName, int volume);

    void PlaySoundFromUrl(string url);

    void PlaySoundFromFile(string path);

    void PlaySound(Stream soundStream);

    void Stop();

    void Pause();

    void Resume();

    float Volume { get; set; }

    List<PlaybackDevice> GetDevices();

    PlaybackDevice GetDevice();

    void SetDevice(PlaybackDevice device);

    void SetDefaultDevice();
}

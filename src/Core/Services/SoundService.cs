/*
 * Plays one sound at a time, from a URL, a file or a caller's stream, and switches playback
 * devices. Every command becomes an Action on a blocking queue, and a single background thread
 * runs those actions in order. Init must run first: until it creates the engine, format and
 * device, the play and device commands return without effect. Each play stops and disposes
 * whatever is tracked before starting a new player, and a player's end callback goes back through
 * the queue to clean up. StateChanged is raised on the worker thread, and Dispose drains the queue
 * before releasing the device and engine.
 */
using SoundFlow.Abstracts;
using SoundFlow.Abstracts.Devices;
using SoundFlow.Backends.MiniAudio;
using SoundFlow.Components;
using SoundFlow.Enums;
using SoundFlow.Interfaces;
using SoundFlow.Providers;
using SoundFlow.Structs;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Events;

namespace IxlaZa.Core.Services
{
    /// <summary>
    /// Sound service that funnels playback and device changes through a single dedicated worker thread
    /// so concurrent callers cannot race the audio engine, components, or state events.
    /// </summary>
    public class SoundService : ISoundService, IDisposable
    {
        private static readonly log4net.ILog Log = AppLogger.For<SoundService>();

        /// <summary>
        /// The only consumer of the queue, so every engine, device and provider change made by the
        /// Queue* methods happens on this thread.
        /// </summary>
        private readonly Thread workerThread;
        /// <summary>
        /// Unbounded first-in first-out list of commands; CompleteAdding in Dispose lets WorkerLoop
        /// finish after running whatever is already queued.
        /// </summary>
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        /// <summary>
        /// Maps each started player to the data provider feeding it, so stopping and end of
        /// playback can dispose that provider; while an entry exists, that player is still the
        /// current one.
        /// </summary>
        private readonly ConcurrentDictionary<SoundComponent, ISoundDataProvider> soundDataProviders = new ConcurrentDictionary<SoundComponent, ISoundDataProvider>();

        private MiniAudioEngine? audioEngine;
        private AudioPlaybackDevice? playbackDevice;
        /// <summary>
        /// Set by QueueInit; while it is null, every play and device command returns early.
        /// </summary>
        private AudioFormat? audioFormat;
        private HttpClient? httpClient;
        /// <summary>
        /// Once set, Enqueue drops new commands and a second Dispose call returns at once.
        /// </summary>
        private bool disposed;

        public event EventHandler<SoundEventArgs>? StateChanged;

        public SoundService()
        {
            // A background thread, so a service that is never disposed does not keep the process
            // alive; once started here, it waits on the empty queue until the first command
            // arrives.
            workerThread = new Thread(WorkerLoop)
            {
                IsBackground = true,
                Name = "SoundThread"
            };
            workerThread.Start();
        }

        public void Init(string playbackDeviceName, int volume)
        {
            // Returns at once and the device is opened later on the worker; because the queue is
            // first-in first-out, a play enqueued right after Init still runs after it.
            Enqueue(() => QueueInit(playbackDeviceName, volume));
        }

        public void PlaySoundFromUrl(string url)
        {
            Enqueue(() => QueuePlaySoundFromUrl(url));
        }

        public void PlaySoundFromFile(string path)
        {
            Enqueue(() => QueuePlaySoundFromFile(path));
        }

        public void PlaySound(Stream soundStream)
        {
            Enqueue(() => QueuePlaySound(soundStream));
        }

        public void Play(string fileName, int priority = 1)
        {
            // Resolved against the process's current directory, e.g. Play("ding.wav") opens
            // Sounds/ding.wav with the platform's separator.
            string path = Path.Combine("Sounds", fileName);
            Enqueue(() => QueuePlaySoundFromFile(path));
        }

        public void Stop()
        {
            Enqueue(QueueStop);
        }

        public void Pause()
        {
            Enqueue(QueuePause);
        }

        public void Resume()
        {
            Enqueue(QueueResume);
        }

        /// <summary>
        /// Read and written on the caller's thread, not through the queue. It returns 0 and ignores
        /// writes until Init has opened a device, and it uses the mixer's scale, so an Init volume
        /// of 75 reads back as 0.75.
        /// </summary>
        public float Volume
        {
            get => playbackDevice?.MasterMixer.Volume ?? 0f;
            set
            {
                if (playbackDevice != null)
                {
                    playbackDevice.MasterMixer.Volume = value;
                }
            }
        }

        /// <summary>
        /// Returns an empty list until Init has created the engine; each entry copies only the name
        /// and the default flag.
        /// </summary>
        public List<PlaybackDevice> GetDevices()
        {
            if (audioEngine == null)
            {
                return new List<PlaybackDevice>();
            }
            return audioEngine.PlaybackDevices.Select(d => new PlaybackDevice { Name = d.Name, IsDefault = d.IsDefault }).ToList();
        }

        public PlaybackDevice? GetDevice()
        {
            // Null before Init, or when the device reports no info.
            if (playbackDevice == null || !playbackDevice.Info.HasValue)
            {
                return null;
            }
            DeviceInfo info = playbackDevice.Info.Value;
            return new PlaybackDevice { Name = info.Name, IsDefault = info.IsDefault };
        }

        public void SetDevice(PlaybackDevice device)
        {
            Enqueue(() => QueueSetDevice(device));
        }

        public void SetDefaultDevice()
        {
            Enqueue(QueueSetDefaultDevice);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            // Stop accepting new items, then drain whatever is currently queued so in-flight
            // playback callbacks finish before we tear the engine down.
            try
            {
                queue.CompleteAdding();
                // Blocks until WorkerLoop has run every action already queued and left its loop,
                // so the cleanup below no longer competes with the worker.
                workerThread.Join();
            }
            catch (Exception ex)
            {
                Log.Error("Error shutting down sound worker thread", ex);
            }

            try
            {
                // Runs on the disposing thread after the worker has exited, so the final idle
                // event is raised here and not on the worker.
                StopAndDisposeOldStreams();
                playbackDevice?.Stop();
                playbackDevice?.Dispose();
                audioEngine?.Dispose();
                httpClient?.Dispose();
                queue.Dispose();
            }
            catch (Exception ex)
            {
                Log.Error("Error disposing sound service", ex);
            }

            GC.SuppressFinalize(this);
        }

        private void WorkerLoop()
        {
            // Blocks while the queue is empty, and ends only after CompleteAdding has been called
            // and the queue has drained.
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // Logged and swallowed, so one failing command does not end the loop and
                    // strand the commands after it.
                    Log.Error("Error in sound worker thread", ex);
                }
            }
        }

        private void Enqueue(Action action)
        {
            // Calls made after Dispose do nothing, and that includes end-of-playback callbacks
            // from players that are still finishing.
            if (disposed || queue.IsAddingCompleted)
            {
                return;
            }
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // Worker was drained during shutdown; drop silently.
            }
        }

        private void QueueInit(string playbackDeviceName, int volume)
        {
            Log.Info("Initialize audio engine");
            try
            {
                // Reassigned on every Init, while the HTTP client and engine below are created
                // only on the first successful call.
                audioFormat = AudioFormat.DvdHq;
                httpClient ??= new HttpClient();
                audioEngine ??= new MiniAudioEngine();
            }
            catch (Exception ex)
            {
                Log.Error("Unable to initialize audio engine", ex);
                return;
            }

            if (audioEngine == null || audioFormat == null)
            {
                return;
            }

            try
            {
                // Matches the name exactly and case-sensitively; when nothing matches, null is
                // passed to InitializePlaybackDevice as the device info.
                DeviceInfo? targetDeviceInfo = audioEngine.PlaybackDevices
                    .Select(d => (DeviceInfo?)d)
                    .FirstOrDefault(d => string.Equals(d?.Name, playbackDeviceName, StringComparison.Ordinal));

                // A repeated Init replaces the device, so the one opened before is released first.
                playbackDevice?.Stop();
                playbackDevice?.Dispose();
                playbackDevice = audioEngine.InitializePlaybackDevice(targetDeviceInfo, audioFormat.Value);
                // Callers give 0–100 and the mixer takes a fraction, so 75 becomes 0.75.
                playbackDevice.MasterMixer.Volume = volume / 100f;
                playbackDevice.Start();
            }
            catch (Exception ex)
            {
                // Deliberately caught here: SoundFlow failures must never crash the host.
                Log.Error("Unable to initialize playback device", ex);
            }
        }

        private void QueuePlaySoundFromUrl(string url)
        {
            if (audioEngine == null || playbackDevice == null || audioFormat == null)
            {
                return;
            }
            Log.Debug($"Playing file {url}");
            try
            {
                // Stopping first keeps only one tracked sound at a time, and it reports idle
                // before PlaySound reports playing.
                StopAndDisposeOldStreams();
                ISoundDataProvider provider = new NetworkDataProvider(audioEngine, audioFormat.Value, url);
                PlaySound(provider);
            }
            catch (Exception ex)
            {
                // Deliberately caught here: SoundFlow failures must never crash the host.
                Log.Error($"Error playing file {url}", ex);
            }
        }

        private void QueuePlaySoundFromFile(string path)
        {
            if (audioEngine == null || playbackDevice == null || audioFormat == null)
            {
                return;
            }
            Log.Debug($"Playing file {path}");
            try
            {
                StopAndDisposeOldStreams();
                // The file stream is handed to the provider, which disposes it when the sound ends
                // or is stopped; a file the provider refuses is closed here.
                var stream = File.OpenRead(path);
                ISoundDataProvider provider;
                try { provider = new StreamDataProvider(audioEngine, audioFormat.Value, stream); }
                catch { stream.Dispose(); throw; }
                PlaySound(provider);
            }
            catch (Exception ex)
            {
                Log.Error($"Error playing file {path}", ex);
            }
        }

        private void QueuePlaySound(Stream soundStream)
        {
            if (audioEngine == null || playbackDevice == null || audioFormat == null)
            {
                return;
            }
            try
            {
                StopAndDisposeOldStreams();
                ISoundDataProvider provider = new StreamDataProvider(audioEngine, audioFormat.Value, soundStream);
                PlaySound(provider);
            }
            catch (Exception ex)
            {
                Log.Error("Error playing stream", ex);
            }
        }

        private void PlaySound(ISoundDataProvider soundDataProvider)
        {
            if (audioEngine == null || playbackDevice == null)
            {
                return;
            }

            // For a play command, listeners see idle from StopAndDisposeOldStreams and then this
            // playing state.
            RaiseStateChanged(isPlaying: true, isPaused: false);

            var player = new SoundPlayer(audioEngine, playbackDevice.Format, soundDataProvider);
            // The player is always a new key, so TryAdd succeeds; this entry is what lets
            // StopAndDisposeOldStreams and QueuePlaybackEnded find the provider and dispose it.
            soundDataProviders.TryAdd(player, soundDataProvider);

            // Subscribed before Play so that an immediate end is not missed; the handler itself
            // only enqueues work.
            player.PlaybackEnded += Player_PlaybackEnded;

            playbackDevice.MasterMixer.AddComponent(player);
            player.Play();
        }

        private void QueueStop()
        {
            try
            {
                StopAndDisposeOldStreams();
            }
            catch (Exception ex)
            {
                Log.Error("Error disposing old streams", ex);
            }
        }

        private void QueuePause()
        {
            // Treats the first mixer component as the current player; if that component is not a
            // SoundPlayer, the call does nothing.
            if (playbackDevice?.MasterMixer.Components.FirstOrDefault() is not SoundPlayer soundPlayer)
            {
                return;
            }
            // Only a sound that is playing gets paused, and the state event is raised before Pause
            // is called.
            if (soundPlayer.State != PlaybackState.Playing)
            {
                return;
            }

            RaiseStateChanged(isPlaying: false, isPaused: true);
            soundPlayer.Pause();
        }

        private void QueueResume()
        {
            if (playbackDevice?.MasterMixer.Components.FirstOrDefault() is not SoundPlayer soundPlayer)
            {
                return;
            }
            // Only a paused sound resumes; a stopped or ended sound stays as it is.
            if (soundPlayer.State != PlaybackState.Paused)
            {
                return;
            }

            RaiseStateChanged(isPlaying: true, isPaused: false);
            soundPlayer.Play();
        }

        private void StopAndDisposeOldStreams()
        {
            // Snapshot the keys before removing entries while iterating.
            foreach (SoundComponent soundComponent in soundDataProviders.Keys.ToList())
            {
                // Only components that implement ISoundPlayer are stopped, but every tracked
                // component is removed from the mixer.
                if (soundComponent is ISoundPlayer soundPlayer)
                {
                    soundPlayer.Stop();
                }

                playbackDevice?.MasterMixer.RemoveComponent(soundComponent);

                // Once the entry is removed, a later QueuePlaybackEnded for this player does
                // nothing beyond removing it from the mixer.
                if (soundDataProviders.TryRemove(soundComponent, out ISoundDataProvider? provider) && provider != null)
                {
                    provider.Dispose();
                }
            }

            // Raised even when nothing was tracked, so every play, stop and Dispose reports idle
            // at least once.
            RaiseStateChanged(isPlaying: false, isPaused: false);
        }

        private void Player_PlaybackEnded(object? sender, EventArgs e)
        {
            // Re-enter the worker thread instead of mutating shared state on the audio callback.
            if (sender is not SoundComponent player)
            {
                // Only a SoundComponent can be a key in soundDataProviders, so any other sender is
                // ignored.
                return;
            }
            Enqueue(() => QueuePlaybackEnded(player));
        }

        private void QueuePlaybackEnded(SoundComponent player)
        {
            playbackDevice?.MasterMixer.RemoveComponent(player);
            // Idle is reported only for a player still tracked: a stopped one was replaced, and the
            // stop already reported it.
            if (soundDataProviders.TryRemove(player, out ISoundDataProvider? provider) && provider != null)
            {
                provider.Dispose();
                RaiseStateChanged(isPlaying: false, isPaused: false);
            }
        }

        private void QueueSetDevice(PlaybackDevice device)
        {
            if (audioEngine == null || audioFormat == null)
            {
                return;
            }
            // Matches exactly and case-sensitively against the engine's current device list, so
            // "Speakers" does not match "speakers" and the request is only logged.
            DeviceInfo? request = audioEngine.PlaybackDevices
                .Select(d => (DeviceInfo?)d)
                .FirstOrDefault(d => string.Equals(d?.Name, device.Name, StringComparison.Ordinal));

            if (request == null)
            {
                Log.Warn($"Playback device '{device.Name}' was not found");
                return;
            }

            SwitchOrInitDevice(request.Value);
        }

        private void QueueSetDefaultDevice()
        {
            if (audioEngine == null || audioFormat == null)
            {
                return;
            }
            DeviceInfo? request = audioEngine.PlaybackDevices
                .Select(d => (DeviceInfo?)d)
                .FirstOrDefault(d => d != null && d.Value.IsDefault);

            // If no device is flagged as default, the current device stays and nothing is logged.
            if (request == null)
            {
                return;
            }

            SwitchOrInitDevice(request.Value);
        }

        private void SwitchOrInitDevice(DeviceInfo deviceInfo)
        {
            if (audioEngine == null || audioFormat == null)
            {
                return;
            }
            try
            {
                // An open device is stopped, switched through the engine and restarted, and the
                // device that SwitchDevice returns replaces the field.
                if (playbackDevice != null)
                {
                    playbackDevice.Stop();
                    playbackDevice = audioEngine.SwitchDevice(playbackDevice, deviceInfo);
                    playbackDevice.Start();
                }
                else
                {
                    // Reached when Init created the engine but did not open a device, for example
                    // because opening it threw; this path opens one with the stored format.
                    playbackDevice = audioEngine.InitializePlaybackDevice(deviceInfo, audioFormat.Value);
                    playbackDevice.Start();
                }
            }
            catch (Exception ex)
            {
                // Deliberately caught here: SoundFlow failures must never crash the host.
                Log.Error("Unable to initialize playback device", ex);
            }
        }

        private void RaiseStateChanged(bool isPlaying, bool isPaused)
        {
            // Handlers run synchronously on the raising thread, which is usually the worker, so a
            // slow handler delays the sound commands waiting in the queue.
            StateChanged?.Invoke(this, new SoundEventArgs { IsPlaying = isPlaying, IsPaused = isPaused });
        }
    }
}

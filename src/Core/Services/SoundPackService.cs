/*
 * Finds announcement audio under a sound pack root. Each airline has one folder named from its id
 * and name, and each subfolder of that folder is a pack. The public GetSound maps an announcement
 * to a base file name, and the private overload resolves the pack and the extension to a full
 * path, returning null when nothing matches. Directory creation and pack listing log errors
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services
{
    public class SoundPackService : ISoundPackService
    {
        private static readonly ILog Log = AppLogger.For<SoundPackService>();

        /// <summary>
        /// Creates the root only when nothing exists at the path; any failure is logged and
        /// swallowed.
        /// </summary>
        public void CreateSoundPackDirectory(string soundPackPath)
        {
            try
            {
                if (Path.Exists(soundPackPath))
                {
                    return;
                }

                Directory.CreateDirectory(soundPackPath);
            }
            catch (Exception e)
            {
                Log.Error("Unable to create sound pack directory", e);
            }
        }

        public void CreateSoundPackDirectory(string soundPackPath, Airline airline)
        {
            try
            {
                var airlinePath = GetAirlinePath(soundPackPath, airline);
                if (Path.Exists(airlinePath))
                {
                    return;
                }

                Directory.CreateDirectory(airlinePath);
            }
            catch (Exception e)
            {
                Log.Error("Unable to create sound pack directory for airline " + airline.Name, e);
            }
        }

        /// <summary>
        /// Returns pack folder names rather than full paths, sorted. A missing airline folder or
        /// any error gives an empty list.
        /// </summary>
        public List<string> GetSoundPacks(string soundPackPath, Airline airline)
        {
            try
            {
                var airlinePath = GetAirlinePath(soundPackPath, airline);
                if (!Directory.Exists(airlinePath))
                {
                    return [];
                }

                return Directory.GetDirectories(airlinePath)
                    .Select(p => new DirectoryInfo(p).Name)
                    .Order()
                    .ToList();
            }
            catch (Exception e)
            {
                Log.Error("Unable to get sound packs for airline " + airline.Name, e);
            }

            return [];
        }

        public string GetSound(
            string soundPackPath, Airline airline, string soundPack, AnnouncementSound sound)
        {
            // Taxi falls back to a file named safety when the pack has no taxi file; any value not
            // listed throws.
            return sound switch
            {
                AnnouncementSound.Boarding => GetSound(soundPackPath, airline, soundPack, "boarding"),
                AnnouncementSound.Pushback => GetSound(soundPackPath, airline, soundPack, "pushback"),
                AnnouncementSound.Taxi => GetSound(soundPackPath, airline, soundPack, "taxi")
                                          ?? GetSound(soundPackPath, airline, soundPack, "safety"),
                AnnouncementSound.Climb => GetSound(soundPackPath, airline, soundPack, "climb"),
                AnnouncementSound.Cruise => GetSound(soundPackPath, airline, soundPack, "cruise"),
                AnnouncementSound.Descent => GetSound(soundPackPath, airline, soundPack, "descent"),
                AnnouncementSound.Approach => GetSound(soundPackPath, airline, soundPack, "approach"),
                AnnouncementSound.Landing => GetSound(soundPackPath, airline, soundPack, "landing"),
                AnnouncementSound.Unloading => GetSound(soundPackPath, airline, soundPack, "unloading"),
                _ => throw new ArgumentOutOfRangeException(nameof(sound), sound, null)
            };
        }

        private string GetSound(string soundPackPath, Airline airline, string soundPack, string file)
        {
            var airlinePath = GetAirlinePath(soundPackPath, airline);

            string packFolder;
            // A blank pack name selects the first pack in sorted order, and null comes back when
            // the airline has no packs.
            if (string.IsNullOrWhiteSpace(soundPack))
            {
                var soundPacks = GetSoundPacks(soundPackPath, airline);
                if (soundPacks.Count == 0)
                {
                    return null;
                }

                packFolder = Path.Combine(airlinePath, soundPacks[0]);
            }
            else
            {
                packFolder = Path.Combine(airlinePath, soundPack);
            }

            // Extensions are tried in this order and the first existing file wins, so with both
            // taxi.ogg and taxi.wav present, taxi.ogg is returned.
            var extensions = new[] { ".mp3", ".ogg", ".wav" };
            foreach (var extension in extensions)
            {
                var soundFilePath = Path.Combine(packFolder, file + extension);
                if (Path.Exists(soundFilePath))
                {
                    return soundFilePath;
                }
            }

            return null;
        }

        private string GetAirlinePath(string soundPackPath, Airline airline)
        {
            // Replace characters that are not allowed in a single directory name.
            var directoryName = $"{airline.Id} - {airline.Name}";
            // For example, id 7 with name Foo/Bar. becomes the folder 7 - Foo_Bar, because the
            // slash is replaced and the trailing dot is trimmed.
            var invalidChars = Path.GetInvalidFileNameChars();
            var sanitized = new System.Text.StringBuilder(directoryName.Length);
            foreach (var c in directoryName)
            {
                sanitized.Append(invalidChars.Contains(c) || char.IsControl(c) ? '_' : c);
            }

            // Trailing spaces and dots are trimmed after replacement because Windows does not keep
            // them at the end of a directory name.
            return Path.Combine(soundPackPath, sanitized.ToString().TrimEnd(' ', '.'));
        }
    }
}

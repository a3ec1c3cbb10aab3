/*
 * Maps each announcement phase to a bundled audio file by trying the phase's candidate base names
 * in order and, for each name, every extension in order. GetPath returns the first file that
 * exists, or null when none does. TryGetPath wraps the same search in the try pattern.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Helpers
{
    /// <summary>
    /// Resolves bundled phase-announcement audio under the app's Sounds/Announcements folder.
    /// </summary>
    public static class BundledAnnouncements
    {
        /// <summary>
        /// Tried in this order for each base name, so an .mp3 wins over an .ogg or .wav of the same
        /// name.
        /// </summary>
        private static readonly string[] Extensions = [".mp3", ".ogg", ".wav"];

        public static string Directory =>
            Path.Combine(AppContext.BaseDirectory, "Sounds", "Announcements");

        public static string? GetPath(AnnouncementSound sound)
        {
            foreach (var name in FileNames(sound))
            {
                foreach (var ext in Extensions)
                {
                    var path = Path.Combine(Directory, name + ext);
                    if (File.Exists(path)) return path;
                }
            }

            return null;
        }

        public static bool TryGetPath(AnnouncementSound sound, out string path)
        {
            // A failed lookup becomes an empty string so the out value is never null; the zero
            // length then signals failure.
            path = GetPath(sound) ?? string.Empty;
            return path.Length > 0;
        }

        /// <summary>
        /// Earlier names win over later ones: for Boarding, boarding.wav is picked before
        /// welcome.mp3. Unlisted values get no names, so GetPath returns null.
        /// </summary>
        private static string[] FileNames(AnnouncementSound sound) => sound switch
        {
            AnnouncementSound.Boarding => ["boarding", "welcome"],
            AnnouncementSound.Pushback => ["pushback"],
            AnnouncementSound.Taxi => ["taxi"],
            AnnouncementSound.Climb => ["climb"],
            AnnouncementSound.Cruise => ["cruise"],
            AnnouncementSound.Descent => ["descent"],
            AnnouncementSound.Approach => ["approach"],
            AnnouncementSound.Landing => ["landing"],
            AnnouncementSound.Unloading => ["unloading", "deboarding", "arrival"],
            _ => []
        };
    }
}

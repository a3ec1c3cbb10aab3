namespace IxlaZa.Core.Helpers
{
    static class BuildConfig
    {
        /// <summary>
        /// True in Debug builds, false in Release builds: only a Debug build honours the settings'
        /// API URL override.
        /// </summary>
        public static bool IsDebug { get; } =
#if DEBUG
            true;
#else
            false;
#endif
    }
}

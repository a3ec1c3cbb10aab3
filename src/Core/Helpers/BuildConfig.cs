namespace IxlaZa.Core.Helpers
{
    static class BuildConfig
    {
        /// <summary>
        /// Fixed at false; nothing at run time changes it.
        /// </summary>
        public static bool IsDebug { get; } = false;
    }
}

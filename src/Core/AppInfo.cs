using System.Reflection;

namespace IxlaZa.Core;

/// <summary>
/// Static application metadata. Version comes only from the assembly's
/// AssemblyVersion.
/// </summary>
public static class AppInfo
{
    /// <summary>
    /// Uses major.minor.build only; "?.?.?" is shown when no version is available.
    /// </summary>
    public static string Version { get; } = Assembly.GetExecutingAssembly().GetName().Version?.ToString(3) ?? "?.?.?";
}

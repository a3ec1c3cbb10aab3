/*
 * Builds version strings. ConnectVersion formats this assembly's version as vMajor.Minor.Build.
 * BetaVersion reads the entry assembly's informational version and takes the number after its
 * first dash. ConnectVersionBeta appends "-beta" and that number when one is found.
 */
using System;
using System.Reflection;

namespace IxlaZa.Core.Services
{
    public class VersionService : IVersionService
    {
        public string ConnectVersion
        {
            get
            {
                Version? version = typeof(VersionService).Assembly.GetName().Version;
                // Throws when the assembly has no version, so callers of either version string can
                // get this exception.
                if (version == null) throw new Exception("Unable to determine version of bellaVia Connect");
                return $"v{version.Major}.{version.Minor}.{version.Build}";
            }
        }

        public string ConnectVersionBeta
        {
            get
            {
                if (BetaVersion == null) return ConnectVersion;
                return $"{ConnectVersion}-beta{BetaVersion}";
            }
        }

        public int? BetaVersion
        {
            get
            {
                var informationalVersion = Assembly.GetEntryAssembly()
                    ?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                
                if (informationalVersion == null) return null;
                
                int dashIndex = informationalVersion.IndexOf("-", StringComparison.InvariantCulture);
                // A dash at index 0, or no dash at all, gives null; "1.2.3-4" gives 4, while
                // "1.2.3-beta4" fails to parse and also gives null.
                if (dashIndex <= 0) return null;
                
                return int.TryParse(informationalVersion.Substring(dashIndex + 1), out int beta) ? beta : null;
            }
        }
    }
}

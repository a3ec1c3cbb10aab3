/*
 * Converts the DispatchNetwork enum to and from the string form used on the wire.
 */
using System;

namespace IxlaZa.Core.Models.Enums
{
    public static class DispatchNetworkExtensions
    {
        /// <summary>
        /// Vatsim and Ivao map to uppercase strings. Every other value, Offline included, maps to
        /// lowercase offline.
        /// </summary>
        public static string ToWireValue(this DispatchNetwork network) => network switch
        {
            DispatchNetwork.Vatsim => "VATSIM",
            DispatchNetwork.Ivao => "IVAO",
            _ => "offline",
        };

        /// <summary>
        /// Parsing ignores case and surrounding whitespace, so " vatsim " gives Vatsim. Null, blank
        /// and unrecognized strings all fall back to Offline.
        /// </summary>
        public static DispatchNetwork FromWireValue(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return DispatchNetwork.Offline;

            return value.Trim().ToUpperInvariant() switch
            {
                "VATSIM" => DispatchNetwork.Vatsim,
                "IVAO" => DispatchNetwork.Ivao,
                "OFFLINE" => DispatchNetwork.Offline,
                _ => DispatchNetwork.Offline,
            };
        }
    }
}

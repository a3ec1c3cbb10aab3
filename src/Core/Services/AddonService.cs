/*
 * Holds the addons known to the service and turns a numeric flap position into a readable detent
 * label. The constructor creates an empty list, hands control to Initialize to fill it, then logs
 * how many addons ended up in it; GetAddons exposes that same list. GetFlapsName reads the label
 * from the addon's own FlapPositions array, using the position as an index. A separate table maps
 * aircraft type codes to default detent labels, and GetDefaultDetentNames is the lookup over that
 * table.
 */
using System.Collections.Generic;
using IxlaZa.Core.Models;

namespace IxlaZa.Core.Services
{
    public partial class AddonService : IAddonService
    {
        /// <summary>
        /// Created once in the constructor and never reassigned, because the field is readonly; its
        /// contents can still change, since GetAddons hands out this same instance.
        /// </summary>
        private readonly List<Addon> addons;
        /// <summary>
        /// Default detent labels per aircraft type code, where the array index is the flap position
        /// number, so reordering a row changes which label a position maps to. Rows differ in
        /// length, from three entries (for example AT76 or L410) up to ten (B788 family). Order is
        /// not guaranteed to run from retracted to fully extended: FDCT starts with "12°" before
        /// "0°". The index-style initializer assigns through the indexer, so a key written twice
        /// keeps its last value instead of throwing at construction. Keys use the default comparer,
        /// so matching is ordinal and case-sensitive, and "a320" would not find "A320".
        /// </summary>
        private readonly Dictionary<string, string[]> defaultFlaps = new Dictionary<string, string[]>
        {
            ["A19N"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A20N"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A21N"] = new string[] { "0", "1", "2", "3", "FULL" },

            ["A225"] = new string[] { "0", "2", "15", "25", "35" },

            ["A306"] = new string[] { "0/0", "15/0", "15/15", "20/20", "30/40" },
            ["A310"] = new string[] { "0/0", "15/0", "15/15", "20/20", "30/40" },

            ["A319"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A320"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A321"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A332"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A333"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A337"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A338"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A339"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A342"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A343"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A345"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A346"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A359"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A35K"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A388"] = new string[] { "0", "1", "2", "3", "FULL" },
            ["A3ST"] = new string[] { "0/0", "15/0", "15/15", "20/20", "30/40" },

            ["A400"] = new string[] { "0", "1", "2", "3", "4", "FULL" },

            ["AT43"] = new string[] { "0", "15", "25", "35" },
            ["AT44"] = new string[] { "0", "15", "25", "35" },
            ["AT45"] = new string[] { "0", "15", "25", "35" },
            ["AT46"] = new string[] { "0", "15", "25", "35" },

            ["AT76"] = new string[] { "0", "15", "30" },

            ["B350"] = new string[] { "UP", "APPROACH", "DOWN" },
            ["BE36"] = new string[] { "UP", "APH", "DN" },
            ["BE58"] = new string[] { "UP", "APH", "DN" },
            ["BE9L"] = new string[] { "UP", "APPROACH", "DOWN" },
            
            ["B37M"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B38M"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B39M"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B3XM"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },

            ["BCS1"] = new string[] { "0", "1", "2", "3", "4", "5" },
            ["BCS3"] = new string[] { "0", "1", "2", "3", "4", "5" },

            ["C152"] = new string[] { "0°", "10°", "20°", "30°" },
            ["C172"] = new string[] { "UP", "10", "20", "FULL" },
            ["C185"] = new string[] { "0°", "10°", "20°", "30°", "40°" },
            ["C25C"] = new string[] { "0°", "15°", "35°" },

            ["C404"] = new string[] { "UP", "T.O. & APPR.", "LAND" },
            ["C700"] = new string[] { "UP", "1", "2", "FULL" },
            ["C750"] = new string[] { "UP", "SLAT", "5", "15", "FULL" },

            ["CL60"] = new string[] { "0", "20", "30", "45"},
            ["CRJ7"] = new string[] { "0", "1", "8", "20", "30", "45" },  // CRJ550
            ["CRJ9"] = new string[] { "0", "1", "8", "20", "30", "45" },  // CRJ900
            ["CRJX"] = new string[] { "0", "1", "8", "20", "30", "45" },

            ["CONC"] = new string[] { "UP", "VIS/0°", "5°", "DOWN" },

            ["DA42"] = new string[] { "UP", "APP", "LDG" },
            ["DA50"] = new string[] { "UP", "T/O", "LDG" },
            ["DA62"] = new string[] { "UP", "T/O", "LDG" },

            ["DC6"] = new string[] { "UP", "10", "15", "20", "30", "40", "DOWN" },

            ["DHC4"] = new string[] { "0", "15", "20", "25", "30", "35", "40" },
            ["DHC6"] = new string[] { "0", "10", "20", "30", "40" },
            ["DH8D"] = new string[] { "0", "5", "10", "15", "35" },

            ["E145"] = new string[] { "0°", "9°", "18°", "22°", "45°" },

            ["EVIC"] = new string[] { "UP", "T/O", "LAND" },

            ["E55P"] = new string[] { "0", "1", "2", "3", "FULL" },

            ["E170"] = new string[] { "0", "1", "2", "3", "4", "5", "FULL" },

            ["E175"] = new string[] { "0", "1", "2", "3", "4", "5", "FULL" },
            ["E190"] = new string[] { "0", "1", "2", "3", "4", "5", "FULL" },
            ["E195"] = new string[] { "0", "1", "2", "3", "4", "5", "FULL" },

            ["FDCT"] = new string[] { "12°", "0°", "15°", "30°", "35°" },

            ["HDJT"] = new string[] { "UP", "TO/APPR", "LDG" },

            ["K100"] = new string[] { "0°", "10°", "20°", "35°" },

            ["L39"] = new string[] { "UP", "T/O", "LDG" },
            ["L410"] = new string[] { "0", "18", "42" },

            ["LJ45"] = new string[] { "UP", "8", "20", "DN" },

            ["MD82"] = new string[] { "UP", "0", "11", "15", "28", "40" },
            ["MD83"] = new string[] { "UP", "0", "11", "15", "28", "40" },
            ["MD88"] = new string[] { "UP", "0", "11", "15", "28", "40" },

            ["PA34"] = new string[] { "0°", "10°", "25°", "40°" },
            ["PC12"] = new string[] { "0°", "15°", "30°", "40°" },
            ["PC21"] = new string[] { "UP", "T/O", "LDG" },
            ["PC24"] = new string[] { "0°", "8°", "15°", "35°" },

            ["B752"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B753"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B762"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B763"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B763"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B772"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B773"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B77L"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },
            ["B77W"] = new string[] { "UP", "1", "5", "15", "20", "25", "30" },

            ["B788"] = new string[] { "UP", "1", "5", "10", "15", "17", "18", "20", "25", "30" },
            ["B789"] = new string[] { "UP", "1", "5", "10", "15", "17", "18", "20", "25", "30" },
            ["B78X"] = new string[] { "UP", "1", "5", "10", "15", "17", "18", "20", "25", "30" },

            ["B733"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B734"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B735"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B736"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B737"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B738"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },
            ["B739"] = new string[] { "0", "1", "2", "5", "10", "15", "25", "30", "40" },

            ["B742"] = new string[] { "UP", "1", "5", "10", "20", "25", "30" },
            ["B744"] = new string[] { "UP", "1", "5", "10", "20", "25", "30" },
            ["B748"] = new string[] { "UP", "1", "5", "10", "20", "25", "30" },

            ["B461"] = new string[] { "UP", "18", "24", "30", "33" },
            ["B462"] = new string[] { "UP", "18", "24", "30", "33" },
            ["B463"] = new string[] { "UP", "18", "24", "30", "33" },
            ["RJ70"] = new string[] { "UP", "18", "24", "30", "33" },
            ["RJ85"] = new string[] { "UP", "18", "24", "30", "33" },
            ["RJ1H"] = new string[] { "UP", "18", "24", "30", "33" },

            ["B722"] = new string[] { "UP", "2", "5", "15", "20", "25", "30", "40" },

            ["S22T"] = new string[] { "UP", "50%", "100%" },
            ["SF34"] = new string[] { "0°", "7°", "15°", "20°", "35°" },

            ["SF50"] = new string[] { "UP", "50%", "100%" },
            ["T154"] = new string[] { "0", "15", "30", "45" },

            ["TBM9"] = new string[] { "UP", "TO", "LDG" },
            
            ["YS11"] = new string[] { "UP", "10", "15", "20", "25", "DN" }          
        };

        /// <summary>
        /// Construction does all setup, so the instance is ready to use and already logged as soon
        /// as new returns.
        /// </summary>
        public AddonService()
        {
            // The list must exist before Initialize runs, because the readonly field cannot be
            // assigned anywhere but here.
            this.addons = new List<Addon>();

            // The log line below reads Count after this call, so the reported number is whatever
            // Initialize left in the list.
            Initialize();
            Log.Info("AddonService initialized with " + this.addons.Count + " addons.");
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, so a caller that adds or removes
        /// items changes what every other caller of this service sees.
        /// </summary>
        public List<Addon> GetAddons()
        {
            return this.addons;
        }

        /// <summary>
        /// Finds the named flap detent for the given flap position index,
        /// using the flap positions of the provided Addon.
        /// Returns null when the position or the addon's flap names are missing,
        /// or when the position is outside the list of names.
        /// </summary>
        /// <param name="flapsPosition"></param>
        /// <param name="addon"></param>
        /// <returns></returns>
        public string GetFlapsName(int? flapsPosition, Addon addon)
        {
            // A missing position is treated as no answer rather than as position zero.
            if (flapsPosition == null)
            {
                return null;
            }

            // Use the addon's own detent names.
            var flapsArray = addon?.FlapPositions;

            // Covers both a null addon (through the ?. operator) and an addon that has no flap
            // names, so callers get null instead of an exception in either case.
            if (flapsArray == null)
            {
                return null;
            }

            // The index value is not the same as the deflection angle
            // if that number is outside the array, then it can't possibly have a name
            if (flapsPosition.Value < 0 || flapsPosition.Value >= flapsArray.Length)
            {
                // Negative positions and positions past the end both land here; with five names, 4
                // is the last valid index and 5 returns null.
                return null;
            }

            // Worked example with the names "0", "1", "2", "3", "FULL": position 4 returns "FULL"
            // and position 2 returns "2". With the FDCT row, position 2 would give "15°", which
            // shows that the index is not an angle.
            return flapsArray[flapsPosition.Value];
        }

        /// <summary>
        /// Returns an array of strings holding the flap detent names, i.e. UP, 1, 2... or 0, 10, 20...
        /// for the given aircraft type, or null if the type is not known.
        /// </summary>
        /// <param name="aircraftType"></param>
        /// <returns></returns>
        private string[] GetDefaultDetentNames(string aircraftType)
        {
            // GetValueOrDefault returns null when the type code is not in the table, so an unknown
            // type needs no separate check. A null aircraftType still throws
            // ArgumentNullException, because Dictionary rejects null keys on lookup. The array
            // returned is the one stored in the table, so changing its elements changes the
            // default labels for every later lookup of that type.
            return defaultFlaps.GetValueOrDefault(aircraftType);
        }
    }
}

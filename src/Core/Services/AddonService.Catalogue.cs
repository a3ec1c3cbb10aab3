/*
 * Builds the add-on catalogue from literal data: the private Initialize method makes 518 calls to
 * eight registration helpers, grouped in this order: AddFs2004Addon, AddFsXAddon, AddFs2020Addon,
 * AddFs2024Addon, AddXPlane11Addon, AddXPlane12Addon, AddPrepar3Dv4Addon and AddPrepar3Dv5Addon.
 * Most rows pass a display name, a short type code, a freshly built List<string> of extra strings
 * and one relative path, and some rows add a string array of labels. AddXPlane11Addon and
 * AddXPlane12Addon instead take two more free-text strings, a list of paths and a second code.
 * Data only flows into the helpers: no return value is read and nothing is checked here, so what
 * happens to repeated names, codes, list strings or paths is decided inside them.
 */
using System.Collections.Generic;

namespace IxlaZa.Core.Services
{
    public partial class AddonService : IAddonService
    {
        /// <summary>
        /// Runs every registration in source order, with no branching, loop or error handling. If a
        /// helper throws, the exception leaves Initialize at that row: every row above it has
        /// already been handed over, and no row below it runs. Nothing here records that Initialize
        /// has already run, so a second call hands all 518 rows to the helpers again; whether that
        /// creates duplicates depends on them. Each row is a separate statement that depends on
        /// none of its neighbours, so rows can be added or removed one at a time.
        /// </summary>
        private void Initialize()
        {
            // AddFs2004Addon rows take four arguments: display name, short type code, a string
            // list and a relative path ending in .air. None of the ten rows in this group passes a
            // fifth argument. This row and the next two have the same display name, code and list
            // and differ only in the file name inside one folder. Three separate registrations
            // therefore reach the helper for a single display name, each with its own path.
            AddFs2004Addon("iFly 737NG", "B738", new List<string> { "iFly" }, "iFly 737-800/iFly737_800_26k.air");
            AddFs2004Addon("iFly 737NG", "B738", new List<string> { "iFly" }, "iFly 737-800/iFly737_800_27k.air");
            AddFs2004Addon("iFly 737NG", "B738", new List<string> { "iFly" }, "iFly 737-800/iFly737_800_24k.air");
            // From here on, each row has its own display name, code and folder. The folder and
            // file names mix upper and lower case, underscores and hyphens, and every path in this
            // file keeps exactly the spelling it is written with.
            AddFs2004Addon("Microsoft Beech Baron 58", "BE58", new List<string> { "Beech Baron 58" }, "beech_baron_58/Beech_Baron_58.air");
            AddFs2004Addon("Microsoft Boeing 737-400", "B734", new List<string> { "Boeing 737-400" }, "b737_400/Boeing737-400.air");
            AddFs2004Addon("Microsoft Boeing 747-400", "B744", new List<string> { "Boeing 747-400" }, "b747_400/Boeing747-400.air");
            AddFs2004Addon("Microsoft Boeing 777-300", "B773", new List<string> { "Boeing 777-300" }, "b777_300/Boeing777-300.air");
            AddFs2004Addon("Microsoft Cessna 172", "C172", new List<string> { "Cessna Skyhawk 172SP" }, "c172/Cessna172SP.air");
            AddFs2004Addon("Microsoft Learjet 45", "LJ45", new List<string> { "Learjet 45" }, "lear45/Lear45.air");
            // This is the only list in the AddFs2004Addon group that holds more than one string.
            // Both strings go to the helper in one list for this single call, rather than as two
            // calls.
            AddFs2004Addon("SMS Airbus A320", "A320", new List<string> { "Airbus A320-232", "FSPAP A320" }, "SMS_A320_W/a320.air");
            // AddFsXAddon takes the same four leading arguments as AddFs2004Addon plus an optional
            // fifth, a string array. The fourteen rows starting here pass the same six labels:
            // "0", "1", "1+F", "2", "3" and "FULL", at indices 0 to 5. Each new[] allocates its
            // own array, so changing one row's labels never alters another row's array, even
            // though the literals match.
            AddFsXAddon("Aerosoft Airbus A319 CFM", "A319", new List<string> { "Airbus A319" }, "Aerosoft Airbus A319 CFM/A319.air", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus A319 IAE", "A319", new List<string> { "Airbus A319" }, "Aerosoft Airbus A319 IAE/A319IAE.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This list holds three strings that differ only in their last few characters. All
            // three are passed in the one list of this single call.
            AddFsXAddon("Aerosoft Airbus A320 CFM", "A320", new List<string> { "Airbus A320-214", "Airbus A320-214SL", "Airbus A320-216" }, "Aerosoft Airbus A320 CFM/A320.air", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus A320 IAE", "A320", new List<string> { "Airbus A320" }, "Aerosoft Airbus A320 IAE/A320.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus A321 CFM", "A321", new List<string> { "Airbus A321" }, "Aerosoft Airbus A321 CFM/A321.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus A321 IAE", "A321", new List<string> { "Airbus A321" }, "Aerosoft Airbus A321 IAE/A321.air", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // From here to the end of the run of fourteen, rows pair up by a folder-name suffix,
            // and two different folders reuse one file name. The type code differs from the one
            // given to similarly named rows above, because each row states its code outright and
            // nothing derives it from the display name or the path.
            AddFsXAddon("Aerosoft Airbus X A320 Extended CFM NEO", "A20N", new List<string> { "Airbus A320 NEO" }, "Aerosoft Airbus X A320 Extended CFM NEO/A320S.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A320 Extended CFM", "A320", new List<string> { "Airbus A320" }, "Aerosoft Airbus X A320 Extended CFM/A320.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A320 Extended IAE NEO", "A20N", new List<string> { "Airbus A320 NEO" }, "Aerosoft Airbus X A320 Extended IAE NEO/A320S.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A320 Extended IAE", "A320", new List<string> { "Airbus A320" }, "Aerosoft Airbus X A320 Extended IAE/A320.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A321 Extended CFM NEO", "A21N", new List<string> { "Airbus A321 NEO" }, "Aerosoft Airbus X A321 Extended CFM NEO/A321S.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A321 Extended CFM", "A321", new List<string> { "Airbus A321" }, "Aerosoft Airbus X A321 Extended CFM/A321.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A321 Extended IAE NEO", "A21N", new List<string> { "Airbus A321 NEO" }, "Aerosoft Airbus X A321 Extended IAE NEO/A321S.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFsXAddon("Aerosoft Airbus X A321 Extended IAE", "A321", new List<string> { "Airbus A321" }, "Aerosoft Airbus X A321 Extended IAE/A321.AIR", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // Passing new string[0] is a different call from leaving the argument out. This row
            // hands over an array with zero entries, while rows without a fifth argument get
            // whatever the parameter default or another overload supplies. Keep each row's choice
            // as it stands when editing, because the helper receives different values for the two
            // forms.
            AddFsXAddon("Bombardier Challenger 604", "CL60", new List<string> { "CL-650" }, "c604832x/604_9.air", new string[0]);
            // Every remaining AddFsXAddon row, from here to the end of the group, leaves the fifth
            // argument out. Paths in this group end in either .air or .AIR in no fixed pattern,
            // and each row keeps its own spelling.
            AddFsXAddon("Fly The Maddog X", "MD82", new List<string> { "Fly The Maddog X MD-82" }, "MaddogX/md-82.air");
            // This row and the next share display name and code but carry different list strings.
            // Their paths differ only in two digits of the file name and in the case of the
            // extension, .air against .AIR.
            AddFsXAddon("iFly 737NG", "B738", new List<string> { "iFly 737-800 (Wide screen)" }, "iFly 737-800/iFly737_800_26k.air");
            AddFsXAddon("iFly 737NG", "B738", new List<string> { "iFly 737-800 (Normal screen)" }, "iFly 737-800/iFly737_800_27k.AIR");
            AddFsXAddon("Level-D 767", "B763", new List<string> { "Level D Simulations B767-300ER Winglet" }, "LVLD_B763_Winglet/B767-300.air");
            AddFsXAddon("Majestic Software MJC8 Q400", "DH8D", new List<string> { "MJC8Q400" }, "mjc8q400/MJC8Q4.air");
            AddFsXAddon("Microsoft Airbus A321", "A321", new List<string> { "Airbus A321" }, "Airbus_A321/Airbus_A321.AIR");
            AddFsXAddon("Microsoft Beech Baron 58", "BE58", new List<string> { "Beech Baron 58 w G1000" }, "beech_baron_58/Beech_Baron_58.AIR");
            AddFsXAddon("Microsoft Beech King Air 350", "B350", new List<string> { "Beech King Air 350" }, "Beech_King_Air_350/Beech_King_Air_350.AIR");
            // Several rows in this group repeat the display name, code and folder of
            // AddFs2004Addon rows above, changing only the list strings or the case of the
            // extension. They are calls to a different helper, and this file does nothing to merge
            // them with the earlier rows.
            AddFsXAddon("Microsoft Boeing 737-800", "B738", new List<string> { "Boeing 737-800" }, "B737_800/Boeing737-800.AIR");
            AddFsXAddon("Microsoft Boeing 747-400", "B744", new List<string> { "Boeing 747-400" }, "b747_400/Boeing747-400.AIR");
            AddFsXAddon("Microsoft Bombardier CRJ 700", "CRJ7", new List<string> { "Bombardier CRJ 700" }, "Bombardier_CRJ_700/Bombardier_CRJ_700.AIR");
            AddFsXAddon("Microsoft Cessna 172", "C172", new List<string> { "Cessna Skyhawk 172SP G1000" }, "C172/Cessna172SP.AIR");
            AddFsXAddon("Microsoft Learjet 45", "LJ45", new List<string> { "Learjet 45" }, "Lear45/Lear45.AIR");
            AddFsXAddon("PMDG 737-600 NGX", "B736", new List<string> { "PMDG 737-600NGX" }, "PMDG 737-600NGX/B737-600.AIR");
            // The four rows from here pair up under two display names. Within each pair the code
            // is the same and the folders differ by a suffix, so each pair makes two calls under
            // one name. This row has one list string; the other three rows have two each.
            AddFsXAddon("PMDG 737-700 NGX", "B737", new List<string> { "Boeing 737-7D6C(WL)" }, "PMDG 737-700NGX WL/B737-700WL.AIR");
            AddFsXAddon("PMDG 737-700 NGX", "B737", new List<string> { "PMDG 737-700NGX", "Boeing 737-700NGX" }, "PMDG 737-700NGX/B737-700.air");
            AddFsXAddon("PMDG 737-800 NGX", "B738", new List<string> { "PMDG 737-800NGX WL", "Boeing 737-700NGX WL" }, "PMDG 737-800NGX WL/B737-800WL.air");
            AddFsXAddon("PMDG 737-800 NGX", "B738", new List<string> { "PMDG 737-800NGX", "Boeing 737-800NGX" }, "PMDG 737-800NGX/B737-800.air");
            // At five strings, this is the longest list in the AddFsXAddon group. The slash and
            // parentheses inside one of its strings are ordinary characters of that string, not
            // path separators; only the fourth argument is a path.
            AddFsXAddon("PMDG 737-900 NGX", "B739", new List<string> { "PMDG 737-900NGX WL", "PMDG 737-932(ER)/WL", "PMDG 737-924(ER) WL", "Boeing 737-900NGX", "Boeing 737-924 NGX" }, "PMDG 737-900NGX WL/B737-900WL.air");
            // This row and the next share display name and code. Their list strings and folders
            // differ, so the helper receives two calls with the same first two arguments.
            AddFsXAddon("PMDG 747-400", "B744", new List<string> { "PMDG 747-400" }, "PMDG 747-400/B747-400_GE.air");
            AddFsXAddon("PMDG 747-400", "B744", new List<string> { "PMDG 747-406ERF" }, "PMDG 747-400ERF/B747-400ERF_GE.air");
            AddFsXAddon("PMDG 777-200LR", "B77L", new List<string> { "PMDG 777-200LR", "PMDG 777-200" }, "PMDG 777-200LR/B777-200LR.air");
            // The display name here contains a slash. Display names are separate string arguments
            // from the path, so the slash has no effect on the fourth argument.
            AddFsXAddon("PMDG 777-200LR/F", "B77L", new List<string> { "PMDG 777F PMDG", "Precision Manuals Design Group PMDG 777-200F" }, "PMDG 777F/B777-200F.AIR");
            AddFsXAddon("PMDG 777-300", "B773", new List<string> { "PMDG 777-300ER PMDG", "Precision Manuals Design Group PMDG 777-300ER" }, "PMDG 777-300ER/B777-300ER.AIR");
            // AddFs2020Addon rows, 163 in all, use the same argument order as AddFsXAddon, and
            // their paths end in aircraft.cfg, one of them in aircraft.CFG. Paths come in two
            // shapes. The long one runs through simobjects/airplanes to a per-variant folder, as
            // here; the short one is a single folder followed by the file name. This row's list
            // includes the type code's own text as one entry, so the same string reaches the
            // helper both as the code and as a list entry.
            AddFs2020Addon("4Simmers Boeing 787-9", "B789", new List<string> { "Boeing 787-9", "B789" }, "4simmers-aircraft-789/simobjects/airplanes/b787_9/aircraft.cfg");
            // Rows in this group use all three forms of the fifth argument: it is left out, passed
            // as an empty new string[0] as on this row and the next two, or passed as a filled
            // label array. These are distinct values at the call site, so switching a row from
            // empty to omitted changes what the helper receives.
            AddFs2020Addon("A2A Simulations Accu-Sim Aerostar 600", "AEST", new List<string> { "A2A Piper Aerostar 600" }, "a2a-aircraft-aerostar600/simobjects/airplanes/aerostar600/aircraft.cfg", new string[0]);
            AddFs2020Addon("A2A Simulations Accu-Sim Comanche", "PA24", new List<string> { "A2A Piper PA-24-250 Comanche" }, "a2a-aircraft-pa24/simobjects/airplanes/pa24-250/aircraft.cfg", new string[0]);
            AddFs2020Addon("Aeroplane Heaven Cessna 140", "C140", new List<string> { "Cessna-140 BW", "Cessna-140 RA" }, "ah-cessna-140/simobjects/airplanes/ah-cessna-140/aircraft.cfg", new string[0]);
            // This row has four list strings and the six-label array. This row and the next reuse
            // the same labels, at the same indices, as the AddFsXAddon rows above, each in a newly
            // allocated array.
            AddFs2020Addon("Aerosoft Aircraft A330 Professional", "A333", new List<string> { "Aerosoft A330-300 PW Professional", "Aerosoft A333 professional", "Aerosoft A330-300 PW", "Aerosoft A330-300" }, "aerosoft-aircraft-a333-pw/simobjects/airplanes/aerosoft-a333-pw/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Aerosoft Aircraft A330neo", "A339", new List<string> { "Aerosoft A330-900" }, "aerosoft-aircraft-a339/simobjects/airplanes/aerosoft-a339/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This row and the next three use the short path shape, one folder plus aircraft.cfg.
            // The first two share a code and the last two each have their own, so a code by itself
            // does not pick out a single row.
            AddFs2020Addon("Aerosoft Aircraft CRJ 550 V2", "CRJ7", new List<string> { "CRJ550" }, "aerosoft_crj_550/aircraft.cfg");
            AddFs2020Addon("Aerosoft Aircraft CRJ 700 V2", "CRJ7", new List<string> { "CRJ700", "CRJ700ER" }, "aerosoft_crj_700/aircraft.cfg");
            AddFs2020Addon("Aerosoft Aircraft CRJ 900 V2", "CRJ9", new List<string> { "CRJ900" }, "aerosoft_crj_900/aircraft.cfg");
            AddFs2020Addon("Aerosoft Aircraft CRJ 1000 V2", "CRJX", new List<string> { "CRJ1000" }, "aerosoft_crj_1000/aircraft.cfg");
            // This row and the next have the same display name and code, and their list strings
            // match in second and third place. Only the first list string and the deepest folder
            // differ between them.
            AddFs2020Addon("Aerosoft Twin Otter", "DHC6", new List<string> { "Aerosoft DHC-6 Series 300 Wheels Pax", "DHC6-300 Twin Otter", "Twin Otter" }, "aerosoft-aircraft-twin-otter/simobjects/airplanes/as_aircraft_dhc6-300_wheels_pax/aircraft.cfg");
            AddFs2020Addon("Aerosoft Twin Otter", "DHC6", new List<string> { "Aerosoft DHC-6 Series 300 Wheels Cargo 3-Blade", "DHC6-300 Twin Otter", "Twin Otter" }, "aerosoft-aircraft-twin-otter/simobjects/airplanes/as_aircraft_dhc6-300_wheels_cargo_3-blade/aircraft.cfg");
            // This short-path row's single list string also appears in several AddFsXAddon rows
            // above. List strings are therefore not unique across rows or across helpers.
            AddFs2020Addon("Asobo Airbus A320 Neo", "A20N", new List<string> { "Airbus A320" }, "asobo_a320_neo/aircraft.cfg");
            AddFs2020Addon("Asobo Beechcraft King Air 350i", "B350", new List<string> { "Beechcraft King Air 350i" }, "asobo-aircraft-kingair350/simobjects/airplanes/asobo_kingair350/aircraft.cfg");
            AddFs2020Addon("Asobo Boeing 747-8i", "B748", new List<string> { "Boeing 747-8i" }, "asobo_b747_8i/aircraft.cfg");
            AddFs2020Addon("Asobo Boeing 787-10", "B78X", new List<string> { "Boeing 787-10", "B787 10" }, "asobo_b787_10/aircraft.cfg");
            AddFs2020Addon("Asobo Cessna 172 Skyhawk G1000", "C172", new List<string> { "Cessna Skyhawk G1000" }, "asobo_c172sp_as1000/aircraft.cfg");
            AddFs2020Addon("Asobo Cessna Citation CJ4", "C25C", new List<string> { "CJ4", "Cessna CJ4 Citation" }, "asobo-aircraft-cj4/simobjects/airplanes/asobo_cj4/aircraft.cfg", new string[0]);
            // The second list string joins two parts with an underscore. List strings are free
            // text, and nothing in this file holds them to a format.
            AddFs2020Addon("Asobo Cessna Citation Longitude", "C700", new List<string> { "Cessna Citation Longitude", "Longitude_C700" }, "asobo_longitude/aircraft.cfg");
            // The label array has only three entries: "UP" at index 0, "TO/APR" at index 1 and
            // "LAND" at index 2. Label arrays differ in length from row to row, three here against
            // six in the rows above, and nothing in this file pads them to a common size.
            AddFs2020Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "Cessna 208B Grand Caravan", "Asobo C208" }, "asobo-aircraft-208b-grand-caravan-ex/simobjects/airplanes/asobo_208b_grand_caravan_ex/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2020Addon("Asobo TBM 930", "TBM9", new List<string> { "TBM 930" }, "asobo-aircraft-tbm930/simobjects/airplanes/asobo_tbm930/aircraft.cfg");
            // This row and the next two share display name and code, and all three pass empty
            // arrays. Their paths share the first two folders and differ only in the variant
            // folder. The first row's list holds four strings; the other two hold one each.
            AddFs2020Addon("Black Box Simulation Britten-Norman Islander BN-2", "BN2P", new List<string> { "Britten Norman Islander BN2A", "Britten Norman Islander BN2BA", "Britten Norman Islander BN2B", "Britten Norman Islander BN-2A" }, "blackboxsimulation-aircraft-bn2-islander/simobjects/airplanes/blackbox-aircraft-bn-islander-pax/aircraft.cfg", new string[0]);
            AddFs2020Addon("Black Box Simulation Britten-Norman Islander BN-2", "BN2P", new List<string> { "Britten Norman BN2 LN" }, "blackboxsimulation-aircraft-bn2-islander/simobjects/airplanes/blackbox-aircraft-bn-islander-ln/aircraft.cfg", new string[0]);
            AddFs2020Addon("Black Box Simulation Britten-Norman Islander BN-2", "BN2P", new List<string> { "Britten Norman Defender" }, "blackboxsimulation-aircraft-bn2-islander/simobjects/airplanes/blackbox-aircraft-bn-islander-mil/aircraft.cfg", new string[0]);
            AddFs2020Addon("Black Box Simulation Britten-Norman Trislander", "TRIS", new List<string> { "Britten Norman Trislander BN2A MKIII-2" }, "blackboxsimulation-bn3-trislander/simobjects/airplanes/blackbox-aircraft-bn3-trislander/aircraft.cfg", new string[0]);
            // These three rows share display name and code, and each carries the same second list
            // string. Their first list strings and variant folders differ, so the shared string
            // reaches the helper three times, once per row.
            AddFs2020Addon("Black Square Baron Professional", "BE58", new List<string> { "Black Square Baron 58 Professional", "Beech Baron G58" }, "bksq-aircraft-baronpro/simobjects/airplanes/bksq-aircraft-baronpro/aircraft.cfg");
            AddFs2020Addon("Black Square Baron Professional", "BE58", new List<string> { "Black Square Baron 58P Professional", "Beech Baron G58" }, "bksq-aircraft-baronpro/simobjects/airplanes/bksq-aircraft-baronpropress/aircraft.cfg");
            AddFs2020Addon("Black Square Baron Professional", "BE58", new List<string> { "Black Square Baron 58TC Professional", "Beech Baron G58" }, "bksq-aircraft-baronpro/simobjects/airplanes/bksq-aircraft-baronproturbo/aircraft.cfg");
            // Three more rows share one display name and code, each with its own variant folder.
            // The third row's two list strings differ in a single character, and nothing in this
            // file treats them as the same.
            AddFs2020Addon("Black Square Bonanza Professional", "BE36", new List<string> { "Black Square A36 Bonanza Professional" }, "bksq-aircraft-bonanzapro/simobjects/airplanes/bksq-aircraft-bonanzapro/aircraft.cfg");
            AddFs2020Addon("Black Square Bonanza Professional", "BE36", new List<string> { "Black Square A36TC Bonanza Professional" }, "bksq-aircraft-bonanzapro/simobjects/airplanes/bksq-aircraft-bonanzaproturbo/aircraft.cfg");
            AddFs2020Addon("Black Square Bonanza Professional", "BE36", new List<string> { "Black Square A36TP Bonanza Professional", "Black Square B36TP Bonanza Professional" }, "bksq-aircraft-bonanzapro/simobjects/airplanes/bksq-aircraft-bonanzaproturbine/aircraft.cfg");
            // This array has four labels, and three of them end in a degree sign. That sign is a
            // non-ASCII character, so the source file's text encoding must keep it intact for
            // these labels to stay the same strings.
            AddFs2020Addon("Black Square Steam Gauge Overhaul Analog Caravan", "C208", new List<string> { "Black Square C208", "Black Square 208B Grand Caravan", "Cessna 208B Super Cargomaster" }, "bksq-aircraft-analogcaravan/simobjects/airplanes/bksq-aircraft-analogcaravan/aircraft.cfg", new[] { "UP", "10°", "20°", "30°" });
            AddFs2020Addon("Black Square Steam Gauge Overhaul Analog King Air", "B350", new List<string> { "Black Square King Air 350", "King Air 350" }, "bksq-aircraft-analogkingair/simobjects/airplanes/bksq-aircraft-analogkingair/aircraft.cfg");
            AddFs2020Addon("Bonanza G36 Improvement Project", "BE36", new List<string> { "Bonanza G36 Improvement Project" }, "bonanza-g36-improvement-project/simobjects/airplanes/bonanza_g36_improvement_project/aircraft.cfg");
            // This row and the next share display name, code and their first two list strings.
            // Their paths begin with an fs20- folder and have a content folder before simobjects,
            // which makes them one level deeper than the long shape above. The variant folders
            // start with an underscore.
            AddFs2020Addon("BravoAirspace Boeing 787-9 Dreamliner", "B789", new List<string> { "B787-9", "BravoAirspace Bravoniner B787-9", "Boeing 787-9 (GE)" }, "fs20-bravoairspace-bravoairspace-787-9-dreamliner/content/simobjects/airplanes/_ba789ge/aircraft.cfg");
            AddFs2020Addon("BravoAirspace Boeing 787-9 Dreamliner", "B789", new List<string> { "B787-9", "BravoAirspace Bravoniner B787-9", "Boeing 787-9 (RR)" }, "fs20-bravoairspace-bravoairspace-787-9-dreamliner/content/simobjects/airplanes/_ba789rr/aircraft.cfg");
            // Each row from here to the next run has its own variant folder. This first one starts
            // with an fs20- folder and a content folder and the rest do not, so path depth varies
            // even between neighbouring rows.
            AddFs2020Addon("Captain Sim 767-200ER", "B762", new List<string> { "Boeing 767-200ER PW" }, "fs20-captainsim-aircraft-p862/content/simobjects/airplanes/cs762er_pw/aircraft.cfg");
            AddFs2020Addon("Captain Sim 767-300ER", "B763", new List<string> { "Boeing 767-300ER PW 4D" }, "captainsim-aircraft-m763/simobjects/airplanes/cs763er_pw_4d/aircraft.cfg");
            AddFs2020Addon("Captain Sim 767-300F", "B763", new List<string> { "Boeing 767-300F" }, "captainsim-aircraft-p963/simobjects/airplanes/cs763f/aircraft.cfg");
            AddFs2020Addon("Captain Sim 777-200ER", "B772", new List<string> { "Boeing 777-200ER" }, "captainsim-aircraft-m772/simobjects/airplanes/cs_b777-200er_ge90b/aircraft.cfg");
            AddFs2020Addon("Captain Sim 777-200LR", "B77L", new List<string> { "Boeing 777-200LR" }, "captainsim-aircraft-p172/simobjects/airplanes/cs772lr_ge110/aircraft.cfg");
            AddFs2020Addon("Captain Sim 777-300", "B773", new List<string> { "Boeing 777-300 PW" }, "captainsim-aircraft-p873/simobjects/airplanes/csp773_pw/aircraft.cfg");
            AddFs2020Addon("Captain Sim 777-300ER", "B77W", new List<string> { "Boeing 777-300ER" }, "captainsim-aircraft-m773/simobjects/airplanes/cs_b777-300er_ge115b/aircraft.cfg");
            AddFs2020Addon("Captain Sim 777F", "B77L", new List<string> { "Boeing 777F" }, "captainsim-aircraft-m774/simobjects/airplanes/cs_b777f_ge110b1/aircraft.cfg");
            // This row's single list string is identical to its display name, yet both are passed
            // as separate arguments. This row and the next two also pass empty arrays.
            AddFs2020Addon("Carenado C182 RG II", "C182", new List<string> { "Carenado C182 RG II" }, "carenado-aircraft-c182rg/simobjects/airplanes/carenado_c182rg/aircraft.cfg", new string[0]);
            AddFs2020Addon("Carenado PA28-181", "P28A", new List<string> { "Carenado PA28 Archer II N19038" }, "carenado-aircraft-pa28-archer-ii/simobjects/airplanes/carenado_pa28_archer_ii/aircraft.cfg", new string[0]);
            AddFs2020Addon("Carenado PA28R-201", "P28R", new List<string> { "Carenado PA28R Arrow III N842TU" }, "carenado-aircraft-pa28-arrow-iii/simobjects/airplanes/carenado_pa28_arrow_iii/aircraft.cfg", new string[0]);
            AddFs2020Addon("Carenado PA34T V", "PA34", new List<string> { "Carenado PA34T SENECA V" }, "carenado-aircraft-pa34-senecav/simobjects/airplanes/carenado_pa34_seneca_v/aircraft.cfg");
            // The two list strings differ only by a hyphen. Nothing in this file folds such
            // variants together, so each spelling is listed on its own.
            AddFs2020Addon("Carenado PC12", "PC12", new List<string> { "PC12", "PC-12" }, "carenado-aircraft-pc12/simobjects/airplanes/carenado_pc12/aircraft.cfg");
            AddFs2020Addon("CSS 737-300", "B733", new List<string> { "CSS 737-300" }, "css-aircraft-b737-300/simobjects/airplanes/css_b737_300/aircraft.cfg");
            AddFs2020Addon("CSS 737-500", "B735", new List<string> { "CSS 737-500" }, "css-aircraft-b737-500/simobjects/airplanes/css_b737_500/aircraft.cfg");
            // The type code here has three characters, so codes in this file are not all four
            // characters long. It is passed exactly as written, like every code.
            AddFs2020Addon("Delta Simulations C-17 Globemaster III", "C17", new List<string> { "Boeing C17", "C17" }, "deltasimulations-c17/simobjects/airplanes/c17/aircraft.cfg", new string[0]);
            // This row and the next three share one code. The second uses the short path shape and
            // the others use the long one. The last two share a display name, and the string that
            // ends both of their lists also appears in this row's list.
            AddFs2020Addon("FSS Boeing 727-200", "B722", new List<string> { "Boeing 727-200", "Boeing B727-200", "FSS_Boeing_727_200" }, "fss-aircraft-boeing-727-200/simobjects/airplanes/fss_boeing_727_200/aircraft.cfg");
            AddFs2020Addon("FSS Boeing 727-200 Freighter", "B722", new List<string> { "Boeing 727-200F" }, "fss_boeing_727_200f/aircraft.cfg");
            AddFs2020Addon("FSS Boeing 727-200 Super27", "B722", new List<string> { "Boeing 727-200RE Super 27 Freighter", "Boeing 727-200RE Freighter", "Boeing B727-200" }, "fss-aircraft-boeing-727-200re/simobjects/airplanes/fss_boeing_727_200re/aircraft.cfg");
            AddFs2020Addon("FSS Boeing 727-200 Super27", "B722", new List<string> { "Boeing 727-200RE Passenger", "Boeing B727-200" }, "fss-aircraft-boeing-727-200re/simobjects/airplanes/fss_boeing_727_200rep/aircraft.cfg");
            // These four short-path rows each use a single lower-case folder. The third and fourth
            // share a code and one list string, so that string is passed under two different
            // display names.
            AddFs2020Addon("FlightSim Studio E-Jet Series E175", "E175", new List<string> { "FSS Embraer E175", "FSS E175", "Flightsim Studio E175" }, "e175/aircraft.cfg");
            AddFs2020Addon("FlightSim Studio E-Jet Series E190", "E190", new List<string> { "FSS Embraer E190", "FSS E190", "Flightsim Studio E190" }, "e190/aircraft.cfg");
            AddFs2020Addon("FlightSim Studio E-Jet Series E195 Freighter", "E195", new List<string> { "FSS Embraer E195 Freighter", "FSS E195" }, "e195f/aircraft.cfg");
            AddFs2020Addon("FlightSim Studio E-Jet Series E195", "E195", new List<string> { "FSS Embraer E195", "FSS E195", "Flightsim Studio E195" }, "e195/aircraft.cfg");
            // The twelve rows from here to the end of this run all pass the six-entry labels.
            // Their paths sit under two root folders shared by several variants, with the variant
            // folder last before aircraft.cfg. This row's last list string is a lower-case
            // hyphenated token, which is passed as-is like every list entry.
            AddFs2020Addon("Fenix A319 CFM", "A319", new List<string> { "Fenix A319 CFM", "FenixA319 CFM", "A319 CFM", "fnx-aircraft-319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_319_cfm/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A319 CFM Sharklets", "A319", new List<string> { "Fenix A319 CFM SL", "FenixA319 CFM SL", "A319 CFM SL" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_319_cfm_sl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This row and the next end their lists with the same string, so that string is
            // registered under two display names.
            AddFs2020Addon("Fenix A319 IAE", "A319", new List<string> { "Fenix A319 IAE", "FenixA319 IAE", "A319 IAE", "FNX_319_IAE" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_319_iae/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A319 IAE Sharklets", "A319", new List<string> { "Fenix A319 IAE SL", "FenixA319 IAE SL", "A319 IAE SL", "FNX_319_IAE" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_319_iae_sl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This row and the row two below share their last list string, which matches this
            // path's root folder character for character. Like any list string, it is still a
            // separate argument from the path.
            AddFs2020Addon("Fenix A320 CFM", "A320", new List<string> { "Fenix A320 CFM", "FenixA320 CFM", "A320 CFM", "FNX Airbus A320", "fnx-aircraft-320" }, "fnx-aircraft-320/simobjects/airplanes/fnx_320_cfm/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A320 CFM Sharklets", "A320", new List<string> { "Fenix A320 CFM SL", "FenixA320 CFM SL", "A320 CFM SL" }, "fnx-aircraft-320/simobjects/airplanes/fnx_320_cfm_sl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A320 IAE", "A320", new List<string> { "Fenix A320 IAE", "FenixA320 IAE", "A320 IAE", "FNX_320_IAE", "fnx-aircraft-320" }, "fnx-aircraft-320/simobjects/airplanes/fnx_320_iae/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A320 IAE Sharklets", "A320", new List<string> { "Fenix A320 IAE SL", "FenixA320 IAE SL", "A320 IAE SL" }, "fnx-aircraft-320/simobjects/airplanes/fnx_320_iae_sl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A321 CFM", "A321", new List<string> { "Fenix A321 CFM", "FenixA321 CFM", "A321 CFM", "FNX_321_CFM" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_321_cfm/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A321 CFM Sharklets", "A321", new List<string> { "Fenix A321 CFM SL", "FenixA321 CFM SL", "A321 CFM SL" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_321_cfm_sl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A321 IAE", "A321", new List<string> { "Fenix A321 IAE", "FenixA321 IAE", "A321 IAE" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_321_iae/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("Fenix A321 IAE Sharklets", "A321", new List<string> { "Fenix A321 IAE SL", "FenixA321 IAE SL", "A321 IAE SL" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_321_iae_sl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This row and the next five pass a ten-entry array with "0" at index 0, "2" at index
            // 6, "3" at index 8 and "FULL" at index 9, and "-" in the other six slots. The "-"
            // entries hold the named labels at those indices, so removing one would shift every
            // later label down by one. These paths contain spaces, which are part of the folder
            // names.
            AddFs2020Addon("Flight Sim Labs Airbus A321ceo CFM Sharklets", "A321", new List<string> { "FSLabs A321-211(SL)", "FSLabs A321-211" }, "fslabs a321-sl cfm/aircraft.cfg", new[] { "0", "-", "-", "-", "-", "-", "2", "-", "3", "FULL" });
            AddFs2020Addon("Flight Sim Labs Airbus A321ceo CFM", "A321", new List<string> { "FSLabs A321-211" }, "fslabs a321 cfm/aircraft.cfg", new[] { "0", "-", "-", "-", "-", "-", "2", "-", "3", "FULL" });
            // The last four rows of this run have a shared root and simobjects/airplanes in front
            // of their space-containing folder. The two rows above use that kind of folder
            // directly, while their label arrays match.
            AddFs2020Addon("Flight Sim Labs Airbus A321ceo IAE Sharklets", "A321", new List<string> { "FSLabs A321-231(SL)", "FSLabs A321-231" }, "fsl-a32x/simobjects/airplanes/fslabs a321-sl iae/aircraft.cfg", new[] { "0", "-", "-", "-", "-", "-", "2", "-", "3", "FULL" });
            AddFs2020Addon("Flight Sim Labs Airbus A321ceo IAE", "A321", new List<string> { "FSLabs A321-231" }, "fsl-a32x/simobjects/airplanes/fslabs a321 iae/aircraft.cfg", new[] { "0", "-", "-", "-", "-", "-", "2", "-", "3", "FULL" });
            AddFs2020Addon("Flight Sim Labs Airbus A321neo LEAP", "A21N", new List<string> { "FSLabs A321-251NX", "FSLabs A321-253NX" }, "fsl-a32x/simobjects/airplanes/fslabs a321-neo leap/aircraft.cfg", new[] { "0", "-", "-", "-", "-", "-", "2", "-", "3", "FULL" });
            AddFs2020Addon("Flight Sim Labs Airbus A321neo PW", "A21N", new List<string> { "FSLabs A321-271NX" }, "fsl-a32x/simobjects/airplanes/fslabs a321-neo pw/aircraft.cfg", new[] { "0", "-", "-", "-", "-", "-", "2", "-", "3", "FULL" });
            // These three short-path rows share display name, code and first list string. Only the
            // second list string and the folder name tell them apart.
            AddFs2020Addon("FlightFX Cessna Citation X", "C750", new List<string> { "Cessna Citation X", "C750" }, "ce750/aircraft.cfg");
            AddFs2020Addon("FlightFX Cessna Citation X", "C750", new List<string> { "Cessna Citation X", "C750 Winglets" }, "ce750w/aircraft.cfg");
            AddFs2020Addon("FlightFX Cessna Citation X", "C750", new List<string> { "Cessna Citation X", "C750 Winglets - Lite Textures" }, "ce750w-lite/aircraft.cfg");
            AddFs2020Addon("FlightFX HJet HA 420", "HDJT", new List<string> { "HJET HA420" }, "ffx-aircraft-hjet/simobjects/airplanes/mg-hjet/aircraft.cfg");
            AddFs2020Addon("FlightFX SF50 Vision Jet G2", "SF50", new List<string> { "FFX Vision Jet Shuttle", "Vision Jet G2" }, "fs20-ffx-aircraft-visionjet/content/simobjects/airplanes/visionjet/aircraft.cfg");
            // Three short-path rows, each with its own code. The first display name capitalises a
            // word that the next two write in lower case, while their list strings keep the
            // capital. Each string is passed exactly as written.
            AddFs2020Addon("Fly The Maddog X MD-82", "MD82", new List<string> { "Fly The Maddog X MD-82" }, "maddogx/aircraft.cfg");
            AddFs2020Addon("Fly the Maddog X MD-83", "MD83", new List<string> { "Fly The Maddog X MD-83" }, "maddogx83/aircraft.cfg");
            AddFs2020Addon("Fly the Maddog X MD-88", "MD88", new List<string> { "Fly The Maddog X MD-88" }, "maddogx88/aircraft.cfg");
            // This list holds eleven strings, the most in the AddFs2020Addon group. Some of them
            // differ from each other only by a space or by letter case. Nothing here normalises
            // them, so every spelling that should be passed appears on its own.
            AddFs2020Addon("FlyByWire Airbus A32NX", "A20N", new List<string> { "Airbus A320 NX", "Airbus A320 Neo", "Airbus A320Neo", "FBW A32NX", "FBW Airbus A320 Neo", "FlyByWire Airbus A320 Neo", "FWB", "A320 Neo", "A320NEO", "A32NX_FBW", "A32NX" }, "flybywire_a320_neo/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("FlyByWire Airbus A380X", "A388", new List<string> { "FlyByWire A380", "Airbus A380-842", "A380", "A380X", "FBW A388" }, "flybywire_a380_842/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("FSX360 Boeing 717", "B712", new List<string> { "Boeing 717-200" }, "fsx360-aircraft-m717/simobjects/airplanes/fsx360_b717/aircraft.cfg", new string[0]);
            AddFs2020Addon("Got Friends Vertigo", "LEG2", new List<string> { "Vertigo (GTN-750)" }, "gotfriends-vertigo/simobjects/airplanes/gotfriends-vertigo-standard/aircraft.cfg", new string[0]);
            // These four list strings spell one model in different styles, with spaces, an
            // underscore or a hyphen. The row also passes the six-entry labels.
            AddFs2020Addon("Headwind Simulations A339X", "A339", new List<string> { "Airbus A330-900neo", "A330_900", "Headwind A330-900", "Headwind-A330neo" }, "headwind_a330neo/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This row and the next share four of their six list strings, including the type
            // code's own text. Their paths differ only in the variant folder, so the shared
            // strings reach the helper under two display names.
            AddFs2020Addon("Horizon Simulations Boeing 787-9 (GE)", "B789", new List<string> { "Boeing 787-9 (GE)", "B789", "B787-9 (GE)", "Horizon Simulations B787-9", "HorizonSim789", "HS-789" }, "horizonsim-aircraft-787-9/simobjects/airplanes/horizonsim_b787_9_genx/aircraft.cfg");
            AddFs2020Addon("Horizon Simulations Boeing 787-9 (RR)", "B789", new List<string> { "Boeing 787-9 (RR)", "B789", "B787-9 (RR)", "Horizon Simulations B787-9", "HorizonSim789", "HS-789" }, "horizonsim-aircraft-787-9/simobjects/airplanes/horizonsim_b787_9_trent/aircraft.cfg");
            // The path's single folder contains a space. The list repeats the code's text and adds
            // a second code-like string; both are passed as ordinary list entries.
            AddFs2020Addon("iFly 737 MAX8", "B38M", new List<string> { "iFly 737-MAX8", "B38M", "B738M" }, "ifly 737-max8/aircraft.cfg");
            // This row and the next share display name and code. They differ in their list string
            // and in the variant folder under one root.
            AddFs2020Addon("iniBuilds A300-600R Airliner", "A306", new List<string> { "A300 Freighter PW" }, "inibuilds-aircraft-a300-600/simobjects/airplanes/inibuilds-aircraft-a306f-pw/aircraft.cfg");
            AddFs2020Addon("iniBuilds A300-600R Airliner", "A306", new List<string> { "A300-600RF GE" }, "inibuilds-aircraft-a300-600/simobjects/airplanes/inibuilds-aircraft-a306f/aircraft.cfg");
            // This path ends in aircraft.CFG in upper case, unlike the other rows in this group.
            // The case is kept exactly as written.
            AddFs2020Addon("iniBuilds Airbus A320neo", "A20N", new List<string> { "iniBuilds Airbus A320neo", "Airbus A320neo v2", "A320neo" }, "microsoft-aircraft-a320neo/aircraft.CFG");
            // This row and the next share a code and list the code's own text as an entry. Both
            // point into the same root folder, with different variant folders.
            AddFs2020Addon("iniBuilds A350-900 Airliner", "A359", new List<string> { "A350-900 4K", "A350-900 8K", "Airbus A350-900", "A359", "iniBuilds A350-900" }, "inibuilds-aircraft-a350/simobjects/airplanes/inibuilds-aircraft-a350-900/aircraft.cfg");
            AddFs2020Addon("iniBuilds A350-900 ULR Airliner", "A359", new List<string> { "A350-900 ULR", "Airbus A350-900 ULR", "A359", "iniBuilds A350-900 ULR" }, "inibuilds-aircraft-a350/simobjects/airplanes/inibuilds-aircraft-a350-900-ulr/aircraft.cfg");
            // This path starts with an extra community/ folder, which makes it one level deeper
            // than the row above even though both lead to the same inner folder chain.
            AddFs2020Addon("iniBuilds A350-1000 Airliner", "A35K", new List<string> { "A350-1000", "Airbus A350-1000", "A35K", "iniBuilds A350-1000" }, "community/inibuilds-aircraft-a350/simobjects/airplanes/inibuilds-aircraft-a350-1000/aircraft.cfg");
            AddFs2020Addon("iniBuilds Antonov An-225 Mriya", "A225", new List<string> { "Antonov Airlines" }, "microsoft_aircraft_an225/aircraft.cfg");
            AddFs2020Addon("IRIS Pilatus PC-21", "PC21", new List<string> { "PC-21" }, "iris-aircraft-pc21/simobjects/airplanes/iris-aircraft-pc21/aircraft.cfg");
            // This row and the next three share a display name but not a code: the first has one
            // code, the middle two a second, the last a third. Their paths begin with an fs24-
            // folder although they are AddFs2020Addon calls, and nothing in this file ties a
            // path's root folder to the helper it is passed to.
            AddFs2020Addon("Just Flight 146 Professional", "B461", new List<string> { "Just Flight 146-100", "BAe 146-100", "Just Flight BAe146-100" }, "fs24-justflight-aircraft-146/content/simobjects/airplanes/jf_146_100/aircraft.cfg");
            AddFs2020Addon("Just Flight 146 Professional", "B462", new List<string> { "Just Flight 146-200", "BAe 146-200" }, "fs24-justflight-aircraft-146/content/simobjects/airplanes/jf_146_200/aircraft.cfg");
            AddFs2020Addon("Just Flight 146 Professional", "B462", new List<string> { "Just Flight 146-200QC" }, "fs24-justflight-aircraft-146/content/simobjects/airplanes/jf_146_200qc/aircraft.cfg");
            AddFs2020Addon("Just Flight 146 Professional", "B463", new List<string> { "Just Flight 146-300", "BAe 146-300" }, "fs24-justflight-aircraft-146/content/simobjects/airplanes/jf_146_300/aircraft.cfg");
            // This row and the next three pass the same ten-entry array: "UP" at index 0, degree
            // labels at indices 1, 2, 4 and 6, "FULL DOWN" at index 9, and "-" at indices 3, 5, 7
            // and 8. Keeping every "-" holds each named label at its index. These paths use a
            // folder with spaces.
            AddFs2020Addon("Just Flight Fokker F28-1000", "F28", new List<string> { "Just Flight Fokker F28-1000" }, "just flight fokker f28-1000/aircraft.cfg", new[] { "UP", "6°", "11°", "-", "18°", "-", "25°", "-", "-", "FULL DOWN" });
            AddFs2020Addon("Just Flight Fokker F28-2000", "F28", new List<string> { "Just Flight Fokker F28-2000" }, "just flight fokker f28-2000/aircraft.cfg", new[] { "UP", "6°", "11°", "-", "18°", "-", "25°", "-", "-", "FULL DOWN" });
            AddFs2020Addon("Just Flight Fokker F28-3000", "F28", new List<string> { "Just Flight Fokker F28-3000" }, "just flight fokker f28-3000/aircraft.cfg", new[] { "UP", "6°", "11°", "-", "18°", "-", "25°", "-", "-", "FULL DOWN" });
            AddFs2020Addon("Just Flight Fokker F28-4000", "F28", new List<string> { "Just Flight Fokker F28-4000" }, "just flight fokker f28-4000/aircraft.cfg", new[] { "UP", "6°", "11°", "-", "18°", "-", "25°", "-", "-", "FULL DOWN" });
            // Three short-path rows, each with its own code. Only the last one carries two list
            // strings.
            AddFs2020Addon("Just Flight RJ70 Professional", "RJ70", new List<string> { "Just Flight RJ70" }, "jf_rj_70/aircraft.cfg");
            AddFs2020Addon("Just Flight RJ85 Professional", "RJ85", new List<string> { "Just Flight RJ85" }, "jf_rj_85/aircraft.cfg");
            AddFs2020Addon("Just Flight RJ100 Professional", "RJ1H", new List<string> { "Just Flight RJ100", "BAe RJ100" }, "jf_rj_100/aircraft.cfg");
            AddFs2020Addon("Kuro 787-8", "B788", new List<string> { "Boeing 787-8" }, "kuro_b787-8/simobjects/airplanes/kuro_b787_8/aircraft.cfg");
            // This row and the next share display name and code. The next row's second list string
            // also appears in two rows further down under a different display name, and this row's
            // single string is reused there too, so both strings are passed more than once.
            AddFs2020Addon("LatinVFR Airbus A320ceo", "A320", new List<string> { "Airbus A320 CFM" }, "lvfr-airbus-a320-ceo/simobjects/airplanes/lvfr-320-cfm/aircraft.cfg");
            AddFs2020Addon("LatinVFR Airbus A320ceo", "A320", new List<string> { "Airbus A320 IAE", "lvfr-airbus-a320-ceo" }, "lvfr-airbus-a320-ceo/simobjects/airplanes/a320ceoiae/aircraft.cfg");
            // Three rows share one display name and code under an fs20- root with a content
            // folder. They differ in their variant folders, and only the third row's list holds
            // two strings.
            AddFs2020Addon("LatinVFR Airbus A321ceo", "A321", new List<string> { "A321", "Airbus A321ceo CFM" }, "fs20-lvfr-a321/content/simobjects/airplanes/lvfr-321-cfm-l/aircraft.cfg");
            AddFs2020Addon("LatinVFR Airbus A321ceo", "A321", new List<string> { "Airbus A321ceoIAE" }, "fs20-lvfr-a321/content/simobjects/airplanes/lvfr-321-iae-l/aircraft.cfg");
            AddFs2020Addon("LatinVFR Airbus A321ceo", "A321", new List<string> { "A321p2f CFM", "A321ceoIAE SL" }, "fs20-lvfr-a321/content/simobjects/airplanes/lvfr-32b-cfm-l/aircraft.cfg");
            // The six rows from here to the end of this run all pass the six-entry labels. Each
            // row's list ends with a lower-case hyphenated token of its own family.
            AddFs2020Addon("LatinVFR Horizon Simulations Airbus A319ceo", "A319", new List<string> { "Airbus A319 CFM", "lvfr-airbus-a319-ceo" }, "lvfr-horizonsim-airbus-a319-ceo/simobjects/airplanes/a319ceocfm/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("LatinVFR Horizon Simulations Airbus A320ceo", "A320", new List<string> { "Airbus A320 CFM", "lvfr-airbus-a320-ceo" }, "lvfr-horizonsim-airbus-a320-ceo/simobjects/airplanes/a320ceocfm/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("LatinVFR Horizon Simulations Airbus A320ceo", "A320", new List<string> { "Airbus A320 CFM SL", "lvfr-airbus-a320-ceo" }, "lvfr-horizonsim-airbus-a320-ceo/simobjects/airplanes/a320ceocfmsl/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // This row and the next two are identical in display name, code, list and labels. Only
            // the path's variant folder differs, so the helper receives three calls that vary in
            // the path alone.
            AddFs2020Addon("LatinVFR Horizon Simulations Airbus A321neo", "A21N", new List<string> { "LatinVFR Airbus A321neo", "Airbus A321neo", "lvfr-airbus-a321-neo" }, "lvfr-horizonsim-airbus-a321-neo/simobjects/airplanes/aircrafta321neolrpw/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("LatinVFR Horizon Simulations Airbus A321neo", "A21N", new List<string> { "LatinVFR Airbus A321neo", "Airbus A321neo", "lvfr-airbus-a321-neo" }, "lvfr-horizonsim-airbus-a321-neo/simobjects/airplanes/aircrafta321neopw/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2020Addon("LatinVFR Horizon Simulations Airbus A321neo", "A21N", new List<string> { "LatinVFR Airbus A321neo", "Airbus A321neo", "lvfr-airbus-a321-neo" }, "lvfr-horizonsim-airbus-a321-neo/simobjects/airplanes/a321neoleap/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // Four rows over two codes. The first two share a code and one list string; the last
            // two share a code and two list strings. Both pairs use different variant folders.
            AddFs2020Addon("Microsoft ATR 42-600", "AT46", new List<string> { "ATR 42-600", "MS AT46", "Hans Hartmann ATR 42-600" }, "microsoft-aircraft-atr/simobjects/airplanes/microsoft_atr_42_600/aircraft.cfg");
            AddFs2020Addon("Microsoft ATR 42-600S", "AT46", new List<string> { "ATR 42-600S", "MS AT46" }, "microsoft-aircraft-atr/simobjects/airplanes/microsoft_atr_42_600s/aircraft.cfg");
            AddFs2020Addon("Microsoft ATR 72-600", "AT76", new List<string> { "ATR 72-600", "MS AT76", "Hans Hartmann ATR 72-600" }, "microsoft_atr_72_600/aircraft.cfg");
            // This path has two extra leading folders in front of the root used two rows up, and
            // the row above uses the short shape. Three path shapes therefore appear among these
            // four rows.
            AddFs2020Addon("Microsoft ATR 72-600F", "AT76", new List<string> { "ATR 72-600F", "ATR 72-600", "MS AT76", "Microsoft ATR 72 600F" }, "official2020/onestore/microsoft-aircraft-atr/simobjects/airplanes/microsoft_atr_72_600f/aircraft.cfg");
            AddFs2020Addon("Microsoft Airbus A310-300", "A310", new List<string> { "A310-300", "Airbus A310-300" }, "microsoft_a310_300/aircraft.cfg");
            AddFs2020Addon("Microsoft DHC-4 Caribou", "DHC4", new List<string> { "DHC-4 Caribou" }, "fs20-microsoft-aircraft-dhc4-caribou/content/simobjects/airplanes/microsoft-aircraft-dhc4-caribou/aircraft.cfg");
            // This AddFs2020Addon path also begins with an fs24- folder and a content folder, and
            // the row passes an empty label array.
            AddFs2020Addon("Microsoft Douglas DC-3", "DC3", new List<string> { "Douglas DC-3" }, "fs24-microsoft-aircraft-dc3/content/simobjects/airplanes/douglas-dc3/aircraft.cfg", new string[0]);
            // This array has seven entries: "UP" at index 0, four numeric labels at indices 1 to
            // 4, "DN" at index 5 and a trailing "-" at index 6. The trailing filler makes the
            // length seven rather than six.
            AddFs2020Addon("Microsoft NAMC YS-11", "YS11", new List<string> { "YS-11" }, "microsoft-aircraft-ys11/simobjects/airplanes/microsoft-aircraft-ys11/aircraft.cfg", new[] { "UP", "10", "15", "20", "25", "DN", "-" });
            // Rows from here use two layouts for one code family. The first eight go through a
            // per-model root and simobjects/airplanes into a folder with a space; the rest use one
            // space-containing folder directly followed by aircraft.cfg.
            AddFs2020Addon("PMDG Boeing 737-600", "B736", new List<string> { "PMDG 737-600" }, "pmdg-aircraft-736/simobjects/airplanes/pmdg 737-600/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-700", "B737", new List<string> { "PMDG 737-700" }, "pmdg-aircraft-737/simobjects/airplanes/pmdg 737-700/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-700 BBJ", "B737", new List<string> { "PMDG 737-700BBJ", "PMDG 737-BBJ SSW" }, "pmdg-aircraft-737/simobjects/airplanes/pmdg 737-700bbj/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-700 BDSF", "B737", new List<string> { "PMDG 737-700BDSF", "PMDG 737-700 BDSF" }, "pmdg-aircraft-737/simobjects/airplanes/pmdg 737-700bdsf/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-800", "B738", new List<string> { "PMDG 737-800" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-800 BBJ2", "B738", new List<string> { "PMDG 737-BBJ2", "PMDG 737-800BBJ2" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800bbj2/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-800 BCF", "B738", new List<string> { "PMDG 737-800BCF" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800bcf/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-800 BDSF", "B738", new List<string> { "PMDG 737-800BDSF" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800bdsf/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-900", "B739", new List<string> { "PMDG 737-900" }, "pmdg 737-900/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 737-900ER", "B739", new List<string> { "PMDG 737-900ER" }, "pmdg 737-900er/aircraft.cfg");
            // This row and the next two are identical except for the last word of the path's
            // folder. Each calls the helper with the same name, code and list.
            AddFs2020Addon("PMDG Boeing 777-200ER", "B772", new List<string> { "PMDG 777-200ER" }, "pmdg 777-200er ge/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 777-200ER", "B772", new List<string> { "PMDG 777-200ER" }, "pmdg 777-200er pw/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 777-200ER", "B772", new List<string> { "PMDG 777-200ER" }, "pmdg 777-200er rr/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 777-200LR", "B77L", new List<string> { "PMDG 777-200LR" }, "pmdg 777-200lr/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 777-300ER", "B77W", new List<string> { "PMDG 777-300ER" }, "pmdg 777-300er/aircraft.cfg");
            AddFs2020Addon("PMDG Boeing 777F", "B77L", new List<string> { "PMDG 777F" }, "pmdg 777f/aircraft.cfg");
            AddFs2020Addon("PMDG Douglas DC-6A", "DC6", new List<string> { "PMDG DC-6A" }, "pmdg dc-6a/aircraft.cfg");
            AddFs2020Addon("PMDG Douglas DC-6B", "DC6", new List<string> { "PMDG DC-6B" }, "pmdg dc-6b/aircraft.cfg");
            // Two rows with one display name and code. Their root folders differ by a trailing
            // tag, and the second row's list holds two strings.
            AddFs2020Addon("ProSim737", "B738", new List<string> { "Prosim_B738 2023" }, "prosim-b738-v2024/simobjects/airplanes/prosim-b738-2023/aircraft.cfg");
            AddFs2020Addon("ProSim737", "B738", new List<string> { "Prosim_B738 2024", "Prosim-B738 2024 ProSim" }, "prosim-b738.old/simobjects/airplanes/prosim-b738-2024/aircraft.cfg");
            // This array has eight entries: "UP" at index 0, "0" at index 1, the same
            // "DIAL-A-FLAP" text at indices 2, 3 and 4, then "28", "35" and "50" at indices 5 to
            // 7. Repeated text in an array is kept as separate entries, so the three copies each
            // hold a slot.
            AddFs2020Addon("SimWorks Studios Kodiak 100", "K100", new List<string> { "Kodiak 100 Ethnos 360 Tundra CP" }, "sws_kodiak_tundra_cp/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            // This path starts with a community/ folder, and the row leaves the fifth argument
            // out.
            AddFs2020Addon("Skyward Simulations DA-50RG", "DA50", new List<string> { "DA50" }, "community/skyward-aircraft-da50/simobjects/airplanes/st50/aircraft.cfg");
            // These four rows pass the same eight-entry array as the row two above, each as its
            // own allocation. Their short paths differ only by suffixes in the folder name.
            AddFs2020Addon("TFDi Design MD-11 Passenger GE", "MD11", new List<string> { "TFDi Design MD-11 GE" }, "tfdi_design_md-11_ge/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            AddFs2020Addon("TFDi Design MD-11 Passenger PW", "MD11", new List<string> { "TFDi Design MD-11 PW" }, "tfdi_design_md-11_pw/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            AddFs2020Addon("TFDi Design MD-11 Freighter GE", "MD11", new List<string> { "TFDi Design MD-11BCF GE" }, "tfdi_design_md-11f_ge/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            AddFs2020Addon("TFDi Design MD-11 Freighter PW", "MD11", new List<string> { "TFDi Design MD-11F PW4462" }, "tfdi_design_md-11f_pw/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            // The four rows ending the AddFs2020Addon group start with an fs20- folder and a
            // content folder. The last two share a display name but have different codes and
            // variant folders.
            AddFs2020Addon("Virtualcol A220 Series", "BCS3", new List<string> { "Virtualcol A220-300" }, "fs20-virtualcol-aircraft-a220/content/simobjects/airplanes/vcol_a2203_aircraft/aircraft.cfg");
            AddFs2020Addon("Virtualcol DASH 8-100", "DH8A", new List<string> { "Virtualcol DASH 8-100" }, "fs20-virtualcol-aircraft-dash81/content/simobjects/airplanes/vcol_dash81_aircraft/aircraft.cfg", new string[0]);
            AddFs2020Addon("Virtualcol Embraer 190-195 Series", "E190", new List<string> { "Virtualcol Embraer 190" }, "fs20-virtualcol-aircraft-emb190/content/simobjects/airplanes/vcolemb190_aircraft/aircraft.cfg");
            AddFs2020Addon("Virtualcol Embraer 190-195 Series", "E195", new List<string> { "Virtualcol Embraer 195" }, "fs20-virtualcol-aircraft-emb190/content/simobjects/airplanes/vcolemb195_aircraft/aircraft.cfg");
            // AddFs2024Addon rows, 197 in all, use the same argument order as AddFs2020Addon. Most
            // paths go through presets, two more folders and a config folder before aircraft.cfg,
            // as here, where that chain follows a single short root. Most rows carry a single list
            // string.
            AddFs2024Addon("A2A Simulations Accu-Sim Aerostar 600", "AEST", new List<string> { "A2A Piper Aerostar 600" }, "aerostar600/presets/a2a/base/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo Aero Vodochody L-39", "L39", new List<string> { "L-39 Albatros" }, "fs24-asobo-aircraft-l39-reno/content/simobjects/airplanes/asobo_l39_reno/presets/asobo/l39_reno/config/aircraft.cfg");
            // This row and the next share display name and code and differ only in the preset
            // folder under the same root and the list string.
            AddFs2024Addon("Asobo Beechcraft Baron G58", "BE58", new List<string> { "Beech Baron G58 Private Charter" }, "fs24-asobo-aircraft-baron-g58/content/simobjects/airplanes/asobo_baron_g58/presets/asobo/baron_g58_private_charter/config/aircraft.cfg");
            AddFs2024Addon("Asobo Beechcraft Baron G58", "BE58", new List<string> { "Beech Baron G58" }, "fs24-asobo-aircraft-baron-g58/content/simobjects/airplanes/asobo_baron_g58/presets/asobo/baron_g58/config/aircraft.cfg");
            AddFs2024Addon("Asobo Beechcraft King Air 350i", "B350", new List<string> { "Beechcraft King Air" }, "fs24-asobo-aircraft-kingair350/content/simobjects/airplanes/asobo_kingair350/presets/asobo/kingair350/config/aircraft.cfg");
            // Two rows with one display name and code under a short root. Each points at its own
            // preset folder and passes its own single list string.
            AddFs2024Addon("Asobo Boeing 737 Max", "B38M", new List<string> { "737 Max 8 BBJ" }, "asobo_b737max/presets/asobo/b737max8_bbj/config/aircraft.cfg");
            AddFs2024Addon("Asobo Boeing 737 Max", "B38M", new List<string> { "737 Max 8 Passengers" }, "asobo_b737max/presets/asobo/b737max8_passengers/config/aircraft.cfg");
            // This row and the next use preset folder names that begin with a single letter and an
            // underscore. The strings are passed unchanged, like every other path.
            AddFs2024Addon("Asobo Boeing 747-8", "B748", new List<string> { "747-8F" }, "fs24-asobo-aircraft-b7478i/content/simobjects/airplanes/asobo_b747_8i/presets/microsoft/b_b747_8_freighter/config/aircraft.cfg");
            AddFs2024Addon("Asobo Boeing 747-8", "B748", new List<string> { "747-8i" }, "fs24-asobo-aircraft-b7478i/content/simobjects/airplanes/asobo_b747_8i/presets/microsoft/a_b747_8_passenger/config/aircraft.cfg");
            AddFs2024Addon("Asobo Boeing 787-10 Dreamliner", "B78X", new List<string> { "787-10" }, "fs24-asobo-aircraft-b787-10/content/simobjects/airplanes/asobo_b787/presets/asobo/b787_10/config/aircraft.cfg");
            AddFs2024Addon("Asobo Bonanza G36", "BE36", new List<string> { "Beechcraft Bonanza Private Charter" }, "fs24-asobo-aircraft-bonanza-g36/content/simobjects/airplanes/asobo_bonanza_g36/presets/asobo/bonanza_private/config/aircraft.cfg", new string[0]);
            // These eight rows share one code over two display names. Within each display name the
            // root stays the same and only the preset folder and list string change.
            AddFs2024Addon("Asobo C172SP Classic", "C172", new List<string> { "C172SP Classic Cargo" }, "asobo_c172sp/presets/asobo/c172sp_classic_cargo/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP Classic", "C172", new List<string> { "C172SP Classic Passengers" }, "asobo_c172sp/presets/asobo/c172sp_classic_passengers/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP G1000", "C172", new List<string> { "C172SP G1000 Aerial Advertising" }, "fs24-asobo-aircraft-c172sp-as1000/content/simobjects/airplanes/asobo_c172sp_g1000/presets/asobo/c172sp_avionics_aerialad/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP G1000", "C172", new List<string> { "C172SP G1000 Cargo" }, "fs24-asobo-aircraft-c172sp-as1000/content/simobjects/airplanes/asobo_c172sp_g1000/presets/asobo/c172sp_avionics_cargo/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP G1000", "C172", new List<string> { "C172SP G1000 Passengers" }, "fs24-asobo-aircraft-c172sp-as1000/content/simobjects/airplanes/asobo_c172sp_g1000/presets/asobo/c172sp_avionics_passengers/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP G1000", "C172", new List<string> { "C172SP G1000 Passengers Floats" }, "fs24-asobo-aircraft-c172sp-as1000/content/simobjects/airplanes/asobo_c172sp_g1000/presets/asobo/c172sp_avionics_passengers_floats/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP G1000", "C172", new List<string> { "C172SP G1000 Passengers Skis" }, "fs24-asobo-aircraft-c172sp-as1000/content/simobjects/airplanes/asobo_c172sp_g1000/presets/asobo/c172sp_avionics_passengers_skis/config/aircraft.cfg");
            AddFs2024Addon("Asobo C172SP G1000", "C172", new List<string> { "C172SP G1000 Tow" }, "fs24-asobo-aircraft-c172sp-as1000/content/simobjects/airplanes/asobo_c172sp_g1000/presets/asobo/c172sp_avionics_tow/config/aircraft.cfg");
            AddFs2024Addon("Asobo Cessna C152", "C152", new List<string> { "Cessna C152" }, "fs24-asobo-aircraft-c152/content/simobjects/airplanes/asobo_c152/presets/asobo/cessna_c152/config/aircraft.cfg");
            AddFs2024Addon("Asobo Cessna C152", "C152", new List<string> { "Cessna C152 Aerial Advertising" }, "fs24-asobo-aircraft-c152/content/simobjects/airplanes/asobo_c152/presets/asobo/cessna_c152_aerial_ad/config/aircraft.cfg");
            // These six rows all pass the three-entry array "UP", "TO/APR", "LAND" and differ only
            // in list string and preset folder.
            AddFs2024Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "C208B Floats Passengers" }, "fs24-asobo-aircraft-208b-grand-caravan-ex/content/simobjects/airplanes/asobo_c208b/presets/asobo/c208b_floats_passengers/config/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2024Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "C208B Medic" }, "fs24-asobo-aircraft-208b-grand-caravan-ex/content/simobjects/airplanes/asobo_c208b/presets/asobo/c208b_medic/config/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2024Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "C208B Skydive" }, "fs24-asobo-aircraft-208b-grand-caravan-ex/content/simobjects/airplanes/asobo_c208b/presets/asobo/c208b_skydive/config/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2024Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "C208B Scientific" }, "fs24-asobo-aircraft-208b-grand-caravan-ex/content/simobjects/airplanes/asobo_c208b/presets/asobo/c208b_scientific/config/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2024Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "C208B Cargo" }, "fs24-asobo-aircraft-208b-grand-caravan-ex/content/simobjects/airplanes/asobo_c208b/presets/asobo/c208b_cargo/config/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2024Addon("Asobo Cessna 208B Grand Caravan EX", "C208", new List<string> { "C208B Passengers" }, "fs24-asobo-aircraft-208b-grand-caravan-ex/content/simobjects/airplanes/asobo_c208b/presets/asobo/c208b_passengers/config/aircraft.cfg", new[] { "UP", "TO/APR", "LAND" });
            AddFs2024Addon("Asobo Cessna Citation CJ4", "C25C", new List<string> { "Cessna Citation CJ4" }, "fs24-asobo-aircraft-cj4/content/simobjects/airplanes/asobo_cj4/presets/asobo/cj4/config/aircraft.cfg");
            AddFs2024Addon("Asobo Cessna Citation Longitude", "C700", new List<string> { "Asobo Cessna Citation Longitude Passengers" }, "fs24-asobo-aircraft-longitude/content/simobjects/airplanes/asobo_longitude/presets/asobo/longitude_passengers/config/aircraft.cfg");
            // The empty label array here matches the form used by several other rows in this
            // group. It is a zero-length array, not an omitted argument.
            AddFs2024Addon("Asobo CL-415", "CL2T", new List<string> { "CL415 Firefighting" }, "fs24-asobo-aircraft-cl415/content/simobjects/airplanes/asobo_cl415/presets/asobo/cl415/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo Diamond DA62", "DA62", new List<string> { "DA62 Passengers" }, "asobo_da62/presets/asobo/da62_passengers/config/aircraft.cfg");
            AddFs2024Addon("Asobo Extra 330LT", "E300", new List<string> { "Extra 330 Passengers" }, "fs24-asobo-aircraft-e330/content/simobjects/airplanes/asobo_extra_330/presets/asobo/e330_passenger/config/aircraft.cfg", new string[0]);
            // This row passes an empty string as its second argument together with an empty label
            // array. Rows in this group with that empty second argument all pass new string[0] as
            // well.
            AddFs2024Addon("Asobo F/A-18E", "", new List<string> { "FA18E SuperHornet" }, "fs24-asobo-aircraft-fa18e/content/simobjects/airplanes/asobo_fa18/presets/asobo/fa18e_superhornet/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo Flight Design CT", "FDCT", new List<string> { "Flight Design CT" }, "fs24-asobo-aircraft-flightdesignct/content/simobjects/airplanes/asobo_ctsl/presets/asobo/flightdesign_ctsl/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo Heart Aerospace ES-30", "", new List<string> { "ES30 Passengers" }, "fs24-asobo-aircraft-es30/content/simobjects/airplanes/asobo_es30/presets/asobo/es30_passengers/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo Robin DR400/100 Cadet", "DR40", new List<string> { "Robin DR400" }, "fs24-asobo-aircraft-dr400/content/simobjects/airplanes/asobo_dr400/presets/asobo/robin_dr400/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo TBM 930", "TBM9", new List<string> { "Asobo TBM 930" }, "fs24-asobo-aircraft-tbm930/content/simobjects/airplanes/asobo_tbm930/presets/asobo/tbm930_passengers/config/aircraft.cfg");
            AddFs2024Addon("Asobo XCub", "CC19", new List<string> { "XCub Passengers Big Wheels" }, "fs24-asobo-aircraft-xcub/content/simobjects/airplanes/asobo_xcub/presets/asobo/xcub_passengers_big_wheels/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo XCub", "CC19", new List<string> { "XCub Passengers Floats" }, "fs24-asobo-aircraft-xcub/content/simobjects/airplanes/asobo_xcub/presets/asobo/xcub_passengers_floats/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo XCub", "CC19", new List<string> { "XCub Passengers" }, "fs24-asobo-aircraft-xcub/content/simobjects/airplanes/asobo_xcub/presets/asobo/xcub_passengers/config/aircraft.cfg", new string[0]);
            // These three rows share display name and code and pass empty arrays. Their root lacks
            // the fs24- and content folders that most neighbouring paths have.
            AddFs2024Addon("Black Box Simulation Britten-Norman Islander BN-2", "BN2P", new List<string> { "BN2 Islander - Passenger / Analogue" }, "blackboxsimulation-bn2islander24/simobjects/airplanes/bbs_bn2_piston/presets/bbs/a_pax_steam/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Black Box Simulation Britten-Norman Islander BN-2", "BN2P", new List<string> { "BN2 Islander - Passenger / Garmin" }, "blackboxsimulation-bn2islander24/simobjects/airplanes/bbs_bn2_piston/presets/bbs/c_pax_g3000/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Black Box Simulation Britten-Norman Islander BN-2", "BN2P", new List<string> { "BN2 Islander - Passenger / Garmin / Tip Tanks" }, "blackboxsimulation-bn2islander24/simobjects/airplanes/bbs_bn2_piston/presets/bbs/d_pax_g3000_tiptank/config/aircraft.cfg", new string[0]);
            // This row and the next pass identical lists and use paths with no presets or config
            // folders, so they are shallower than the surrounding rows. Their root begins with
            // fs20- even though they are AddFs2024Addon calls.
            AddFs2024Addon("BravoAirspace Boeing 787-9 Dreamliner", "B789", new List<string> { "B787-9" }, "fs20-bravoairspace-bravoairspace-787-9-dreamliner/content/simobjects/airplanes/_ge/aircraft.cfg");
            AddFs2024Addon("BravoAirspace Boeing 787-9 Dreamliner", "B789", new List<string> { "B787-9" }, "fs20-bravoairspace-bravoairspace-787-9-dreamliner/content/simobjects/airplanes/_rr/aircraft.cfg");
            AddFs2024Addon("Captain Sim 767-300F", "B763", new List<string> { "Captain Sim Boeing 767-300F" }, "cs763f/presets/captainsim/cs763f/config/aircraft.cfg");
            AddFs2024Addon("Carenado Beechcraft C90 GTX King Air", "BE9L", new List<string> { "King Air C90 GTX Passengers" }, "microsoft_c90_gtx/presets/microsoft/c90_gtx/config/aircraft.cfg");
            // These five rows share display name and code. Their preset folder names contain
            // spaces, which are part of the path strings.
            AddFs2024Addon("Carenado Cessna 185 Skywagon", "C185", new List<string> { "C185F Skywagon Ski" }, "fs24-microsoft-aircraft-c185f-skywagon/content/simobjects/airplanes/microsoft_c185f_skywagon/presets/microsoft/185f skywagon ski/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 185 Skywagon", "C185", new List<string> { "C185F Skywagon Fairing" }, "fs24-microsoft-aircraft-c185f-skywagon/content/simobjects/airplanes/microsoft_c185f_skywagon/presets/microsoft/185f skywagon fairing/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 185 Skywagon", "C185", new List<string> { "C185F Skywagon Standard" }, "fs24-microsoft-aircraft-c185f-skywagon/content/simobjects/airplanes/microsoft_c185f_skywagon/presets/microsoft/185f skywagon standard/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 185 Skywagon", "C185", new List<string> { "C185F Skywagon Tundra" }, "fs24-microsoft-aircraft-c185f-skywagon/content/simobjects/airplanes/microsoft_c185f_skywagon/presets/microsoft/185f skywagon tundra/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 185 Skywagon", "C185", new List<string> { "C185F Skywagon Amphibious" }, "fs24-microsoft-aircraft-c185f-skywagon/content/simobjects/airplanes/microsoft_c185f_skywagon/presets/microsoft/185f skywagon amphibiuos/config/aircraft.cfg");
            // These four rows share display name and code. Each has its own list string and preset
            // folder.
            AddFs2024Addon("Carenado Cessna 404 Titan", "C404", new List<string> { "404 Titan Cargo - Loaded" }, "fs24-microsoft-aircraft-c404-titan/content/simobjects/airplanes/microsoft_c404_titan/presets/microsoft/c404_titan_cargo_loaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 404 Titan", "C404", new List<string> { "404 Titan Air Ambulance" }, "fs24-microsoft-aircraft-c404-titan/content/simobjects/airplanes/microsoft_c404_titan/presets/microsoft/c404_titan_medical/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 404 Titan", "C404", new List<string> { "404 Titan Cargo - Empty" }, "fs24-microsoft-aircraft-c404-titan/content/simobjects/airplanes/microsoft_c404_titan/presets/microsoft/c404_titan_cargo_unloaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Cessna 404 Titan", "C404", new List<string> { "404 Titan Passengers" }, "fs24-microsoft-aircraft-c404-titan/content/simobjects/airplanes/microsoft_c404_titan/presets/microsoft/c404_titan/config/aircraft.cfg");
            // The ten rows from here form five pairs. Each pair has the same display name, code
            // and list string, and one folder segment is spelled with a hyphen in the first row
            // and with underscores in the second. Both spellings are registered, so each preset
            // reaches the helper twice.
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12 NGX Air Ambulance" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft-pc12-ngx/presets/microsoft/pc12-ngx_medical/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12 NGX Air Ambulance" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft_pc12_ngx/presets/microsoft/pc12-ngx_medical/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12 NGX Passengers" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft-pc12-ngx/presets/microsoft/pc12-ngx_passenger/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12 NGX Passengers" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft_pc12_ngx/presets/microsoft/pc12-ngx_passenger/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12 NGX VIP" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft-pc12-ngx/presets/microsoft/pc12-ngx/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12 NGX VIP" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft_pc12_ngx/presets/microsoft/pc12-ngx/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12NGX Cargo - Empty" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft-pc12-ngx/presets/microsoft/pc12-ngx_cargo_unloaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12NGX Cargo - Empty" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft_pc12_ngx/presets/microsoft/pc12-ngx_cargo_unloaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12NGX Cargo - Loaded" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft-pc12-ngx/presets/microsoft/pc12-ngx_cargo_loaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-12 NGX", "PC12", new List<string> { "PC-12NGX Cargo - Loaded" }, "fs24-microsoft-aircraft-pc12-ngx/content/simobjects/airplanes/microsoft_pc12_ngx/presets/microsoft/pc12-ngx_cargo_loaded/config/aircraft.cfg");
            // These four rows share one code and a root. They differ in list string and preset
            // folder.
            AddFs2024Addon("Carenado Pilatus PC-24", "PC24", new List<string> { "PC-24 Cargo - Empty" }, "fs24-microsoft-aircraft-pc24/content/simobjects/airplanes/microsoft_pc24/presets/microsoft/pc24_cargo_unloaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-24", "PC24", new List<string> { "PC-24 Air Ambulance" }, "fs24-microsoft-aircraft-pc24/content/simobjects/airplanes/microsoft_pc24/presets/microsoft/pc24_medical/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-24", "PC24", new List<string> { "PC-24 VIP" }, "fs24-microsoft-aircraft-pc24/content/simobjects/airplanes/microsoft_pc24/presets/microsoft/pc24/config/aircraft.cfg");
            AddFs2024Addon("Carenado Pilatus PC-24", "PC24", new List<string> { "PC-24 Cargo - Loaded" }, "fs24-microsoft-aircraft-pc24/content/simobjects/airplanes/microsoft_pc24/presets/microsoft/pc24_cargo_loaded/config/aircraft.cfg");
            // These three rows share one code, a display name and a root. Each has its own preset
            // folder.
            AddFs2024Addon("Carenado Saab 340", "SF34", new List<string> { "340 Cargo - Loaded" }, "fs24-microsoft-aircraft-saab-340/content/simobjects/airplanes/microsoft-aircraft-saab-s340b/presets/microsoft/saab340b_cargo_loaded/config/aircraft.cfg");
            AddFs2024Addon("Carenado Saab 340", "SF34", new List<string> { "340 Passenger" }, "fs24-microsoft-aircraft-saab-340/content/simobjects/airplanes/microsoft-aircraft-saab-s340b/presets/microsoft/saab340b/config/aircraft.cfg");
            AddFs2024Addon("Carenado Saab 340", "SF34", new List<string> { "340 Cargo - Empty" }, "fs24-microsoft-aircraft-saab-340/content/simobjects/airplanes/microsoft-aircraft-saab-s340b/presets/microsoft/saab340b_cargo_unoloaded/config/aircraft.cfg");
            // The twenty rows from here to the end of this run all pass the six-entry labels. In
            // each set of rows for one model, every list starts with the same string and ends with
            // the same string, and only the middle entries carry the variant suffixes. The same
            // list strings are therefore passed under several display names.
            AddFs2024Addon("Fenix A319 CFM Sharklets", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 CFM SL HD", "FenixA319 CFM SL", "FenixA319 CFM", "Fenix A319 CFM SL HD", "Fenix A319 CFM SL", "Fenix A319 CFM", "A319 CFM SL", "A319 CFM", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_cfm_sl_hd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 CFM Sharklets", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 CFM SL SD", "FenixA319 CFM SL", "FenixA319 CFM", "Fenix A319 CFM SL SD", "Fenix A319 CFM SL", "Fenix A319 CFM", "A319 CFM SL", "A319 CFM", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_cfm_sl_sd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 CFM Wingtip Fences", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 CFM WF HD", "FenixA319 CFM WF", "FenixA319 CFM", "Fenix A319 CFM WF HD", "Fenix A319 CFM WF", "Fenix A319 CFM", "A319 CFM WF", "A319 CFM", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_cfm_wf_hd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 CFM Wingtip Fences", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 CFM WF SD", "FenixA319 CFM WF", "FenixA319 CFM", "Fenix A319 CFM WF SD", "Fenix A319 CFM WF", "Fenix A319 CFM", "A319 CFM WF", "A319 CFM", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_cfm_wf_sd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 IAE Sharklets", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 IAE SL HD", "FenixA319 IAE SL", "FenixA319 IAE", "Fenix A319 IAE SL HD", "Fenix A319 IAE SL", "Fenix A319 IAE", "A319 IAE SL", "A319 IAE", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_iae_sl_hd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 IAE Sharklets", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 IAE SL SD", "FenixA319 IAE SL", "FenixA319 IAE", "Fenix A319 IAE SL SD", "Fenix A319 IAE SL", "Fenix A319 IAE", "A319 IAE SL", "A319 IAE", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_iae_sl_sd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 IAE Wingtip Fences", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 IAE WF HD", "FenixA319 IAE WF", "FenixA319 IAE", "Fenix A319 IAE WF HD", "Fenix A319 IAE WF", "Fenix A319 IAE", "A319 IAE WF", "A319 IAE", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_iae_wf_hd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A319 IAE Wingtip Fences", "A319", new List<string> { "FenixA319", "Fenix A319", "FenixA319 IAE WF SD", "FenixA319 IAE WF", "FenixA319 IAE", "Fenix A319 IAE WF SD", "Fenix A319 IAE WF", "Fenix A319 IAE", "A319 IAE WF", "A319 IAE", "A319" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_319_iae_wf_sd/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // The four rows from here have nine list strings rather than eleven, because their
            // variants carry no extra two-letter suffix. Their paths use the other root folder.
            AddFs2024Addon("Fenix A320 CFM Sharklets", "A320", new List<string> { "FenixA320", "Fenix A320", "FenixA320 CFM SL", "FenixA320 CFM", "Fenix A320 CFM SL", "Fenix A320 CFM", "A320 CFM SL", "A320 CFM", "A320" }, "fnx-aircraft-320/simobjects/airplanes/fnx_32x/presets/fnx/fnx_320_cfm_sl/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A320 CFM Wingtip Fences", "A320", new List<string> { "FenixA320", "Fenix A320", "FenixA320 CFM WF", "FenixA320 CFM", "Fenix A320 CFM WF", "Fenix A320 CFM", "A320 CFM WF", "A320 CFM", "A320" }, "fnx-aircraft-320/simobjects/airplanes/fnx_32x/presets/fnx/fnx_320_cfm_wf/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A320 IAE Sharklets", "A320", new List<string> { "FenixA320", "Fenix A320", "FenixA320 IAE SL", "FenixA320 IAE", "Fenix A320 IAE SL", "Fenix A320 IAE", "A320 IAE SL", "A320 IAE", "A320" }, "fnx-aircraft-320/simobjects/airplanes/fnx_32x/presets/fnx/fnx_320_iae_sl/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A320 IAE Wingtip Fences", "A320", new List<string> { "FenixA320", "Fenix A320", "FenixA320 IAE WF", "FenixA320 IAE", "Fenix A320 IAE WF", "Fenix A320 IAE", "A320 IAE WF", "A320 IAE", "A320" }, "fnx-aircraft-320/simobjects/airplanes/fnx_32x/presets/fnx/fnx_320_iae_wf/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // These eight rows add a two-letter suffix to both the preset folder and two of the
            // list strings, and otherwise follow the pattern of the rows above.
            AddFs2024Addon("Fenix A321 CFM Sharklets", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 CFM SL SC", "FenixA321 CFM SL", "FenixA321 CFM", "Fenix A321 CFM SL SC", "Fenix A321 CFM SL", "Fenix A321 CFM", "A321 CFM SL", "A321 CFM", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_cfm_sl_sc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 CFM Sharklets", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 CFM SL TC", "FenixA321 CFM SL", "FenixA321 CFM", "Fenix A321 CFM SL TC", "Fenix A321 CFM SL", "Fenix A321 CFM", "A321 CFM SL", "A321 CFM", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_cfm_sl_tc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 CFM Wingtip Fences", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 CFM WF SC", "FenixA321 CFM WF", "FenixA321 CFM", "Fenix A321 CFM WF SC", "Fenix A321 CFM WF", "Fenix A321 CFM", "A321 CFM WF", "A321 CFM", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_cfm_wf_sc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 CFM Wingtip Fences", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 CFM WF TC", "FenixA321 CFM WF", "FenixA321 CFM", "Fenix A321 CFM WF TC", "Fenix A321 CFM WF", "Fenix A321 CFM", "A321 CFM WF", "A321 CFM", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_cfm_wf_tc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 IAE Sharklets", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 IAE SL SC", "FenixA321 IAE SL", "FenixA321 IAE", "Fenix A321 IAE SL SC", "Fenix A321 IAE SL", "Fenix A321 IAE", "A321 IAE SL", "A321 IAE", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_iae_sl_sc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 IAE Sharklets", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 IAE SL TC", "FenixA321 IAE SL", "FenixA321 IAE", "Fenix A321 IAE SL TC", "Fenix A321 IAE SL", "Fenix A321 IAE", "A321 IAE SL", "A321 IAE", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_iae_sl_tc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 IAE Wingtip Fences", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 IAE WF SC", "FenixA321 IAE WF", "FenixA321 IAE", "Fenix A321 IAE WF SC", "Fenix A321 IAE WF", "Fenix A321 IAE", "A321 IAE WF", "A321 IAE", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_iae_wf_sc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddFs2024Addon("Fenix A321 IAE Wingtip Fences", "A321", new List<string> { "FenixA321", "Fenix A321", "FenixA321 IAE WF TC", "FenixA321 IAE WF", "FenixA321 IAE", "Fenix A321 IAE WF TC", "Fenix A321 IAE WF", "Fenix A321 IAE", "A321 IAE WF", "A321 IAE", "A321" }, "fnx-aircraft-319-321/simobjects/airplanes/fnx_32x/presets/fnx/fnx_321_iae_wf_tc/config/aircraft.cfg", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            // These four rows share one code over two display names. Their preset folders contain
            // spaces and parentheses, all of which are part of the path string.
            AddFs2024Addon("iniBuilds A300-600 Freighter", "A306", new List<string> { "A300 Freighter (GE)" }, "inibuilds-aircraft-a300/simobjects/airplanes/a300-600/presets/inibuilds/a300-600 freighter (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A300-600 Freighter", "A306", new List<string> { "A300 Freighter (PW)" }, "inibuilds-aircraft-a300/simobjects/airplanes/a300-600/presets/inibuilds/a300-600 freighter (pw)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A300-600 Passenger", "A306", new List<string> { "A300 Passenger (GE)" }, "inibuilds-aircraft-a300/simobjects/airplanes/a300-600/presets/inibuilds/a300-600 passenger (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A300-600 Passenger", "A306", new List<string> { "A300 Passenger (PW)" }, "inibuilds-aircraft-a300/simobjects/airplanes/a300-600/presets/inibuilds/a300-600 passenger (pw)/config/aircraft.cfg");
            // Four rows, two display names and one code. The list strings differ only in a
            // trailing tag that matches the preset folder's suffix.
            AddFs2024Addon("iniBuilds A340-300", "A343", new List<string> { "A340-300 EIS1" }, "inibuilds-aircraft-a340/simobjects/airplanes/inibuilds-a340/presets/inibuilds/a340-300_eis1/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A340-300", "A343", new List<string> { "A340-300 EIS2" }, "inibuilds-aircraft-a340/simobjects/airplanes/inibuilds-a340/presets/inibuilds/a340-300_eis2/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A340-300 Freighter", "A343", new List<string> { "A340-300 Freighter EIS1" }, "inibuilds-aircraft-a340/simobjects/airplanes/inibuilds-a340/presets/inibuilds/a340-300_freighter_eis1/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A340-300 Freighter", "A343", new List<string> { "A340-300 Freighter EIS2" }, "inibuilds-aircraft-a340/simobjects/airplanes/inibuilds-a340/presets/inibuilds/a340-300_freighter_eis2/config/aircraft.cfg");
            // The twenty rows from here cover two codes and sit under four different root folders,
            // each followed by the same simobjects/airplanes/a350/presets chain. A root decides
            // which folder a row's path enters; the display name and code are repeated in full on
            // every row.
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-900/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (No Cabin)" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-900_no_cabin/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (Default Cabin)" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-900_default_cabin/config/aircraft.cfg");
            // This root contains spaces and hyphens around its words. It is a separate root from
            // the neighbouring rows, and the inner folder chain is the same.
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (HUES Singapore Cabin)" }, "hues - singapore airlines - a359 ini sd/simobjects/airplanes/a350/presets/inibuilds/a359_hues_singapore_cabin/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (Lufthansa Cabin)" }, "inibuilds-a350-cabins-pack-i/simobjects/airplanes/a350/presets/inibuilds/a350-900_ce_lufthansa/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (Air France Cabin)" }, "inibuilds-a350-cabins-pack-i/simobjects/airplanes/a350/presets/inibuilds/a350-900_ce_airfrance/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (Qatar Cabin)" }, "inibuilds-a350-cabins-pack-ii/simobjects/airplanes/a350/presets/inibuilds/a350-900_ce_qatar/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (Emirates Cabin)" }, "inibuilds-a350-cabins-pack-ii/simobjects/airplanes/a350/presets/inibuilds/a350-900_ce_emirates/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900", "A359", new List<string> { "A350-900 (Qatar Qsuite Cabin)" }, "inibuilds-a350-cabins-pack-ii/simobjects/airplanes/a350/presets/inibuilds/a350-900_ce_qatarqsuite/config/aircraft.cfg");
            // The next two rows keep the first code under a different display name. The nine rows
            // after them use a second code, with lists that differ only in their parenthesised
            // tag.
            AddFs2024Addon("iniBuilds A350-900 ULR", "A359", new List<string> { "A350-900 ULR (No Cabin)" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-900_no_cabin_ulr/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-900 ULR", "A359", new List<string> { "A350-900 ULR" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-900_default_cabin_ulr/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (No Cabin)" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-1000_no_cabin/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (Default Cabin)" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-1000_default_cabin/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000" }, "inibuilds-aircraft-a350/simobjects/airplanes/a350/presets/inibuilds/a350-1000/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (Virgin Atlantic Cabin)" }, "inibuilds-a350-cabins-pack-i/simobjects/airplanes/a350/presets/inibuilds/a350-1000_ce_virginatlantic/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (British Airways Cabin)" }, "inibuilds-a350-cabins-pack-i/simobjects/airplanes/a350/presets/inibuilds/a350-1000_ce_britishairways/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (Etihad Cabin)" }, "inibuilds-a350-cabins-pack-ii/simobjects/airplanes/a350/presets/inibuilds/a350-1000_ce_etihad/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (Air France Cabin)" }, "inibuilds-a350-cabins-pack-i/simobjects/airplanes/a350/presets/inibuilds/a350-1000_ce_airfrance/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (Lufthansa Cabin)" }, "inibuilds-a350-cabins-pack-i/simobjects/airplanes/a350/presets/inibuilds/a350-1000_ce_lufthansa/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds A350-1000", "A35K", new List<string> { "A350-1000 (Qatar Qsuite Cabin)" }, "inibuilds-a350-cabins-pack-ii/simobjects/airplanes/a350/presets/inibuilds/a350-1000_ce_qatarqsuite/config/aircraft.cfg");
            // These rows use short roots with no simobjects folder. The second row's path ends in
            // aircraft.CFG in upper case and contains a space in its preset folder.
            AddFs2024Addon("iniBuilds A400M", "A400", new List<string> { "A400M Cargo" }, "a400m/presets/inibuilds/a400m_cargo/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A310-300", "A310", new List<string> { "A310" }, "a310-300/presets/inibuilds/a310 passenger/config/aircraft.CFG");
            AddFs2024Addon("iniBuilds Airbus A320neo (v2)", "A20N", new List<string> { "A320neo V2 Pax" }, "microsoft-a320neo/presets/inibuilds/a20n/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A320neo (v2)", "A20N", new List<string> { "A320neo V2 VIP" }, "microsoft-a320neo/presets/inibuilds/a20n_vip/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A321LR", "A21N", new List<string> { "A321" }, "microsoft-a321/presets/inibuilds/a21n/config/aircraft.cfg");
            // These ten rows share one root, and their preset folder names contain spaces and
            // parentheses. Display names repeat across pairs, so two rows can share a display name
            // and code and differ only in list string and preset folder.
            AddFs2024Addon("iniBuilds Airbus A330-200 GE", "A332", new List<string> { "A330-200 (GE)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-200 (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-200 RR", "A332", new List<string> { "A330-200 (RR)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-200 (rr)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-200 GE", "A332", new List<string> { "A330-200 VIP (GE)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-200 vip (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-200 RR", "A332", new List<string> { "A330-200 VIP (RR)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-200 vip (rr)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-300 GE", "A333", new List<string> { "A330-300 (GE)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-300 (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-300 RR", "A333", new List<string> { "A330-300 (RR)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-300 (rr)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-300 GE", "A333", new List<string> { "A330-300 VIP (GE)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-300 vip (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-300 RR", "A333", new List<string> { "A330-300 VIP (RR)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-300 vip (rr)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-300P2F GE", "A333", new List<string> { "A330-300P2F (GE)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-300p2f (ge)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus A330-300P2F RR", "A333", new List<string> { "A330-300P2F (RR)" }, "microsoft-aircraft-a330/simobjects/airplanes/microsoft-a330/presets/inibuilds/a330-300p2f (rr)/config/aircraft.cfg");
            AddFs2024Addon("iniBuilds Airbus Beluga XL", "A337", new List<string> { "A330-BelugaXL" }, "fs24-microsoft-aircraft-belugaxl/content/simobjects/airplanes/microsoft-belugaxl/presets/inibuilds/belugaxl/config/aircraft.cfg");
            // Three rows with one display name and code. They differ in list string and preset
            // folder.
            AddFs2024Addon("Microsoft Cirrus Vision Jet G2", "SF50", new List<string> { "Microsoft Vision Jet Complete Seating" }, "fs24-microsoft-aircraft-sf50/content/simobjects/airplanes/microsoft_sf50/presets/microsoft/sf50_complete/config/aircraft.cfg");
            AddFs2024Addon("Microsoft Cirrus Vision Jet G2", "SF50", new List<string> { "Microsoft Vision Jet Executive Seating" }, "fs24-microsoft-aircraft-sf50/content/simobjects/airplanes/microsoft_sf50/presets/microsoft/sf50_executive/config/aircraft.cfg");
            AddFs2024Addon("Microsoft Cirrus Vision Jet G2", "SF50", new List<string> { "Microsoft Vision Jet Family Seating" }, "fs24-microsoft-aircraft-sf50/content/simobjects/airplanes/microsoft_sf50/presets/microsoft/sf50_family/config/aircraft.cfg");
            // Another row with an empty second argument and an empty label array, in the same form
            // as the others of its kind in this group.
            AddFs2024Addon("Microsoft Draco X", "", new List<string> { "Draco X: Cargo" }, "fs24-microsoft-aircraft-dracox/content/simobjects/airplanes/gotfriends_patey_aviation_dracox/presets/gotfriends/dracox_cargo/config/aircraft.cfg", new string[0]);
            // This row passes the same seven-entry array as the AddFs2020Addon row with the same
            // code above, as a separate allocation.
            AddFs2024Addon("Microsoft NAMC YS-11", "YS11", new List<string> { "YS-11" }, "fs24-microsoft-aircraft-ys11/content/simobjects/airplanes/microsoft-aircraft-ys11/presets/microsoft/ys11/config/aircraft.cfg", new[] { "UP", "10", "15", "20", "25", "DN", "-" });
            // These twelve rows all sit under one root and one inner folder with a space. Only the
            // preset folder, the display name and the list string vary.
            AddFs2024Addon("PMDG Boeing 737-800BCF", "B738", new List<string> { "737-800BCF BW" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800bcf bw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800BCF", "B738", new List<string> { "737-800BCF SSW" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800bcf ssw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800BDSF", "B738", new List<string> { "737-800BDSF BW" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800bdsf bw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800BDSF", "B738", new List<string> { "737-800BDSF SSW" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800bdsf ssw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800 BBJ2", "B738", new List<string> { "737-800 BBJ2 BW" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-bbj2 bw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800 BBJ2", "B738", new List<string> { "737-800 BBJ2 SSW" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-bbj2 ssw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800", "B738", new List<string> { "737-800 PAX BW HD" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800 bw hd/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800", "B738", new List<string> { "737-800 PAX BW SC" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800 bw sc/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800", "B738", new List<string> { "737-800 PAX BW TC" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800 bw tc/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800", "B738", new List<string> { "737-800 PAX SSW HD" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800 ssw hd/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800", "B738", new List<string> { "737-800 PAX SSW SC" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800 ssw sc/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 737-800", "B738", new List<string> { "737-800 PAX SSW TC" }, "pmdg-aircraft-738/simobjects/airplanes/pmdg 737-800/presets/pmdg/pmdg 737-800 ssw tc/config/aircraft.cfg");
            // These three rows use a short root with a space. Their preset folders differ only in
            // the last word.
            AddFs2024Addon("PMDG Boeing 777-200ER GE", "B772", new List<string> { "777-200ER GE" }, "pmdg 777-200er/presets/pmdg/pmdg 777-200er ge/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 777-200ER PW", "B772", new List<string> { "777-200ER PW" }, "pmdg 777-200er/presets/pmdg/pmdg 777-200er pw/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 777-200ER RR", "B772", new List<string> { "777-200ER RR" }, "pmdg 777-200er/presets/pmdg/pmdg 777-200er rr/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 777-200LR", "B772", new List<string> { "777-200LR" }, "pmdg-aircraft-77l/simobjects/airplanes/pmdg 777-200lr/presets/pmdg/pmdg 777-200lr/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 777-300ER", "B77W", new List<string> { "777-300ER" }, "pmdg-aircraft-77w/simobjects/airplanes/pmdg 777-300er/presets/pmdg/pmdg 777-300er/config/aircraft.cfg");
            AddFs2024Addon("PMDG Boeing 777F", "B77L", new List<string> { "777F" }, "pmdg-aircraft-77f/simobjects/airplanes/pmdg 777f/presets/pmdg/pmdg 777f/config/aircraft.cfg");
            // These three rows share display name and code and pass empty arrays. They differ only
            // in list string and preset folder.
            AddFs2024Addon("sal1800 Cessna T206H", "T206", new List<string> { "Cessna T206H Amphibious" }, "sal1800-cessna-t206h-stationair/simobjects/airplanes/cessna_t206h_stationair/presets/sal1800/cessna_t206h_stationair_amphibious/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("sal1800 Cessna T206H", "T206", new List<string> { "Cessna T206H Farings" }, "sal1800-cessna-t206h-stationair/simobjects/airplanes/cessna_t206h_stationair/presets/sal1800/cessna_t206h_stationair_fairings/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("sal1800 Cessna T206H", "T206", new List<string> { "Cessna T206H Tundra" }, "sal1800-cessna-t206h-stationair/simobjects/airplanes/cessna_t206h_stationair/presets/sal1800/cessna_t206h_stationair_tundra/config/aircraft.cfg", new string[0]);
            // Of these five rows with one code, the two whose paths start with the shorter root
            // pass the eight-entry array. The three under the longer root leave the fifth argument
            // out. Each row keeps its own form.
            AddFs2024Addon("TFDi Design MD-11", "MD11", new List<string> { "TFDi Design MD-11 GE CF6-80c" }, "tfdi_design_md-11/presets/tfdi-design/tfdi_design_md-11 ge/config/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            AddFs2024Addon("TFDi Design MD-11", "MD11", new List<string> { "TFDi Design MD-11 PW4462 (Low Poly Cabin)" }, "tfdidesign-aircraft-md11/simobjects/airplanes/tfdi_design_md-11/presets/tfdi-design/tfdi_design_md-11 pw low/config/aircraft.cfg");
            AddFs2024Addon("TFDi Design MD-11", "MD11", new List<string> { "TFDi Design MD-11 PW4462" }, "tfdidesign-aircraft-md11/simobjects/airplanes/tfdi_design_md-11/presets/tfdi-design/tfdi_design_md-11 pw/config/aircraft.cfg");
            AddFs2024Addon("TFDi Design MD-11F", "MD11", new List<string> { "TFDi Design MD-11F GE" }, "tfdi_design_md-11/presets/tfdi-design/tfdi_design_md-11f ge/config/aircraft.cfg", new[] { "UP", "0", "DIAL-A-FLAP", "DIAL-A-FLAP", "DIAL-A-FLAP", "28", "35", "50" });
            AddFs2024Addon("TFDi Design MD-11F", "MD11", new List<string> { "TFDi Design MD-11F PW4462" }, "tfdidesign-aircraft-md11/simobjects/airplanes/tfdi_design_md-11/presets/tfdi-design/tfdi_design_md-11f pw/config/aircraft.cfg");
            AddFs2024Addon("Working Title Boeing 747-400 GST", "B744", new List<string> { "Boeing 747 Supertanker" }, "fs24-microsoft-aircraft-b747-supertanker/content/simobjects/airplanes/asobo_b747_supertanker/presets/asobo/b747_supertanker/config/aircraft.cfg");
            AddFs2024Addon("Working Title Cirrus SR22T", "S22T", new List<string> { "Cirrus SR22T" }, "fs24-asobo-aircraft-sr22/content/simobjects/airplanes/asobo_sr22/presets/microsoft/sr22/config/aircraft.cfg");
            // From here to the end of this run, all sixteen rows pass an empty second argument and
            // an empty label array. They differ in display name, list string and path.
            AddFs2024Addon("Asobo Cabri G2", "", new List<string> { "Cabri G2 Passengers" }, "fs24-asobo-aircraft-cabri-g2/content/simobjects/airplanes/asobo_cabri_g2/presets/asobo/cabri_g2_flightseeing/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo H125", "", new List<string> { "H125 Passengers" }, "fs24-asobo-aircraft-h125/content/simobjects/airplanes/asobo_h125/presets/asobo/h125_passengers/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo H125", "", new List<string> { "H125 Rescue No Hoist" }, "fs24-asobo-aircraft-h125/content/simobjects/airplanes/asobo_h125/presets/asobo/h125_rescue_no_hoist/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Asobo H125", "", new List<string> { "H125 Rescue" }, "fs24-asobo-aircraft-h125/content/simobjects/airplanes/asobo_h125/presets/asobo/h125_rescue/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Microsoft EC-135", "", new List<string> { "Eurocopter EC-135T1 Ambulance" }, "fs24-microsoft-aircraft-ec135/content/simobjects/airplanes/microsoft-aircraft-ec135/presets/nemeth/ec135_ambulance/config/aircraft.cfg", new string[0]);
            // This path lacks the fs24- and content folders that the other three rows of this
            // display name have. The other arguments follow the same form as those rows.
            AddFs2024Addon("Microsoft EC-135", "", new List<string> { "Eurocopter EC-135T1 Passenger" }, "microsoft-aircraft-ec135/simobjects/airplanes/microsoft-aircraft-ec135/presets/nemeth/ec135_passenger/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Microsoft EC-135", "", new List<string> { "Eurocopter EC-135T1 Search and Rescue" }, "fs24-microsoft-aircraft-ec135/content/simobjects/airplanes/microsoft-aircraft-ec135/presets/nemeth/ec135_snr/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Microsoft EC-135", "", new List<string> { "Eurocopter EC-135T1 Sightseeing" }, "fs24-microsoft-aircraft-ec135/content/simobjects/airplanes/microsoft-aircraft-ec135/presets/nemeth/ec135_sightseeing/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Miltech Simulations MH60", "", new List<string> { "MH60 Romeo" }, "fs24-miltechsimulations-aircraft-mh60s/content/simobjects/airplanes/miltech_mh60/presets/miltech/mh60r/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Miltech Simulations MH60", "", new List<string> { "MH60 Sierra" }, "fs24-miltechsimulations-aircraft-mh60s/content/simobjects/airplanes/miltech_mh60/presets/miltech/mh60s/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Miltech Simulations MH60", "", new List<string> { "MH60 Tango" }, "fs24-miltechsimulations-aircraft-mh60s/content/simobjects/airplanes/miltech_mh60/presets/miltech/mh60t/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Taog's Hangar OH-6A Cayuse", "", new List<string> { "OH6A" }, "fs24-taog-oh6a-cayuse/content/simobjects/airplanes/oh6a/presets/taog/oh6a/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Taog's Hangar OH-6A Cayuse", "", new List<string> { "OH6A High Skids" }, "fs24-taog-oh6a-cayuse/content/simobjects/airplanes/oh6a/presets/taog/oh6a_hs/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Taog's Hangar OH-6A Cayuse", "", new List<string> { "H500C" }, "fs24-taog-oh6a-cayuse/content/simobjects/airplanes/oh6a/presets/taog/500c/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Taog's Hangar UH-1H Huey", "", new List<string> { "BELL UH-1H Iroquois Cargo" }, "fs24-microsoft-aircraft-uh1h/content/simobjects/airplanes/microsoft_uh1h/presets/taog/military/config/aircraft.cfg", new string[0]);
            AddFs2024Addon("Taog's Hangar UH-1H Huey", "", new List<string> { "BELL UH-1H Iroquois Rescue Hoist" }, "fs24-microsoft-aircraft-uh1h/content/simobjects/airplanes/microsoft_uh1h/presets/taog/rescue/config/aircraft.cfg", new string[0]);
            // These eleven rows share one code. Their paths use SimObjects/Airplanes with capitals
            // and have no presets or config folders. Folder suffixes mix upper and lower case, and
            // the case is kept exactly as written.
            AddFs2024Addon("BlueBird Simulations Boeing 757-200 PW", "B752", new List<string> { "BlueBird 757-200 PW" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-base/aircraft.cfg");
            AddFs2024Addon("BlueBird Simulations Boeing 757-200 PW", "B752", new List<string> { "Bluebird Sim 757 PW" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-pw/aircraft.cfg");
            AddFs2024Addon("BlueBird Simulations Boeing 757-200 PW 4 Door Config", "B752", new List<string> { "BlueBird 757-200 PW AWE" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-pw-AWE/aircraft.cfg");
            AddFs2024Addon("BlueBird Simulations Boeing 757-200 PW No Cabin.", "B752", new List<string> { "BlueBird 757-200 PW NO CABIN" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-pw-NC/aircraft.cfg");
            AddFs2024Addon("BlueBird Simulations Boeing 757-200 PW Non-Winglet", "B752", new List<string> { "BlueBird 757-200 PW N/W" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-pw-nw/aircraft.cfg");
            AddFs2024Addon("Bluebird Simulations Boeing 757-200 PW N/W 4 Door Config", "B752", new List<string> { "BlueBird 757-200 PW N/W AWE" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-pw-nw-AWE/aircraft.cfg");
            AddFs2024Addon("Bluebird Simulations Boeing 757-200 RR", "B752", new List<string> { "BlueBird 757-200 RR" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-rr/aircraft.cfg");
            AddFs2024Addon("Bluebird Simulations Boeing 757-200 RR 4 Door Config", "B752", new List<string> { "BlueBird 757-200 RR AWE" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-rr-AWE/aircraft.cfg");
            AddFs2024Addon("Bluebird Simulations Boeing 757-200 RR Non-Winglet", "B752", new List<string> { "BlueBird 757-200 RR N/W" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-rr-nw/aircraft.cfg");
            AddFs2024Addon("Bluebird Simulations Boeing 757-200 RR N/W 4 Door Config", "B752", new List<string> { "BlueBird 757-200 RR N/W 4 Door" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-rr-nw-AWE/aircraft.cfg");
            AddFs2024Addon("Bluebird Simulations Boeing 757-200 RR Scimitar Winglets", "B752", new List<string> { "BlueBird 757-200 RR Scimitar/W" }, "bluebirdsim-aircraft-757-200/SimObjects/Airplanes/bbs-757-200-rr-nw-scimitarw/aircraft.cfg");
            // AddXPlane11Addon takes seven arguments: display name, type code, a free-text string,
            // a list of relative .acf paths, a second free-text string, a second code and an
            // optional label array. The list holds paths here rather than names, and a row may
            // give several. On most rows the two codes are the same string.
            AddXPlane11Addon("DeltaWing Simulations CRJ-700", "CRJ7", "CRJ-700", new List<string> { "DWSim_CRJ700/crj-700.acf" }, "CRJ700", "CRJ7");
            AddXPlane11Addon("DeltaWing Simulations CRJ-1000", "CRJX", "CRJ-1000", new List<string> { "CRJ-1000/crj-1000.acf" }, "CRJ-1000", "CRJX");
            // These four rows share one code. The first two and the last two each share their
            // third argument, and the path lists differ in their folder names.
            AddXPlane11Addon("iniSimulations A300-600R(F) Freighter GE", "A306", "iniSimualtions A300-600R(F) V2 Freighter", new List<string> { "iniSimulations/A300 Cargo GE/A300_F_V2.acf" }, "Airbus A300-600 Freighter-GE", "A306");
            AddXPlane11Addon("iniSimulations A300-600R(F) Freighter PW", "A306", "iniSimualtions A300-600R(F) V2 Freighter", new List<string> { "iniSimulations/A300 Cargo PW/A300_F_V2.acf" }, "Airbus A300-600 Freighter-PW", "A306");
            AddXPlane11Addon("iniSimulations A300-600R(F) Passenger GE", "A306", "iniSimualtions A300-600R(F) V2 Passenger", new List<string> { "iniSimulations/A300 PAX GE/A300_P_V2.acf" }, "Airbus A300-600 Passenger-GE", "A306");
            AddXPlane11Addon("iniSimulations A300-600R(F) Passenger PW", "A306", "iniSimualtions A300-600R(F) V2 Passenger", new List<string> { "iniSimulations/A300 PAX PW/A300_P_V2.acf" }, "Airbus A300-600 Passenger-PW", "A306");
            AddXPlane11Addon("iniSimulations Beluga ST", "A3ST", "Airbus A300-600 ST", new List<string> { "iniSimulations/Beluga ST/A306_ST.acf" }, "Airbus A300-600 ST", "A3ST");
            // The rows from here repeat a shared leading folder in front of each file. That folder
            // is part of each path string, written out in full on every row.
            AddXPlane11Addon("Laminar Research Boeing B737-800", "B738", "Boeing B737-800", new List<string> { "Laminar Research/Boeing B737-800/b738.acf" }, "Boeing 737-800", "B738");
            AddXPlane11Addon("Laminar Research Boeing B747-400", "B744", "Boeing B747-400", new List<string> { "Laminar Research/Boeing B747-400/747-400.acf" }, "B747-400", "B744");
            AddXPlane11Addon("Laminar Research Cirrus Vision SF50", "SF50", "Cirrus Vision SF50", new List<string> { "Laminar Research/Cirrus Vision SF50/CirrusSF50.acf" }, "Cirrus personal jet", "SF50");
            AddXPlane11Addon("Laminar Research McDonnell Douglas MD-82", "MD82", "McDonnell Douglas MD-80", new List<string> { "Laminar Research/McDonnell Douglas MD-80/MD80.acf" }, "MAD DOG", "MD82");
            // This row and the next pass empty label arrays as a seventh argument. They are the
            // only AddXPlane11Addon rows to do so, and only one row in the group passes a filled
            // array.
            AddXPlane11Addon("Rotate MD-11 Freighter", "MD11", "Rotate MD-11F", new List<string> { "Laminar Research/Rotate-MD-11F/Rotate-MD-11.acf" }, "Rotate MD-11F", "MD11", new string[0]);
            AddXPlane11Addon("Rotate MD-80", "MD88", "Rotate MD-80", new List<string> { "Rotate-MD-80/Rotate-MD-80.acf" }, "Rotate MD-80", "MD88", new string[0]);
            // This row passes the four-entry array with degree signs that an AddFs2020Addon row
            // above also uses. The non-ASCII sign has to survive the file's encoding.
            AddXPlane11Addon("Thranda Cessna 208 Grand Caravan", "C208", "C208B Grand Caravan", new List<string> { "Thranda_C208_Caravan/C208_GC.acf" }, "C208B Grand Caravan", "C208", new[] { "UP", "10°", "20°", "30°" });
            AddXPlane11Addon("ToLiss A319 (Carda Engine Mod)", "A319", "TOLISS A319 HI DEF CARDA", new List<string> { "ToLissA319_Carda/a319.acf" }, "A319 with high fidelity system modelling", "A319");
            // Two pairs start here. Within each pair, both rows have the same display name, third
            // string, path list and fifth string, and only the two codes change. One .acf path is
            // therefore registered under two codes.
            AddXPlane11Addon("ToLiss A320 (Carda Engine Mod)", "A320", "TOLISS A320 HI DEF CARDA", new List<string> { "ToLissA320_Carda/a320.acf" }, "A320 with high fidelity system modelling", "A320");
            AddXPlane11Addon("ToLiss A320 (Carda Engine Mod)", "A20N", "TOLISS A320 HI DEF CARDA", new List<string> { "ToLissA320_Carda/a320.acf" }, "A320 with high fidelity system modelling", "A20N");
            AddXPlane11Addon("ToLiss A321 (Carda Engine Mod)", "A321", "TOLISS A321 HI DEF CARDA", new List<string> { "ToLissA321_Carda/a321.acf" }, "A321 with high fidelity system modelling", "A321");
            AddXPlane11Addon("ToLiss A321 (Carda Engine Mod)", "A21N", "TOLISS A321 HI DEF CARDA", new List<string> { "ToLissA321_Carda/a321.acf" }, "A321 with high fidelity system modelling", "A21N");
            // This row's list holds four paths, and all four are passed in one call. The next row
            // shares the display name, code and fifth string but uses a single, different path.
            AddXPlane11Addon("ToLiss A319", "A319", "ToLiSs A319 Hi Def", new List<string> { "ToLissA319/a319.acf", "ToLissA319_V1p9p0/a319.acf", "ToLissA319_V1p10p2/a319.acf", "ToLissA319_V1p11/a319.acf" }, "A319 with high fidelity system modelling", "A319");
            AddXPlane11Addon("ToLiss A319", "A319", "ToLiSs A319 Std Def", new List<string> { "Toliss/ToLissA319_V1p10p2/a319_StdDef.acf" }, "A319 with high fidelity system modelling", "A319");
            // These five rows share one display name and fifth string. This row and the row two
            // below have identical third strings and path lists and differ only in their codes, so
            // the same three paths reach the helper under two codes.
            AddXPlane11Addon("ToLiss A320", "A320", "ToLiSs A320 Hi Def", new List<string> { "ToLissA320/a320.acf", "ToLissA320_V1p0p4/a320.acf", "Laminar Research/ToLissA320_V1p0p4/a320.acf" }, "A320 with high fidelity system modelling", "A320");
            AddXPlane11Addon("ToLiss A320", "A320", "ToLiSs A320 Std Def", new List<string> { "ToLissA320_V1p2p1/a320_StdDef.acf" }, "A320 with high fidelity system modelling", "A320");
            AddXPlane11Addon("ToLiss A320", "A20N", "ToLiSs A320 Hi Def", new List<string> { "ToLissA320/a320.acf", "ToLissA320_V1p0p4/a320.acf", "Laminar Research/ToLissA320_V1p0p4/a320.acf" }, "A320 with high fidelity system modelling", "A20N");
            AddXPlane11Addon("ToLiss A320", "A20N", "ToLiSs A320 Std Def", new List<string> { "Toliss/ToLissA320_V1p1p1/a320_StdDef.acf" }, "A320 with high fidelity system modelling", "A20N");
            AddXPlane11Addon("ToLiss A320", "A20N", "ToLiSs A320 CFM", new List<string> { "ToLissA320CFM/a320.acf" }, "A320 with high fidelity system modelling", "A20N");
            // This row and the next each list five paths and share four of them, including two
            // with an extra leading folder. They differ in their first path and in their codes.
            AddXPlane11Addon("ToLiss A321", "A321", "ToLiSs A321 Hi Def", new List<string> { "ToLissA321/a321.acf", "ToLissA321_V1p5p1/a321.acf", "ToLissA321_V1p6p2/a321.acf", "Laminar Research/ToLissA321_V1p5p1/a321.acf", "Laminar Research/ToLissA321_V1p8/a321.acf" }, "A321 with high fidelity system modelling", "A321");
            AddXPlane11Addon("ToLiss A321", "A21N", "ToLiSs A321 Hi Def", new List<string> { "ToLissA321_V1p8/a321.acf", "ToLissA321_V1p5p1/a321.acf", "ToLissA321_V1p6p2/a321.acf", "Laminar Research/ToLissA321_V1p5p1/a321.acf", "Laminar Research/ToLissA321_V1p8/a321.acf" }, "A321 with high fidelity system modelling", "A21N");
            AddXPlane11Addon("ToLiss A321", "A21N", "ToLiSs A321 Std Def", new List<string> { "Toliss/ToLissA321_V1p7p3/a321_StdDef.acf" }, "A321 with high fidelity system modelling", "A21N");
            AddXPlane11Addon("ToLiss A321 P2F Easy Freighter", "A321", "ToLiSs A321P2F", new List<string> { "ToLissA321P2F/a321.acf" }, "A321 with high fidelity system modelling", "A321");
            // This row and the next share display name, code and fifth string. They differ in the
            // third string and in the path's folder and file name.
            AddXPlane11Addon("ToLiss A330-900", "A339", "ToLiss Airbus A330-941 Hi Def", new List<string> { "ToLissA339_V1p0/A330-900.acf" }, "A330-941", "A339");
            AddXPlane11Addon("ToLiss A330-900", "A339", "ToLiss Airbus A330-941 Std Def", new List<string> { "ToLissA339_V1p0p5/A330-900_StdDef.acf" }, "A330-941", "A339");
            // This list holds three paths, and only the first has a leading folder in front of the
            // model folder. All three are passed in the one list.
            AddXPlane11Addon("ToLiss A340-600", "A346", "ToLiss Airbus A340-642 HiDef", new List<string> { "Laminar Research/ToLissA346_V1p2p2/A340-600.acf", "ToLissA346_V1p2/A340-600.acf", "ToLissA346_Mango/A340-600.acf" }, "A340-642", "A346");
            AddXPlane11Addon("ToLiss A340-600 Preighter conversion", "A346", "ToLiss Airbus A340-642 Preight", new List<string> { "ToLissA346F/A340-600.acf" }, "A340-642", "A346");
            AddXPlane11Addon("Tupolev Tu-154 B2", "T154", "Tu-154B2", new List<string> { "Tu154_b2/tu154.acf" }, "Tupolev Tu154B2", "T154");
            // Two paths in one list. They differ in their middle folder and share the file name.
            AddXPlane11Addon("X-Aviation Hot Start Challenger 650", "CL60", "Challenger 650", new List<string> { "X-Aviation/Beta Challenger 650/CL650.acf", "X-Aviation/CL650/CL650.acf" }, "Challenger 650 published by X-Aviation", "CL60");
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 2.0 E170", "E170", "E-Jets Family E170", new List<string> { "Embraer E-Jets Family/E170.acf" }, "X-Crafts E170", "E170");
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 2.0 E175", "E175", "E-Jets Family E175", new List<string> { "Embraer E-Jets Family/E175.acf" }, "X-Crafts E175", "E175");
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 2.0 E190", "E190", "E-Jets Family E190", new List<string> { "Embraer E-Jets Family/E190.acf" }, "Embraer E190", "E190");
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 2.0 E195", "E195", "E-Jets Family E195", new List<string> { "Embraer E-Jets Family/E195.acf" }, "Embraer E195", "E195");
            // In this row and the next, the second code is different from the type code: the
            // second argument is one string and the sixth another. The row after also passes two
            // different codes. Each code is passed exactly as written, and nothing here requires
            // the two to match.
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 2.5 E195", "E195", "X-Crafts E195", new List<string> { "Embraer E195 v2.5/E195.acf" }, "X-Crafts E195", "E190");
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 3.0 E195", "E195", "X-Crafts Free E195", new List<string> { "Embraer E195 v3.0.1/E195.acf" }, "X-Crafts Free E195", "E190");
            AddXPlane11Addon("X-Crafts Embraer E-Jets Family 2.0 Lineage 1000", "E190", "E-Jets Family Lineage 1000", new List<string> { "Embraer E-Jets Family/Lineage.acf" }, "Embraer Lineage 1000", "E19L");
            AddXPlane11Addon("X-Crafts ERJ Family ERJ-145", "E145", "X-Crafts ERJ 145", new List<string> { "Embraer ERJ-145LR and XR/E145.acf" }, "X-Crafts ERJ 145", "E145");
            // These three rows share a display name, code and fifth string. Their path lists have
            // different depths, and the last list has one path beginning with an extra top-level
            // folder.
            AddXPlane11Addon("Zibo Mod B737-800X", "B738", "B737-800X", new List<string> { "B737-800X/b738.acf", "Laminar Research/B737-800X/b738.acf" }, "Boeing 737-800X", "B738");
            AddXPlane11Addon("Zibo Mod B737-800X", "B738", "Boeing 737-800X", new List<string> { "Zibo 738/B737-800X/b738.acf" }, "Boeing 737-800X", "B738");
            AddXPlane11Addon("Zibo Mod B737-800X", "B738", "Boeing 737-800X (4k)", new List<string> { "B737-800X/b738_4k.acf", "Aircraft/Laminar Research/B737-800X/b738_4k.acf" }, "Boeing 737-800X", "B738");
            // AddXPlane12Addon takes the same first six arguments as AddXPlane11Addon. None of its
            // 37 rows passes a seventh. This row lists two paths for one call, and they differ by
            // a leading folder.
            AddXPlane12Addon("Aerobask Diamond DA42 NG", "DA42", "Diamond DA42 by Aerobask", new List<string> { "Aerobask/Diamond DA42NG/DA42.acf", "Diamond DA42NG/DA42.acf" }, "Aerobask Diamond DA-42 NG", "DA42");
            AddXPlane12Addon("Aerobask Epic Victory G1000", "EVIC", "Epic Victory-G by Aerobask", new List<string> { "Epic Victory/victory.acf" }, "Epic Victory", "EVIC");
            AddXPlane12Addon("Aerobask Phenom 300", "E55P", "Phenom 300 by Aerobask", new List<string> { "Phenom 300/phenom300.acf", "Laminar Research/Phenom 300/phenom300.acf" }, "Embraer EMB-505 Phenom300", "E55P");
            AddXPlane12Addon("AeroGenesis A330-300", "A333", "AeroGenesis A330-300 (Trent 700)", new List<string> { "AeroGenesis-A330/A330.acf" }, "Airbus long range widebody twin", "A333");
            // Both codes differ in this row, as does the fifth string, which does not follow the
            // display name. This path has a leading top-level folder that most rows in the group
            // lack.
            AddXPlane12Addon("Boeing 737-MAX8", "B38M", "Boeing 737-MAX8", new List<string> { "Aircraft/Boeing 737-MAX8/b738.acf" }, "Boeing 737-800X", "B738");
            AddXPlane12Addon("Concorde FXP", "CONC", "CONCORDE FXP", new List<string> { "Laminar Research/CONCORDE_FXP/CONCORDE_FXP.acf" }, "CONCORDE legendary supersonic airliner", "CONC");
            AddXPlane12Addon("Felis 747-200", "B742", "Felis 747-200 PW XP12", new List<string> { "747 Felis 1.2.8/B742_PW_Felis_XP12.acf" }, "Felis 747-200 PW", "B742");
            // This row passes an empty literal as its fifth argument, as does one later row. Its
            // fourth argument holds two paths of different depth with the same file name.
            AddXPlane12Addon("FlightFactor Airbus A350 XWB Advanced", "A359", "Airbus A350XWB XP12", new List<string> { "AirbusA350/A350_xp12.acf", "FlightFactorA350 XWB 1.7.4 (with liveries)/Airbus A350 XWB Advanced 1.7.4/A350_xp12.acf" }, "", "A359");
            // These four rows share one folder and differ in file name, in codes across the last
            // of them, and in the fifth string.
            AddXPlane12Addon("FlightFactor Boeing 757-200 Professional", "B752", "Boeing 757-200 XP12", new List<string> { "Boeing757-Full/757-200_xp12.acf" }, "Boeing 757-200 with PW2037 and RR 535E4", "B752");
            AddXPlane12Addon("FlightFactor Boeing 757-C32 Professional", "B752", "Boeing 757-C32 XP12", new List<string> { "Boeing757-Full/757-c32_xp12.acf" }, "Boeing 757-C32", "B752");
            AddXPlane12Addon("FlightFactor Boeing 757-RF Professional", "B752", "Boeing 757-RF XP12", new List<string> { "Boeing757-Full/757-RF_xp12.acf" }, "Boeing 757-RF", "B752");
            AddXPlane12Addon("FlightFactor Boeing 757-300 Professional", "B753", "Boeing 757-300 XP12", new List<string> { "Boeing757-Full/757-300_xp12.acf" }, "Boeing 757-300", "B753");
            AddXPlane12Addon("FlightFactor Boeing 767-200ER Professional", "B762", "Boeing 767-200ER XP12", new List<string> { "Boeing767-Extended/767-200ER_xp12.acf" }, "Boeing 767 200ER", "B762");
            AddXPlane12Addon("FlightFactor Boeing 767-SF Professional", "B762", "Boeing 767-SF XP12", new List<string> { "Boeing767-Extended/767-SF_xp12.acf" }, "Boeing 767-SF", "B762");
            AddXPlane12Addon("FlightFactor Boeing 767-300ER Professional", "B763", "Boeing 767-300ER XP12", new List<string> { "Boeing767-Extended/767-300ER_xp12.acf" }, "Boeing 767 300ER", "B763");
            AddXPlane12Addon("FlightFactor Boeing 767-F Professional", "B763", "Boeing 767-F XP12", new List<string> { "Boeing767-Extended/767-F_xp12.acf" }, "Boeing 767-Freighter", "B763");
            // The two paths in this list sit in different folders and have different file names.
            // Both belong to this single call.
            AddXPlane12Addon("FlightFactor 777v2 Ultimate", "B772", "Boeing 777-200ER", new List<string> { "FlightFactor777_200ER_EE/777-200ER_xp12.acf", "Boeing777-200ER/777-200ER_xp12_lo.acf" }, "Boeing 777-200ER", "B772");
            AddXPlane12Addon("FlyJSim Q4XP", "DH8D", "FlyJSim Q4XP", new List<string> { "FlyJSim_Q4XP_12/Q4XP.acf" }, "Dash 8 Q400", "DH8D");
            // These three rows share one folder in their paths. Each has its own code and file
            // name.
            AddXPlane12Addon("Just Flight 146 Professional BAe 146-100", "B461", "JF12_BAe_146 100", new List<string> { "JF12_BAe_146_v1.0/JF_BAe_146_100.acf" }, "JF12 BAe 146-100", "B461");
            AddXPlane12Addon("Just Flight 146 Professional BAe 146-200", "B462", "JF12_BAe_146 200", new List<string> { "JF12_BAe_146_v1.0/JF_BAe_146_200.acf" }, "JF12 BAe 146-200", "B462");
            AddXPlane12Addon("Just Flight 146 Professional BAe 146-300", "B463", "JF12_BAe_146 300", new List<string> { "JF12_BAe_146_v1.0/JF_BAe_146_300.acf" }, "JF12 BAe 146-300", "B463");
            AddXPlane12Addon("Laminar Research Airbus A330-300", "A333", "Airbus A330-300", new List<string> { "Laminar Research/Airbus A330-300/A330.acf" }, "Airbus long range widebody twin", "A333");
            AddXPlane12Addon("Laminar Research Beechcraft Baron 58", "BE58", "Beechcraft Baron 58", new List<string> { "Laminar Research/Beechcraft Baron 58/Baron_58.acf" }, "Beechcraft Baron B58", "BE58");
            // This row and the next share display name, code and third string. They differ in the
            // file name and in the fifth string.
            AddXPlane12Addon("Laminar Research Cessna 172 SP Skyhawk", "C172", "Cessna Skyhawk", new List<string> { "Laminar Research/Cessna 172 SP/Cessna_172SP.acf" }, "Cessna 172 SP Skyhawk - 180HP", "C172");
            AddXPlane12Addon("Laminar Research Cessna 172 SP Skyhawk", "C172", "Cessna Skyhawk", new List<string> { "Laminar Research/Cessna 172 SP/Cessna_172SP_G1000.acf" }, "Cessna 172 SP Skyhawk - 180HP - G1000", "C172");
            AddXPlane12Addon("Let L-410 Turbolet", "L410", "Let L-410 UVP-E", new List<string> { "Let L-410 (Passenger version) v1.2.2/L410.acf" }, "", "L410");
            // These five rows each list three paths that end in the same relative folder and file.
            // The first path has no leading folder, and the other two each add a different one.
            AddXPlane12Addon("LevelUp 737NG Series 737-600NG", "B736", "Boeing 737-600NG", new List<string> { "737NG_Series_U1_XP12/737_60NG.acf", "Laminar Research/737NG_Series_U1_XP12/737_60NG.acf", "LevelUp/737NG_Series_U1_XP12/737_60NG.acf" }, "Boeing 737-600NG", "B736");
            AddXPlane12Addon("LevelUp 737NG Series 737-700NG", "B737", "Boeing 737-700NG", new List<string> { "737NG_Series_U1_XP12/737_70NG.acf", "Laminar Research/737NG_Series_U1_XP12/737_70NG.acf", "LevelUp/737NG_Series_U1_XP12/737_70NG.acf" }, "Boeing 737-700NG", "B737");
            AddXPlane12Addon("LevelUp 737NG Series 737-800NG", "B738", "Boeing 737-800NG", new List<string> { "737NG_Series_U1_XP12/737_80NG.acf", "Laminar Research/737NG_Series_U1_XP12/737_80NG.acf", "LevelUp/737NG_Series_U1_XP12/737_80NG.acf" }, "Boeing 737-800NG", "B738");
            AddXPlane12Addon("LevelUp 737NG Series 737-900NG", "B739", "Boeing 737-900NG", new List<string> { "737NG_Series_U1_XP12/737_90NG.acf", "Laminar Research/737NG_Series_U1_XP12/737_90NG.acf", "LevelUp/737NG_Series_U1_XP12/737_90NG.acf" }, "Boeing 737-900NG", "B739");
            AddXPlane12Addon("LevelUp 737NG Series 737-900ER", "B739", "Boeing 737-900ER", new List<string> { "737NG_Series_U1_XP12/737_9ENG.acf", "Laminar Research/737NG_Series_U1_XP12/737_9ENG.acf", "LevelUp/737NG_Series_U1_XP12/737_9ENG.acf" }, "Boeing 737-900ER", "B739");
            // These three rows share one folder. In the third row, the second code differs from
            // the type code while the fifth string matches the rows above.
            AddXPlane12Addon("Magknight 787-8: Aviator's Edition", "B788", "Magknight 787-8 Aviators XP12", new List<string> { "Magknight787 Aviators XP12 - 1.11.6/B788.acf" }, "Widebody long haul twin jet", "B788");
            AddXPlane12Addon("Magknight 787-9: Aviator's Edition", "B789", "Magknight 787-9 Aviators XP12", new List<string> { "Magknight787 Aviators XP12 - 1.11.6/B789.acf" }, "Widebody long haul twin jet", "B789");
            AddXPlane12Addon("Magknight 787-10: Aviator's Edition", "B78X", "Magknight 787-10 Aviators XP12", new List<string> { "Magknight787 Aviators XP12 - 1.11.6/B78X.acf" }, "Widebody long haul twin jet", "B789");
            // Two rows share a code and a folder, and their file names differ by one letter. Their
            // display names and third strings differ.
            AddXPlane12Addon("SSG B747-8 Series Intercontinental", "B748", "SSG 747-8 Intercontinental V2.8", new List<string> { "SSG_B748_Series_V2.8.0_XP12/SSG_B748-I_12.acf" }, "Boeing 747-8 Series", "B748");
            AddXPlane12Addon("SSG B747-8 Series Freighter", "B748", "SSG 747-8 Freighter V2.8", new List<string> { "SSG_B748_Series_V2.8.0_XP12/SSG_B748-F_12.acf" }, "Boeing 747-8F Series", "B748");
            AddXPlane12Addon("X-Aviation IXEG 737 Classic Plus", "B733", "IXEG B-737-300", new List<string> { "X-Aviation/IXEG 737 Classic Plus/B733.acf" }, "IXEG 737 Classic Plus Published by X-Avi", "B733");
            // AddPrepar3Dv4Addon rows, 23 in all, use the same four-plus-optional-array form as
            // AddFsXAddon, with paths ending in lower-case .air. This row and the next two pass
            // the six-entry labels.
            AddPrepar3Dv4Addon("Aerosoft A319 Professional", "A319", new List<string> { "Aerosoft A319 professional" }, "Aerosoft A319 CFM Professional/A319.air", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Aerosoft A320 Professional", "A320", new List<string> { "Aerosoft A320 professional" }, "Aerosoft A320 CFM Professional/A320.air", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Aerosoft A330 Professional", "A333", new List<string> { "Aerosoft A333 professional" }, "Aerosoft A333 RR Professional/A330-343.air", new[] { "0", "1", "1+F", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Captain Sim 757 Captain III", "B752", new List<string> { "757-256 WL" }, "CS_B757-200-III_RB535E4B/cs757-200_RB535E4Bw.air");
            // These nine rows pass a ten-entry array that differs from the one used by the
            // AddFs2020Addon rows above. Here "1" sits at index 3, "2" at index 7, "3" at index 8
            // and "FULL" at index 9, and the other six slots hold "-". The earlier ten-entry array
            // has no "1" at all and puts "2" at index 6.
            AddPrepar3Dv4Addon("Flight Sim Labs A319-X CFM", "A319", new List<string> { "FSLabs A319-115" }, "FSLabs A319 CFM/A319.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A319-X IAE", "A319", new List<string> { "FSLabs A319-131" }, "FSLabs A319 IAE/A319.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A320-X CFM", "A320", new List<string> { "FSLabs A320-214" }, "FSLabs A320 CFM/A320.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A320-X IAE", "A320", new List<string> { "FSLabs A320-232" }, "FSLabs A320 IAE/A320.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            // This row and the next repeat the list strings of the two rows above, under different
            // display names and folders. The same strings are therefore passed twice each.
            AddPrepar3Dv4Addon("Flight Sim Labs A320-X SL CFM", "A320", new List<string> { "FSLabs A320-214" }, "FSLabs A320-SL CFM/A320-SL.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A320-X SL IAE", "A320", new List<string> { "FSLabs A320-232" }, "FSLabs A320-SL IAE/A320-SL.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A321-X SL CFM", "A321", new List<string> { "FSLabs A321-211" }, "FSLabs A321-SL CFM/A321-SL.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A321-X SL IAE", "A321", new List<string> { "FSLabs A321-231" }, "FSLabs A321-SL IAE/A321-SL.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            AddPrepar3Dv4Addon("Flight Sim Labs A321-X IAE", "A321", new List<string> { "FSLabs A321-231" }, "FSLabs A321 IAE/A321.air", new[] { "0", "-", "-", "1", "-", "-", "-", "2", "3", "FULL" });
            // Two rows share one code. The second path has a space in both its folder and its file
            // name.
            AddPrepar3Dv4Addon("PMDG 737 NGX", "B738", new List<string> { "Boeing 737-8D6(WL)" }, "PMDG 737-800NGX WL/B737-800WL.air");
            AddPrepar3Dv4Addon("PMDG 737 NGXu", "B738", new List<string> { "PMDG 737-800NGXu" }, "PMDG 737-800NGXu BW/B737-800 BW.air");
            AddPrepar3Dv4Addon("PMDG 747-400", "B744", new List<string> { "PMDG 747-400" }, "PMDG 747-400/B747-400_GE.air");
            // These three rows each carry two list strings. The last two reuse their folder and
            // file names from the AddFsXAddon group, written here with lower-case extensions.
            AddPrepar3Dv4Addon("PMDG Boeing 777-200LR", "B77L", new List<string> { "PMDG 777-21H(LR)", "PMDG 777-200LR" }, "PMDG 777-200LR/B777-200LR.air");
            AddPrepar3Dv4Addon("PMDG Boeing 777-300ER", "B77W", new List<string> { "PMDG 777-31H(ER)", "PMDG 777-36N(ER)" }, "PMDG 777-300ER/B777-300ER.air");
            AddPrepar3Dv4Addon("PMDG Boeing 777F", "B77L", new List<string> { "PMDG 777F", "PMDG 777-F1H" }, "PMDG 777F/B777-200F.air");
            // This row passes an empty array while the next row leaves the argument out. The two
            // neighbours hand different values to the helper.
            AddPrepar3Dv4Addon("QualityWings Ultimate 787 Collection 787-8", "B788", new List<string> { "QualityWings 787-8" }, "QualityWings 787-8/Boeing 787-8 GE.air", new string[0]);
            AddPrepar3Dv4Addon("QualityWings Ultimate 787 Collection 787-10", "B78X", new List<string> { "QualityWings 787-10" }, "QualityWings 787-10/Boeing 787-10 GE.air");
            // These two rows pass a six-entry array: "UP", "0", a single "DIAL-A-FLAP", then "28",
            // "35" and "50". It is shorter than the eight-entry array above, which repeats the
            // middle label three times, so the last three labels sit at indices 3 to 5 rather than
            // 5 to 7.
            AddPrepar3Dv4Addon("TFDi Design MD-11 Freighter GE", "MD11", new List<string> { "TFDi Design MD-11F GE CF6-80C2D1F" }, "TFDi_Design_MD-11F_GE/MD11TFDi_CF6-80C2D1F.air", new[] { "UP", "0", "DIAL-A-FLAP", "28", "35", "50" });
            AddPrepar3Dv4Addon("TFDi Design MD-11 Passenger GE", "MD11", new List<string> { "TFDi Design MD-11 PAX GE" }, "TFDi_Design_MD-11_GE/MD11TFDi_CF6-80C2D1F.air", new[] { "UP", "0", "DIAL-A-FLAP", "28", "35", "50" });
            // AddPrepar3Dv5Addon has only these two rows. They share a code and a file name but
            // sit in different folders and carry different list strings.
            AddPrepar3Dv5Addon("iFly Jets Advanced Series 737 MAX8", "B38M", new List<string> { "iFly 737-MAX8" }, "iFly 737-MAX8/B737Max8-1B28.air");
            AddPrepar3Dv5Addon("iFly Jets Advanced Series 737 MAX8-200", "B38M", new List<string> { "iFly 737-MAX8200" }, "iFly 737-MAX8200/B737Max8-1B28.air");
        }
    }
}

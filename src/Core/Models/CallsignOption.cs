/*
 * One selectable callsign entry; DisplayName shows the label alone when Code is blank, otherwise
 * for example "Label (XYZ)".
 */
namespace IxlaZa.Core.Models
{
    public class CallsignOption
    {
        public required string Key   { get; set; }
        public required string Label { get; set; }
        public          string? Code { get; set; }
        public int    Count { get; set; }
        public string DisplayName  => string.IsNullOrWhiteSpace(Code) ? Label : $"{Label} ({Code})";
    }
}

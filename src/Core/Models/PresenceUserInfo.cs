/*
 * User presence data with snake_case property names; the string members have no default and may be
 * null.
 */
namespace IxlaZa.Core.Models
{
    public sealed class PresenceUserInfo
    {
        public int id { get; set; }
        public string first_name { get; set; }
        public string pilot_id { get; set; }
        public string avatar { get; set; }
    }
}

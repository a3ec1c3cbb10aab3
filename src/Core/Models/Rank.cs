/*
 * A rank with a required name and an optional image link.
 */
namespace IxlaZa.Core.Models
{
    public class Rank
    {
        public required string Name { get; set; }
        public string? ImageUrl { get; set; }
    }
}

/*
 * Holds an alert's title, message and type, each as a required string.
 */
namespace IxlaZa.Core.Models
{
    public class Alert
    {
        public required string Title { get; set; }
        public required string Message { get; set; }
        public required string Type { get; set; }
    }
}

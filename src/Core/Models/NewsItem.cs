/*
 * A news entry with an id, text fields that default to empty strings, an image link and a
 * publication time.
 */
using System;

namespace IxlaZa.Core.Models
{
    public class NewsItem
    {
        public int Id { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public string Author { get; set; } = string.Empty;
        public string ImageUrl { get; set; } = string.Empty;
        public DateTime PublishedDate { get; set; }
    }
}

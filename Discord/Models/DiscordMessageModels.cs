using System;

namespace Discord.Models
{
    /// <summary>
    /// One changelog message as the layout badge and the history page show it.
    /// </summary>
    public class DiscordMessageModels
    {
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// PublishDate in local time, as shown.
        /// </summary>
        public string Time { get; set; }
        public string IconUrl { get; set; }
        public DateTimeOffset PublishDate { get; set; }
    }
}

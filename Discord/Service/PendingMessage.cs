using Discord.Models;
using System.Collections.Generic;

namespace Discord.Service
{
    /// <summary>
    /// The changelog messages read so far, newest first; never null.
    /// </summary>
    public class PendingMessage
    {
        public List<DiscordMessageModels> MessageModels { get; set; } = new List<DiscordMessageModels>();
    }
}

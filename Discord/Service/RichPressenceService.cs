using Core.Service;
using DiscordRPC;
using System;

namespace Discord.Service
{
    /// <summary>
    /// Shows the launcher as the user's Discord presence, through the local Discord client;
    /// DISCORD_APP_ID names the Discord application.
    /// </summary>
    public class RichPressenceService : IScopedProcessingService
    {
        /// <summary>
        /// Static so the connection outlives the start-up scope that runs DoWork.
        /// </summary>
        private static DiscordRpcClient _client;

        public void DoWork()
        {
            _client = new DiscordRpcClient(Environment.GetEnvironmentVariable("DISCORD_APP_ID") ?? "000000000000000000");
            _client.Initialize();
            _client.SetPresence(new RichPresence
            {
                Details = "Jalmeto Launcher",
                State = "Starbound, Terraria, YgoPro",
                Timestamps = Timestamps.Now
            });
        }
    }
}

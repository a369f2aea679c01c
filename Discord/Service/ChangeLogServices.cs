using Core.Service;
using Discord.Models;
using Easy.MessageHub;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Discord.Service
{
    /// <summary>
    /// Reads the changelog channel through Discord's REST API into PendingMessage, at start-up and
    /// then every minute, and announces a newer message on the hub. DISCORD_API_URL,
    /// DISCORD_CHANNEL_ID and DISCORD_BOT_TOKEN set the address, the channel and the bot token.
    /// </summary>
    public class ChangeLogServices : IScopedProcessingService
    {
        private static readonly TimeSpan Interval = TimeSpan.FromMinutes(1);
        private readonly PendingMessage _pending;
        private readonly MessageHub _hub;
        private readonly HttpClient _client;

        public ChangeLogServices(PendingMessage pending, MessageHub hub, HttpClient client)
        {
            _pending = pending;
            _hub = hub;
            _client = client;
        }

        public static string ApiUrl { get { return Environment.GetEnvironmentVariable("DISCORD_API_URL") ?? "https://discord.com/api/v10/"; } }

        /// <summary>
        /// Starts the reading loop and returns at once, so start-up does not wait for Discord.
        /// </summary>
        public void DoWork()
        {
            Task.Run(async () =>
            {
                while (true)
                {
                    await ReadMessages();
                    await Task.Delay(Interval);
                }
            });
        }

        /// <summary>
        /// One read of the channel; a failed read keeps the list as it is and returns false.
        /// </summary>
        public async Task<bool> ReadMessages()
        {
            List<DiscordMessageModels> messages;
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, $"{ApiUrl}channels/{Environment.GetEnvironmentVariable("DISCORD_CHANNEL_ID")}/messages");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bot", Environment.GetEnvironmentVariable("DISCORD_BOT_TOKEN"));
                HttpResponseMessage response = await _client.SendAsync(request);
                if (!response.IsSuccessStatusCode)
                {
                    return false;
                }
                messages = JArray.Parse(await response.Content.ReadAsStringAsync()).Select(ToModel).OrderByDescending(x => x.PublishDate).ToList();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("changelog: " + e.Message);
                return false;
            }

            var newest = _pending.MessageModels.FirstOrDefault()?.PublishDate;
            _pending.MessageModels = messages;
            if (messages.Count > 0 && (newest == null || messages[0].PublishDate > newest))
            {
                _hub.Publish(messages[0]);
            }
            return true;
        }

        /// <summary>
        /// A message with an embed shows the embed's title, text, author icon and time; any other
        /// shows its author's name and its content.
        /// </summary>
        public static DiscordMessageModels ToModel(JToken message)
        {
            JToken embed = message["embeds"]?.FirstOrDefault();
            DateTimeOffset date = (embed?["timestamp"] ?? message["timestamp"]).ToObject<DateTimeOffset>();
            return new DiscordMessageModels
            {
                Title = embed != null ? (string)embed["title"] : (string)message["author"]?["username"],
                Content = embed != null ? (string)embed["description"] : (string)message["content"],
                IconUrl = (string)embed?["author"]?["icon_url"],
                PublishDate = date,
                Time = date.ToLocalTime().ToString("dd/MM/yy HH:mm")
            };
        }
    }
}

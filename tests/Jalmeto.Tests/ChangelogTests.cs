/*
 * Checks how the launcher reads changelog messages from a Discord channel served by a StubServer
 * and holds them in PendingMessage. It also covers how the History and AdminMenu pages show those
 * messages with a badge for unread ones, and how start-up sets a rich presence through a Python
 * presence script. The constructor points the Discord base URL, channel id and bot token variables
 * at the stub's channel 7. Tests then call ReadMessages directly to trigger reads, and can post
 * new messages to the stub between reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Bunit;
using Core.API;
using Discord.Service;
using Jalmeto.Pages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Jalmeto.Tests
{
    /// <summary>
    /// The changelog read from Discord's REST stand-in, and the presence set through the Discord
    /// client stand-in.
    /// </summary>
    public class ChangelogTests : LauncherContext
    {
        /// <summary>
        /// Channel 7 holds an embed message and a later plain message. The embed carries its own
        /// timestamp, separate from the message's, and an author icon.
        /// </summary>
        private readonly StubServer _stub = StubServer.With(@"{""discord"": {""bot_token"": ""t0ken"", ""channels"": {""7"": [
            {""id"": ""1"", ""timestamp"": ""2026-12-10T09:00:00Z"", ""content"": """", ""author"": {""username"": ""Bot""},
             ""embeds"": [{""title"": ""Jalmeto Launcher 2.1"", ""description"": ""New pages."", ""timestamp"": ""2026-12-10T08:00:00Z"", ""author"": {""name"": ""J"", ""icon_url"": ""http://icon/j.png""}}]},
            {""id"": ""2"", ""timestamp"": ""2026-12-12T18:30:00Z"", ""content"": ""Modpack updated."", ""author"": {""username"": ""Modpack""}, ""embeds"": []}]}}}");

        public ChangelogTests()
        {
            Environment.SetEnvironmentVariable("DISCORD_API_URL", _stub.Url + "discord/");
            Environment.SetEnvironmentVariable("DISCORD_CHANNEL_ID", "7");
            Environment.SetEnvironmentVariable("DISCORD_BOT_TOKEN", "t0ken");
        }

        protected override void Dispose(bool disposing)
        {
            _stub.Dispose();
            base.Dispose(disposing);
        }

        private PendingMessage Pending => Services.GetRequiredService<PendingMessage>();
        /// <summary>
        /// Takes a new scope from Program each time and picks ChangeLogServices from the scoped
        /// processing services.
        /// </summary>
        private ChangeLogServices ChangeLog => Program.CreateScope().ServiceProvider.GetServices<Core.Service.IScopedProcessingService>().OfType<ChangeLogServices>().Single();

        /// <summary>
        /// Posts a new embed to channel 7, stamped with the current UTC time so it is newer than
        /// the seeded messages. HttpClient.Send is synchronous, so the message exists when this
        /// returns.
        /// </summary>
        private void Post(string title) => new HttpClient().Send(new HttpRequestMessage(HttpMethod.Post, _stub.Url + "discord/channels/7/messages")
        {
            Headers = { { "Authorization", "Bot t0ken" } },
            Content = new StringContent($"{{\"embeds\": [{{\"title\": \"{title}\", \"timestamp\": \"{DateTimeOffset.UtcNow:O}\"}}]}}", Encoding.UTF8, "application/json")
        });

        [Fact]
        public async Task StartUpReadsChangelogAndSetsPresence()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // The script gets a fresh temp folder as XDG_RUNTIME_DIR, where the Discord client
            // looks for its socket on Linux. Its first line confirms it is listening before
            // start-up runs.
            Environment.SetEnvironmentVariable("XDG_RUNTIME_DIR", folder);
            using var presence = Process.Start(new ProcessStartInfo("python3", new[] { Path.Combine(Launcher.Root, "stubs/discord/presence.py"), folder }) { RedirectStandardOutput = true });
            Assert.StartsWith("presence: listening", presence.StandardOutput.ReadLine());

            // The hosted service is found by type name and started directly, as the host would at
            // start-up.
            var startUp = Program.GetServices<IHostedService>().Single(s => s.GetType().Name == "ConsumeScopedServiceHostedService");
            await startUp.StartAsync(default);

            // The script prints the handshake first, then the activity with the launcher's
            // details.
            Assert.StartsWith("presence: handshake", presence.StandardOutput.ReadLine());
            Assert.Contains("\"details\": \"Jalmeto Launcher\"", presence.StandardOutput.ReadLine());
            Launcher.WaitUntil(() => Pending.MessageModels.Count > 0);
            presence.Kill();

            // Messages are listed newest first, so the plain message comes before the embed.
            var (plain, embed) = (Pending.MessageModels[0], Pending.MessageModels[1]);
            Assert.Equal(("Modpack", "Modpack updated.", null), (plain.Title, plain.Content, plain.IconUrl));
            Assert.Equal(("Jalmeto Launcher 2.1", "New pages.", "http://icon/j.png"), (embed.Title, embed.Content, embed.IconUrl));
            // The embed's PublishDate comes from the embed's own timestamp, not from the
            // message's.
            Assert.Equal(DateTimeOffset.Parse("2026-12-10T08:00:00Z"), embed.PublishDate);
            // Time is the local publish date written as day/month/year hours:minutes.
            Assert.Equal(embed.PublishDate.ToLocalTime().ToString("dd/MM/yy HH:mm"), embed.Time);
        }

        [Fact]
        public async Task HistoryListsMessagesMarksThemReadAndReceivesNewOnes()
        {
            Assert.True(await ChangeLog.ReadMessages());
            var page = RenderPage<History>();
            // The badge shows 2 before the page is used: both seeded messages count as unread.
            Assert.Equal("2", page.Find(".badge").TextContent);
            page.WaitForAssertion(() => Assert.Contains("Jalmeto Launcher 2.1", page.Markup));
            Assert.True(page.Markup.IndexOf("Modpack updated.") < page.Markup.IndexOf("New pages."));
            // Opening the page marks the listed messages read, shows them with the secondary style
            // and stores the newest PublishDate in LastMessag.
            Assert.Contains("alert alert-secondary", page.Markup);
            Assert.Equal(Pending.MessageModels[0].PublishDate, Services.GetRequiredService<IConfigService>().CurrentConfig.LastMessag);

            Post("Jalmeto App 3.0");
            Assert.True(await ChangeLog.ReadMessages());
            page.WaitForAssertion(() => Assert.Contains("Jalmeto App 3.0", page.Markup));
            // A message arriving while the page is open is unread, so it gets the primary style.
            Assert.Contains("alert alert-primary", page.Markup);

            var next = RenderPage<AdminMenu>();
            // After History has been visited, the menu shows no badge.
            Assert.Empty(next.FindAll(".badge"));
        }

        [Fact]
        public async Task NewMessageRaisesBadgeAndPlaysSound()
        {
            await ChangeLog.ReadMessages();
            var page = RenderPage<AdminMenu>();
            Assert.Equal("2", page.Find(".badge").TextContent);

            Post("Jalmeto App 3.0");
            await ChangeLog.ReadMessages();
            // The badge counts the new message, and the menu calls "play" through JS interop.
            page.WaitForAssertion(() => Assert.Equal("3", page.Find(".badge").TextContent));
            JSInterop.VerifyInvoke("play");
        }

        [Fact]
        public async Task FailedReadKeepsTheList()
        {
            await ChangeLog.ReadMessages();
            var kept = Pending.MessageModels;

            Environment.SetEnvironmentVariable("DISCORD_BOT_TOKEN", "wrong");
            // A refused token and then an unreachable server both make the read return false, and
            // the same list instance is kept.
            Assert.False(await ChangeLog.ReadMessages());
            _stub.Dispose();
            Assert.False(await ChangeLog.ReadMessages());
            Assert.Same(kept, Pending.MessageModels);
        }
    }
}

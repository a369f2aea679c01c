/*
 * Drives the Starbound home page and InstanceViewModels against a temporary Steam-like folder that
 * holds a shell script at the game's path. A StubServer serves the version file and the instance
 * pack from another temporary folder. Each test builds instances either from the served zip or by
 * writing instance.json straight into the instance directory. It then checks the page markup, the
 * files a start writes, or the paths handed to the folder opener. The constructor sets the URL
 * variable and both config paths before any page is rendered, so every test sees them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Bunit;
using Core.API;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using StarBound.ViewModels;
using StarBound.Views;
using Xunit;

namespace Jalmeto.Tests
{
    /// <summary>
    /// The Starbound home page: the instance pack, the list, starting an instance and its folders,
    /// with a stand-in game and the file host stand-in.
    /// </summary>
    public class StarboundTests : LauncherContext
    {
        /// <summary>
        /// Folder served under files/; ServePack writes version.json and pack.zip into it.
        /// </summary>
        private readonly string _files = Directory.CreateTempSubdirectory().FullName;
        private readonly StubServer _stub;
        private readonly string _game;

        public StarboundTests()
        {
            _stub = StubServer.With("{}", _files);
            // Points the launcher's Starbound version URL at the version.json that ServePack
            // writes.
            Environment.SetEnvironmentVariable("JALMETO_STARBOUND_URL", _stub.Url + "files/version.json");
            // A Steam-like layout: the game two levels under steamapps, its workshop beside them.
            string steam = Directory.CreateTempSubdirectory().FullName;
            _game = Path.Combine(steam, "common/Starbound");
            Directory.CreateDirectory(Path.Combine(_game, "linux"));
            // The script writes its arguments to ../started.txt, so the start test finding that
            // file in the game folder also shows the game runs with linux/ as its working
            // directory.
            File.WriteAllText(Path.Combine(_game, "linux/starbound"), "#!/bin/sh\necho \"started $*\" > ../started.txt\necho started\n");
            // Marks the script executable so the launcher can start it.
            File.SetUnixFileMode(Path.Combine(_game, "linux/starbound"), (UnixFileMode)0b111_101_101);
            // In the start test only "111" reaches the asset list: the instance blacklists
            // "729480149" and "_draft" is left out.
            foreach (string id in new[] { "111", "_draft", "729480149" })
                Directory.CreateDirectory(Path.Combine(steam, "workshop/content/211820", id));
            var config = Services.GetRequiredService<IConfigService>().CurrentConfig;
            // Both the executable and the game folder are set; the missing-game test overrides
            // only the executable.
            config.starboundExePath = Path.Combine(_game, "linux/starbound");
            config.StarboundPath = _game;
        }

        protected override void Dispose(bool disposing)
        {
            // The stub is stopped before the base context is disposed.
            _stub.Dispose();
            base.Dispose(disposing);
        }

        private static string Instances => DirectoryManagement.GetInstanceDirectory;

        private void ServePack()
        {
            // Lists one Zip entry at version 2 that is cleaned and extracted into instances from
            // the stub's pack.zip.
            File.WriteAllText(Path.Combine(_files, "version.json"), new JObject
            {
                ["version"] = 1,
                ["Folder"] = new JArray(new JObject { ["Path"] = "instances", ["version"] = 2, ["Type"] = "Zip", ["Out"] = "instances", ["Clean"] = true, ["Url"] = _stub.Url + "files/pack.zip" })
            }.ToString());
            using var zip = ZipFile.Open(Path.Combine(_files, "pack.zip"), ZipArchiveMode.Create);
            void Add(string name, string text)
            {
                using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.Write(text);
            }
            Add("instances/version.json", "{\"version\": 2}");
            // Folder "a" holds Beta with ordre 2 and "b" holds Alpha with ordre 1, so the list
            // order can only come from ordre and not from folder names.
            Add("instances/a/instance.json", "{\"info\": {\"name\": \"Beta\", \"ordre\": 2}, \"assetSources\": []}");
            Add("instances/b/instance.json", "{\"info\": {\"name\": \"Alpha\", \"ordre\": 1}, \"assetSources\": []}");
        }

        private static void WriteInstance(string name, string json)
        {
            Directory.CreateDirectory(Path.Combine(Instances, name));
            File.WriteAllText(Path.Combine(Instances, name, "instance.json"), json);
        }

        [Fact]
        public void PackDownloadedOnceThenListedByOrdre()
        {
            ServePack();
            var page = RenderPage<StarBoundView>();
            // The update prompt shows because no instances are installed yet; the longer timeouts
            // allow for the background download.
            page.WaitForAssertion(() => Assert.Contains("Mise à jour de instances", page.Markup), TimeSpan.FromSeconds(5));
            page.FindAll("button").First(b => b.TextContent == "Télécharger").Click();
            page.WaitForAssertion(() => Assert.Contains("Beta", page.Markup), TimeSpan.FromSeconds(10));
            // Alpha, with ordre 1, must come before Beta in the markup.
            Assert.True(page.Markup.IndexOf("Alpha") < page.Markup.IndexOf("Beta"));

            var again = RenderPage<StarBoundView>();
            again.WaitForAssertion(() => Assert.Contains("Alpha", again.Markup), TimeSpan.FromSeconds(5));
            // The second render finds the pack already installed, so it offers no download.
            Assert.DoesNotContain("Télécharger", again.Markup);
        }

        [Fact]
        public void CancelledDownloadKeepsTheSpinner()
        {
            ServePack();
            var page = RenderPage<StarBoundView>();
            page.WaitForAssertion(() => Assert.Contains("Mise à jour de instances", page.Markup), TimeSpan.FromSeconds(5));
            // Cancelling leaves the page on its loading text, and nothing is extracted into the
            // instance directory.
            page.FindAll("a").First(b => b.TextContent == "Annuler").Click();
            page.WaitForAssertion(() => Assert.DoesNotContain("Mise à jour", page.Markup));
            Assert.Contains("Loading...", page.Markup);
            Assert.False(Directory.Exists(Path.Combine(Instances, "a")));
        }

        [Fact]
        public async Task StartWritesBootConfigPatchAndPlayerConfigThenStartsGame()
        {
            // sb:/ paths resolve under the game folder, inst:/ paths under the instance folder,
            // and the workshop entry expands to the game's workshop folders minus its blacklist.
            WriteInstance("w", @"{""info"": {""name"": ""Destiny"", ""ordre"": 1},
                ""assetSources"": [""sb:/mods/"", {""type"": ""workshop"", ""blacklist"": [""729480149""]}, ""inst:/extra/""]}");

            Assert.True(await Services.GetRequiredService<InstanceViewModels>().StartInstance("w"));

            string instance = Path.Combine(Instances, "w");
            var boot = JObject.Parse(File.ReadAllText(Path.Combine(_game, "linux/mbinit.config")));
            // Order expected: the game's ../assets/, then the workshop folder resolved two levels
            // above the game, then sb:/mods/ and inst:/extra/ in listed order, and the instance's
            // .autopatch/ last; the workshop folder comes before sb:/mods/ even though the
            // instance lists it second.
            Assert.Equal(new[]
            {
                "../assets/",
                Path.GetFullPath(Path.Combine(_game, "../../workshop/content/211820/111")),
                Path.Combine(_game, "mods/"),
                Path.Combine(instance, "extra/"),
                Path.Combine(instance, ".autopatch/")
            }, boot["assetDirectories"].Values<string>());
            // With no savePath, storage goes to the instance's own storage/ folder.
            Assert.Equal(Path.Combine(instance, "storage/"), (string)boot["storageDirectory"]);
            // The first operation of the client config patch carries the instance name.
            Assert.Equal("Destiny", (string)JArray.Parse(File.ReadAllText(Path.Combine(instance, ".autopatch/assets/client.config.patch")))[0]["value"]);
            Assert.True((bool)JObject.Parse(File.ReadAllText(Path.Combine(instance, "storage/starbound.config")))["allowAssetsMismatch"]);
            // The script records that it was started with -bootconfig mbinit.config.
            Assert.Equal("started -bootconfig mbinit.config", File.ReadAllText(Path.Combine(_game, "started.txt")).Trim());
        }

        [Fact]
        public async Task FoldersOpenWhereTheInstanceKeepsThem()
        {
            string log = Path.GetTempFileName();
            // XDG_OPEN_LOG names the file that the script in stubs/bin, put first on PATH, writes
            // the opened paths to.
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Launcher.Root, "stubs/bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            WriteInstance("local", "{\"info\": {\"name\": \"Local\"}, \"assetSources\": [\"inst:/mods/\"]}");
            // "shared" saves under sb:/storage/ and takes its mods from the game folder, so all
            // three of its folders resolve under the game.
            WriteInstance("shared", "{\"info\": {\"name\": \"Shared\"}, \"savePath\": \"sb:/storage/\", \"assetSources\": [\"sb:/mods/\"]}");
            var viewModel = Services.GetRequiredService<InstanceViewModels>();

            foreach (string name in new[] { "local", "shared" })
            {
                await viewModel.LogsInstance(name);
                await viewModel.GotoModPlayer(name);
                await viewModel.GotoPlayerFolder(name);
            }

            string local = Path.Combine(Instances, "local");
            var expected = new[]
            {
                Path.Combine(local, "storage/"), Path.Combine(local, "mods"), Path.Combine(local, "storage/player"),
                Path.Combine(_game, "storage/"), Path.Combine(_game, "mods"), Path.Combine(_game, "storage/player")
            };
            // Opening runs asynchronously, so the test waits for all six lines and compares them
            // sorted, as their order is not fixed.
            Launcher.WaitUntil(() => File.ReadAllLines(log).Length == 6);
            Assert.Equal(expected.OrderBy(p => p), File.ReadAllLines(log).OrderBy(p => p));
            // The game's storage/player folder does not exist beforehand, so opening the player
            // folder creates it.
            Assert.True(Directory.Exists(Path.Combine(_game, "storage/player")));
        }

        [Fact]
        public async Task MissingGameAsksForItThenShowsNotFound()
        {
            // Only the executable points nowhere; the game folder stays valid.
            Services.GetRequiredService<IConfigService>().CurrentConfig.starboundExePath = "/nowhere/starbound";
            WriteInstance("w", "{\"info\": {\"name\": \"W\"}, \"assetSources\": []}");
            var user = new DialogUser(Services);

            // The start fails without launching, and the French warning title and error text are
            // what the user sees.
            Assert.False(await Services.GetRequiredService<InstanceViewModels>().StartInstance("w"));
            Assert.Equal("Starbound introuvable", user.WarningTitle);
            Assert.Equal("Starbound n'a pas été trouvé.", user.ErrorMessage);
        }
    }
}

/*
 * Exercises the game view models with small shell scripts in a temporary game folder in place of
 * the real executables; each script appends its own file name to started.log. ServeRelease builds
 * a mod pack zip and starts a StubServer that serves a GitHub-style latest release for it. It
 * points GITHUB_API_URL, which GetReleases reads, at that stub, so tests can count downloads and
 * change releases between launches. Each test instance has its own container, config and temp
 * folders.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Core.API;
using Core.Models;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Terraria.ViewModel;
using Xunit;
using YgoProPatcher.ViewModel;

namespace Jalmeto.Tests
{
    /// <summary>
    /// Terraria with its mod loader pack (GitHub and file host stand-ins) and EDOPro with its
    /// language repository, each with a stand-in game.
    /// </summary>
    public class GamesTests : IDisposable
    {
        /// <summary>
        /// One temp folder holds the files the stub serves and the other holds the game.
        /// </summary>
        private readonly IServiceProvider _services = Launcher.Services();
        private readonly string _files = Directory.CreateTempSubdirectory().FullName;
        private readonly string _game = Directory.CreateTempSubdirectory().FullName;
        private StubServer _stub;

        /// <summary>
        /// The null check covers tests that never serve a release.
        /// </summary>
        public void Dispose() => _stub?.Dispose();

        private ConfigModel Config => _services.GetRequiredService<IConfigService>().CurrentConfig;

        /// <summary>
        /// A stand-in executable that records its start in started.log beside the game and prints a line.
        /// </summary>
        private string Executable(string relative)
        {
            string path = Path.Combine(_game, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Each start appends the script's own file name, so Started reads "Terraria\n" after
            // one start of Terraria.
            File.WriteAllText(path, $"#!/bin/sh\necho {Path.GetFileName(path)} >> {_game}/started.log\necho started\n");
            // Owner may read, write and execute; group and others may read and execute.
            File.SetUnixFileMode(path, (UnixFileMode)0b111_101_101);
            return path;
        }

        private string Started => File.Exists(Path.Combine(_game, "started.log")) ? File.ReadAllText(Path.Combine(_game, "started.log")) : "";

        private void ServeRelease(string updatedAt, string digest = null)
        {
            // Stops the previous stub before replacing it. File.Delete does nothing when the file
            // is absent, so the first call works too.
            _stub?.Dispose();
            File.Delete(Path.Combine(_files, "ModPack.zip"));
            using (var zip = ZipFile.Open(Path.Combine(_files, "ModPack.zip"), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("ModPack/enabled.json").Open()))
                writer.Write("[\"CalamityMod\"]");
            // Each release has its own asset, with its own node id.
            var asset = new JObject { ["name"] = "ModPack.zip", ["node_id"] = "RA_" + updatedAt, ["file"] = "ModPack.zip" };
            // With no digest given, the asset carries none.
            if (digest != null) asset["digest"] = digest;
            _stub = StubServer.With(new JObject
            {
                ["releases"] = new JObject { ["modpack-publisher/TML-Modpack"] = new JObject { ["updated_at"] = updatedAt, ["assets"] = new JArray(asset) } }
            }.ToString(), _files);
            Environment.SetEnvironmentVariable("GITHUB_API_URL", _stub.Url + "github/");
        }

        private int Downloads => _stub.Lines.Count(l => l.Contains("GET /files/ModPack.zip"));
        /// <summary>
        /// Where the launcher keeps the pack: the downloaded zip and its extracted folder.
        /// </summary>
        private static string Pack => DirectoryManagement.GetCacheDirectory + "DataMod/File/ModPack/";

        [Fact]
        public async Task LaunchWithLoaderFetchesPackOncePerReleaseLinksAndStarts()
        {
            Config.PathExe["TerrariaExePath"] = Executable("Terraria");
            Executable("tModLoader/tModLoader");
            Directory.CreateDirectory(Path.Combine(_game, "Content"));
            Directory.CreateDirectory(Path.Combine(DirectoryManagement.GetTerrariaDirectory, "Content"));
            var terraria = _services.GetRequiredService<TerrariaViewModel>();
            ServeRelease("2026-12-01T12:00:00Z");

            // The first launch downloads and extracts the pack and records the release time. It
            // links the loader into the game directory while Content stays a real folder, then
            // starts the loader script rather than the game.
            await terraria.Launch();
            Assert.Equal("[\"CalamityMod\"]", File.ReadAllText(Pack + "ModPack/ModPack/enabled.json"));
            Assert.Equal(DateTimeOffset.Parse("2026-12-01T12:00:00Z"), Config.UpdateDate["tModLoader"]);
            Assert.NotNull(new FileInfo(DirectoryManagement.GetTerrariaDirectory + "tModLoader").LinkTarget);
            Assert.Null(new DirectoryInfo(DirectoryManagement.GetTerrariaDirectory + "Content").LinkTarget);
            Assert.Equal("tModLoader\n", Started);

            await terraria.Launch();
            // The same release is not downloaded a second time.
            Assert.Equal(1, Downloads);

            // A release made on the same day of a later month is a new one.
            ServeRelease("2027-01-01T12:00:00Z");
            File.Delete(Pack + "ModPack/ModPack/enabled.json");
            await terraria.Launch();
            // Downloads counts only the new stub's log, so 1 here is one fetch of the new release;
            // the recreated file confirms it.
            Assert.Equal(1, Downloads);
            Assert.True(File.Exists(Pack + "ModPack/ModPack/enabled.json"));
        }

        [Fact]
        public async Task PackNotMatchingItsDigestIsDeletedUnopened()
        {
            Config.PathExe["TerrariaExePath"] = Executable("Terraria");
            Executable("tModLoader/tModLoader");
            ServeRelease("2026-12-01T12:00:00Z", "sha256:" + new string('0', 64));

            await _services.GetRequiredService<TerrariaViewModel>().Launch();

            // Neither the zip nor an extracted folder is left behind.
            Assert.False(File.Exists(Pack + "ModPack.zip"));
            Assert.False(Directory.Exists(Pack + "ModPack"));
            // Not recorded as installed, so the next launch tries again.
            Assert.False(Config.UpdateDate.ContainsKey("tModLoader"));
        }

        [Fact]
        public async Task LaunchWithoutLoaderThenReset()
        {
            var terraria = _services.GetRequiredService<TerrariaViewModel>();
            var user = new DialogUser(_services);
            // With no executable path, nothing starts and an error asks the user to pick one.
            await terraria.TaskLaunchWithoutLoadder();
            Assert.Equal("", Started);
            Assert.Equal("Terraria n'a pas été trouvé, choisissez son exécutable.", user.ErrorMessage);

            Config.PathExe["TerrariaExePath"] = Executable("Terraria");
            await terraria.TaskLaunchWithoutLoadder();
            Assert.Equal("Terraria\n", Started);

            Directory.CreateDirectory(DirectoryManagement.GetTerrariaDirectory);
            Config.UpdateDate["tModLoader"] = DateTimeOffset.Now;
            // DeleteMod removes the launcher's game directory and forgets the recorded release.
            terraria.DeleteMod();
            Assert.False(Directory.Exists(DirectoryManagement.GetTerrariaDirectory));
            Assert.False(Config.UpdateDate.ContainsKey("tModLoader"));
        }

        [Fact]
        public async Task TerrariaWithoutPathShowsNotFound()
        {
            var user = new DialogUser(_services);
            await _services.GetRequiredService<TerrariaViewModel>().Launch();
            Assert.Equal("Terraria n'a pas été trouvé, choisissez son exécutable.", user.ErrorMessage);
        }

        [Fact]
        public async Task EdoProGetsItsLanguageRepositoryOnceThenStarts()
        {
            var user = new DialogUser(_services);
            var ygo = _services.GetRequiredService<YgoProViewModel>();
            // With no path, LunchEda returns false and shows the not-found error.
            Assert.False(await ygo.LunchEda());
            Assert.Equal("EDOPro n'a pas été trouvé, choisissez son exécutable.", user.ErrorMessage);

            Config.PathExe["EdaExePath"] = Executable("EDOPro");
            string settings = Path.Combine(_game, "config/user_configs.json");
            Directory.CreateDirectory(Path.GetDirectoryName(settings));
            // Existing settings with one repo and an extra field, so the test can check that the
            // launcher adds its own repo and keeps the rest.
            File.WriteAllText(settings, "{\"repos\": [{\"url\": \"https://example.org/base\", \"repo_name\": \"Base\"}], \"posixPathExtension\": \"./\"}");

            Assert.True(await ygo.LunchEda());
            // The second launch adds nothing: the list still has two entries afterwards.
            Assert.True(await ygo.LunchEda());

            var written = JObject.Parse(File.ReadAllText(settings));
            Assert.Equal(new[] { "https://example.org/base", "https://github.com/Team13fr/IgnisMulti" }, written["repos"].Select(r => (string)r["url"]));
            Assert.Equal("./", (string)written["posixPathExtension"]);
            // The written entries gain no is_language field and no urls section.
            Assert.Null(written["repos"][0]["is_language"]);
            Assert.Null(written["urls"]);
            // Each start appends seven characters, so a length of at least 12 means the second
            // start has written to the log as well.
            Launcher.WaitUntil(() => Started.Length >= 12);
            Assert.Equal("EDOPro\nEDOPro\n", Started);
        }
    }
}

/*
 * Runs the launcher's Electron-facing code against a Node script that plays the Electron host,
 * reached on the bridge port it prints. ElectronHost starts that script and keeps every output
 * line in Lines from a background reader. Tests can type commands on its input and wait for
 * expected output. ElectronTests builds LauncherContext with the host's port, bootstraps the
 * window once per run and answers open-file dialogs. ElectronShellTests starts the built launcher
 * itself through a new host for each case.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bunit;
using Core.API;
using Core.Api;
using ElectronNET.API;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Terraria.ViewModel;
using Xunit;
using YgoProPatcher.ViewModel;

namespace Jalmeto.Tests
{
    /// <summary>
    /// stubs/electron/main.js in --no-launch mode: the Electron host the launcher's code talks to.
    /// The bridge is process-wide, so one host serves the whole run, and the bridge is switched
    /// off between tests so that the others run as in a browser.
    /// </summary>
    public sealed class ElectronHost
    {
        /// <summary>
        /// Lazy, so the first Value starts the one host shared by every test in the run.
        /// </summary>
        public static readonly Lazy<ElectronHost> Instance = new(() => new ElectronHost("--no-launch"));
        private readonly Process _process;
        public ConcurrentQueue<string> Lines { get; } = new();
        public string Port { get; }

        public ElectronHost(params string[] args)
        {
            _process = Process.Start(new ProcessStartInfo("node", new[] { Path.Combine(Launcher.Root, "stubs/electron/main.js") }.Concat(args))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // The script's first output line ends with the bridge port. It is read synchronously
            // before the reader thread takes over the stream.
            Port = _process.StandardOutput.ReadLine().Split(' ').Last();
            var output = _process.StandardOutput;
            // A background thread never keeps the test process alive. It ends when the stream
            // closes, and a read exception ends it quietly.
            new Thread(() =>
            {
                try { while (output.ReadLine() is string line) Lines.Enqueue(line); }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            // Kills the host and its child processes when the test process exits.
            AppDomain.CurrentDomain.ProcessExit += (_, _) => _process.Kill(true);
        }

        /// <summary>
        /// Waits up to 30 seconds for the host to exit; false if it is still running.
        /// </summary>
        public bool Ended => _process.WaitForExit(30000);

        public void Type(string line) => _process.StandardInput.WriteLine(line);

        public void WaitFor(string text, int times = 1)
        {
            // Counts matches over every line since the host started, so times must include earlier
            // occurrences. The assert after the wait fails with the full output.
            Launcher.WaitUntil(() => Lines.Count(l => l.Contains(text)) >= times, 30);
            Assert.True(Lines.Count(l => l.Contains(text)) >= times, text + " not said; said:\n" + string.Join("\n", Lines));
        }
    }

    public class ElectronTests : LauncherContext
    {
        private readonly ElectronHost _host = ElectronHost.Instance.Value;

        /// <summary>
        /// Built with the arguments the Electron host starts the launcher with.
        /// </summary>
        public ElectronTests() : base("/electronPort=" + ElectronHost.Instance.Value.Port, "/electronWebPort=5000")
        {
            // The window outlives each test because the bridge is process-wide, so the bootstrap
            // runs only while no window exists.
            if (!Electron.WindowManager.BrowserWindows.Any())
            {
                new Startup(new ConfigurationBuilder().Build()).ElectronBootstrap(Program.GetRequiredService<IHostApplicationLifetime>(), Program.GetRequiredService<Translattor>(), Program.GetRequiredService<IConfigService>());
                _host.WaitFor("update check");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // SocketPort is static. Setting it to null through reflection leaves later tests in
            // other classes with no bridge.
            typeof(BridgeSettings).GetProperty(nameof(BridgeSettings.SocketPort)).SetValue(null, null);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Types each line into the next open-file dialogs, once each is shown.
        /// </summary>
        private void Answer(params string[] lines)
        {
            // Counts the dialogs already shown, so each line waits for the next new one. It runs
            // in the background so the caller can start the call that opens the dialog.
            int shown = _host.Lines.Count(l => l.Contains("open-file dialog"));
            Task.Run(() =>
            {
                foreach (string line in lines)
                {
                    _host.WaitFor("open-file dialog", ++shown);
                    _host.Type(line);
                }
            });
        }

        [Fact]
        public void WindowOpensWithTitleWithoutMenuAndChecksForUpdate()
        {
            _host.WaitFor("window 1 title \"Jalmeto\"");
            _host.WaitFor("window 1 menu removed");
            _host.WaitFor("update check");
            Assert.Contains(_host.Lines, l => l.StartsWith("electron: window 1 opens http://"));
        }

        [Fact]
        public async Task PickedExecutablesAreStoredAfterAWrongPick()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            var config = Program.GetRequiredService<IConfigService>().CurrentConfig;

            // The first pick is a wrong file: an error box is shown and the dialog opens again.
            // The second pick is accepted.
            Answer(Path.Combine(folder, "notes.txt"), Path.Combine(folder, "Terraria"));
            Assert.Equal(Path.Combine(folder, "Terraria"), await Program.GetRequiredService<TerrariaViewModel>().GetPath());
            _host.WaitFor("error box \"Terraria introuvable\": Le fichier choisi n'est pas l'exécutable de Terraria.");

            Answer(Path.Combine(folder, "EDOPro"));
            Assert.Equal(Path.Combine(folder, "EDOPro"), await Program.GetRequiredService<YgoProViewModel>().GetPath());

            // An empty answer makes GetPath return null and leaves the TerrariaExePath entry
            // stored earlier as it was.
            Answer("");
            Assert.Null(await Program.GetRequiredService<YgoProViewModel>().GetPath());
            Assert.Equal(Path.Combine(folder, "Terraria"), config.PathExe["TerrariaExePath"]);

            string game = Path.Combine(folder, "Starbound/linux/starbound");
            Directory.CreateDirectory(Path.GetDirectoryName(game));
            File.WriteAllText(game, "");
            // A stored path that does not exist makes CheckCOnfig warn and ask again. The picked
            // file folder/Starbound/linux/starbound sets the executable path, and the folder two
            // levels up, folder/Starbound, becomes the game path.
            config.starboundExePath = "/nowhere/starbound";
            var user = new DialogUser(Program);
            Answer(game);
            Assert.True(await Program.GetRequiredService<IConfigService>().CheckCOnfig());
            Assert.Equal((game, Path.Combine(folder, "Starbound")), (config.starboundExePath, config.StarboundPath));
            Assert.Equal("Starbound introuvable", user.WarningTitle);
        }

        [Fact]
        public void UpdateProgressShowsInTheLoadingControl()
        {
            var page = RenderPage<Jalmeto.Pages.AdminMenu>();
            // Waits until the launcher listens to update progress. "progress 42.5" is then shown
            // with two decimals as 42.50 %.
            _host.WaitFor("update progress listened to");
            _host.Type("progress 42.5");
            page.WaitForAssertion(() => Assert.Contains("42.50 %", page.Markup), TimeSpan.FromSeconds(5));
            Assert.Contains("Mise à jour de Jalmeto", page.Markup);
        }
    }

    /// <summary>
    /// The built launcher started by the Electron host stand-in, as users run it: both ways out
    /// end the launcher's process.
    /// </summary>
    public class ElectronShellTests
    {
        [Theory]
        [InlineData("close", "launcher ended (0)")]
        [InlineData("downloaded", "quit and install the update")]
        public void LauncherEndsWhenItsWindowClosesOrAnUpdateIsDownloaded(string command, string said)
        {
            Launcher.NewDataFolder();
            var host = new ElectronHost("dotnet", Path.Combine(AppContext.BaseDirectory, "Jalmeto.dll"));
            // The update check is the start-up's last call: the launcher listens to both by then.
            host.WaitFor("update check");
            host.Type(command);
            host.WaitFor(said);
            // Ended waits for the host process to exit, so each command must end it.
            Assert.True(host.Ended);
        }
    }
}

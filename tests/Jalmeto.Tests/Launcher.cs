using System;
using System.Diagnostics;
using System.IO;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Jalmeto;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalmeto.Tests
{
    /// <summary>
    /// The launcher's own services, as Startup registers them, over a fresh data folder.
    /// </summary>
    public static class Launcher
    {
        public static string Root { get; } = FindRoot();

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }

        /// <summary>
        /// Points the launcher's data folder (LocalApplicationData) at a new empty folder.
        /// </summary>
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "jalmeto-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }

        /// <summary>
        /// The services of the program's own host (Program, Startup), over a new data folder; the
        /// host is built, not started.
        /// </summary>
        /// <summary>
        /// Waits until the condition holds, at most the given number of seconds; the caller
        /// asserts what it needs afterwards.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 5)
        {
            for (int i = 0; i < seconds * 20 && !condition(); i++) System.Threading.Thread.Sleep(50);
        }

        public static IServiceProvider Services(params string[] args)
        {
            NewDataFolder();
            return Program.CreateHostBuilder(args).Build().Services;
        }
    }

    /// <summary>
    /// Answers the launcher's warning and error dialogs a moment later, as a user would, once the
    /// dialog waits for its answer (yes to a warning), and keeps what the last ones showed.
    /// </summary>
    public sealed class DialogUser
    {
        public string WarningTitle { get; private set; }
        public string ErrorMessage { get; private set; }

        public DialogUser(IServiceProvider services)
        {
            var hub = services.GetRequiredService<Easy.MessageHub.MessageHub>();
            hub.Subscribe<Core.Models.AskWarningMessageModels>(m =>
            {
                WarningTitle = m.Tittle;
                System.Threading.Tasks.Task.Delay(100).ContinueWith(_ => hub.Publish(new Core.Models.AskWarningMessageEndsModels { finish = true }));
            });
            hub.Subscribe<Core.Models.ErrorMessageModels>(m =>
            {
                ErrorMessage = m.Message;
                System.Threading.Tasks.Task.Delay(100).ContinueWith(_ => hub.Publish(new Core.Models.ErrorMessagEndsModels { finish = true }));
            });
        }
    }

    /// <summary>
    /// bUnit context over the launcher's services, with the page inside MainLayout as the router
    /// puts it.
    /// </summary>
    public abstract class LauncherContext : Bunit.BunitContext
    {
        /// <summary>
        /// The program's own services, behind bUnit's (which adds its test doubles).
        /// </summary>
        protected IServiceProvider Program { get; }

        protected LauncherContext(params string[] args)
        {
            Program = Launcher.Services(args);
            Services.AddFallbackServiceProvider(Program);
            JSInterop.Mode = Bunit.JSRuntimeMode.Loose;
            AddAuthorization();
        }

        /// <summary>
        /// The layout first, until its dialog controls listen (LoadingControl keeps its token in
        /// the config), then the page inside it, as a navigation does.
        /// </summary>
        protected Bunit.IRenderedComponent<Jalmeto.Shared.MainLayout> RenderPage<TPage>() where TPage : Microsoft.AspNetCore.Components.IComponent
        {
            var layout = Render<Jalmeto.Shared.MainLayout>(p => p.Add(x => x.Body, (Microsoft.AspNetCore.Components.RenderFragment)(b => { })));
            var config = Services.GetRequiredService<Core.API.IConfigService>();
            Launcher.WaitUntil(() => config.DownloadGuiid != Guid.Empty);
            layout.Render(p => p.Add(x => x.Body, (Microsoft.AspNetCore.Components.RenderFragment)(b =>
            {
                b.OpenComponent<TPage>(0);
                b.CloseComponent();
            })));
            layout.WaitForAssertion(() => Xunit.Assert.NotNull(layout.Instance.MessageList));
            return layout;
        }
    }

    /// <summary>
    /// Runs stubs/api/server.py on a free port with the given data file and files folder.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private readonly Process _process;
        private bool _disposed;
        public string Url { get; }
        public System.Collections.Concurrent.ConcurrentQueue<string> Lines { get; } = new();

        /// <summary>
        /// A server over data written to a temporary file, with an empty files folder unless one is given.
        /// </summary>
        public static StubServer With(string json, string files = null)
        {
            string data = Path.GetTempFileName();
            File.WriteAllText(data, json);
            return new StubServer(data, files ?? Directory.CreateTempSubdirectory().FullName);
        }

        public StubServer(string data, string files)
        {
            _process = Process.Start(new ProcessStartInfo("python3")
            {
                ArgumentList = { Path.Combine(Launcher.Root, "stubs/api/server.py"), "--port", "0", "--data", data, "--files", files },
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            string line = _process.StandardOutput.ReadLine();
            Url = line.Substring(line.IndexOf("http", StringComparison.Ordinal));
            var output = _process.StandardOutput;
            new System.Threading.Thread(() =>
            {
                try { while (output.ReadLine() is string next) Lines.Enqueue(next); }
                catch (Exception) { } // the stream closes when the server is disposed
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _process.Kill();
            _process.Dispose();
        }
    }
}

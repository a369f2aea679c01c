using System;
using System.Diagnostics;
using System.IO;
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
        public static IServiceProvider Services()
        {
            NewDataFolder();
            return Program.CreateHostBuilder(Array.Empty<string>()).Build().Services;
        }
    }

    /// <summary>
    /// Runs stubs/api/server.py on a free port with the given data file and files folder.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private readonly Process _process;
        public string Url { get; }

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
            _process.OutputDataReceived += (_, _) => { };
            _process.BeginOutputReadLine();
        }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }
}

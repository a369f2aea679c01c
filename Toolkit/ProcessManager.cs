/*
 * Wraps one Process whose FileName and working directory come from the given executable path, and
 * offers several ways to run it. It can start and return, wait until the process is ready, run it
 * to completion and check its exit code, run it elevated, or open it through the shell. All
 * methods change the same StartInfo, so settings made by one call stay on the instance. On Linux
 * and macOS, StartToEnd passes FileName to bash -c instead of starting the wrapped process, so
 * FileName may hold a whole command line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
namespace Toolkit
{
    public class ProcessManager
    {

        private Process _processToLaunch;
        public ProcessManager(string Exe, string arg)
        {
            _processToLaunch = new Process();
            _processToLaunch.StartInfo.FileName = Exe;
            _processToLaunch.StartInfo.Arguments = arg;
            // The working directory is the executable's folder, so relative paths used by the
            // launched program resolve there.
            _processToLaunch.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(Exe);
        }
        public ProcessManager(string Exe)
        {
            _processToLaunch = new Process();
            _processToLaunch.StartInfo.FileName = Exe;
            _processToLaunch.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(Exe);
        }
    
        public async Task WaitStart()
        {
            
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                _processToLaunch.Start();
                // On Windows, ready means the process's message loop has gone idle.
                _processToLaunch.WaitForInputIdle();
            }
            else
            {
                _processToLaunch.StartInfo.UseShellExecute = false;
                _processToLaunch.StartInfo.RedirectStandardOutput = true;
                _processToLaunch.EnableRaisingEvents = true;
                var tcs = new TaskCompletionSource<bool>();
                _processToLaunch.ErrorDataReceived += (sender, e) => { tcs.TrySetResult(true); };
                // Elsewhere, ready means the first line on standard output arrives. The end of the
                // stream also raises this event, with null data. TrySetResult lets only the first
                // call complete the task.
                _processToLaunch.OutputDataReceived += (sender, e) => { tcs.TrySetResult(true); };
                _processToLaunch.Start();
                _processToLaunch.BeginOutputReadLine();
                await tcs.Task;
             }
        }

        public void Start()
        {
            _processToLaunch.Start();
        }

        /// <summary>
        /// True when the command exits with code 0.
        /// </summary>
        public bool StartToEnd()
        {
            // On Linux and macOS the command runs through bash, and the Arguments set in the
            // constructor are not used.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return BashExec();
            }
            else { 
                this.Start(); 
                _processToLaunch.WaitForExit();  
                return _processToLaunch.ExitCode == 0;
            }
        }
        public bool BashExec() //Only for Linux / OSX
        {
            //Add string escape in the command
            var escapedArgs = _processToLaunch.StartInfo.FileName.Replace("\"", "\\\"");
            //new process
            using Process process = new Process()
            {
                StartInfo = new ProcessStartInfo
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = "/bin/bash",
                    Arguments = $"-c \"{escapedArgs}\""
                }
            };
            process.Start();
            // True only when bash exits with code 0, which normally is the exit code of the last
            // command it ran.
            process.WaitForExit();
            return process.ExitCode == 0;
        }

        public void AdminExecute()
        {
            // The shell verb "runas", which asks for elevation, is set only when the OS major
            // version is 6 or higher.
            if(Environment.OSVersion.Version.Major >= 6)
            {
                _processToLaunch.StartInfo.Verb = "runas";
            }
            _processToLaunch.StartInfo.CreateNoWindow = true;
            // The verb is only honoured through the shell.
            _processToLaunch.StartInfo.UseShellExecute = true;
            _processToLaunch.Start();
            _processToLaunch.WaitForExit();
        }
        public void OpenExplorer()
        {
            // Going through the shell with the "open" verb lets FileName be a folder or document,
            // opened by its associated program.
            _processToLaunch.StartInfo.UseShellExecute = true;
            _processToLaunch.StartInfo.Verb = "open";
            _processToLaunch.Start();		
        }
    }


}

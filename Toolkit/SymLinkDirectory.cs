/*
 * Extension methods that create a symbolic link at target_name pointing to an existing directory
 * or file. On Windows they call CreateSymbolicLink from kernel32 and judge success by the last
 * Win32 error. Elsewhere they build an ln -s command with single-quoted paths and run it through
 * ProcessManager.StartToEnd, which hands it to bash.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Toolkit
{
    public static class SymLinkDirectory
    {
        /// <summary>
        /// These values are passed directly as the dwFlags argument.
        /// </summary>
        private enum SymbolicLink
        {
            File = 0,
            Directory = 1,
            WithootAdmin = 2,
        }

        [DllImport("kernel32.dll", EntryPoint = "CreateSymbolicLink", SetLastError = true)]
        static extern bool CreateSymbolicLink(
            string lpSymlinkFileName,
            string lpTargetFileName,
            SymbolicLink dwFlags
        );

        public static bool CreateSymlink(this DirectoryInfo directory, string target_name)
        {
            string lpTargetFileName = directory.FullName;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Forward slashes in the link path become backslashes. The call's boolean result
                // is ignored; success depends only on the last Win32 error.
                CreateSymbolicLink(target_name.Replace("/", @"\"), lpTargetFileName, SymbolicLink.Directory);
                int error_code = Marshal.GetLastWin32Error();

                // Only a positive error code counts as failure. The code and its system message go
                // to standard error, and false is returned.
                if (error_code > 0)
                {
                    Console.Error.WriteLine("Error SymLink code : " + error_code);
                    string message = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                    Console.Error.WriteLine(message);
                    return false;
                }
                return true;
            }
            else
            {
                // ln -s takes the existing path first and the link name second, so the link is
                // created at target_name.
                return new ProcessManager("ln -s '" + QuoteForShell(lpTargetFileName) + "' '" + QuoteForShell(target_name) + "'").StartToEnd();
            }
        }

        public static bool CreateSymlink(this FileInfo directory, string target_name)
        {
            string lpTargetFileName = directory.FullName;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // The file variant passes flag value 2 alone, without the directory bit.
                CreateSymbolicLink(target_name.Replace("/", @"\"), lpTargetFileName, SymbolicLink.WithootAdmin);
                int error_code = Marshal.GetLastWin32Error();

                if (error_code > 0)
                {
                    Console.Error.WriteLine("Error SymLink code : " + error_code);
                    return false;
                }
                return true;
            }
            else
            {
                return new ProcessManager("ln -s '" + QuoteForShell(lpTargetFileName) + "' '" + QuoteForShell(target_name) + "'").StartToEnd();
            }

        }

        private static string QuoteForShell(string value)
        {
            // Each single quote becomes '\'' so it closes the quoting, adds an escaped quote, and
            // reopens; for example, it's becomes it'\''s. Null stays null.
            return value?.Replace("'", "'\\''");
        }
    }


}

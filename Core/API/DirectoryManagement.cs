/*
 * Builds the launcher's file-system paths. All of them are rooted in a per-user folder under local
 * application data, except the executable path, which uses the process working directory. Every
 * path getter reads the root property, so each access checks for that folder and creates it when
 * it is absent.
 */
using System;
using System.IO;

namespace Core.API
{
    public class DirectoryManagement
    {
        public static String GetCurrentDirectory { get { return GetApplicationRoot; } }
        public static String GetConfigPath { get { return Path.Combine(GetApplicationRoot, "Config.json"); } }
        /// <summary>
        /// Subfolder paths are built by string concatenation with forward slashes and a trailing
        /// slash. The config path uses Path.Combine instead.
        /// </summary>
        public static String GetInstanceDirectory { get { return GetApplicationRoot + "/instances/"; } }
        public static String GetTerrariaDirectory { get { return GetApplicationRoot + "/Terraria/"; } }
        public static String GetTempFolder { get { return GetApplicationRoot + "/temp/"; } }
        public static String GetCacheDirectory { get { return GetApplicationRoot + "/cache/"; } }
        public static String GetApplicationRoot
        {
            get
            {
                string ConfigDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JalmetoLauncher");
                if (!Directory.Exists(ConfigDirectory))
                {
                    Directory.CreateDirectory(ConfigDirectory);
                }
                return ConfigDirectory;
            }

        }
        public static String GetExePath
        {
            get
            {
                // This depends on the working directory at call time, not on where the assembly
                // lives, so it changes if the process changes directory.
                return Directory.GetCurrentDirectory() + "/";

            }

        }


        /// <summary>
        /// Platform-specific name: "Jalmeto.app" on macOS, "Jalmeto" on Linux, "Jalmeto.exe" on any other
        /// platform.
        /// </summary>
        public static string MainAppName
        {
            get
            {
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                {
                    return "Jalmeto.app";
                }
                else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
                {
                    return "Jalmeto";
                }
                else
                {
                    return "Jalmeto.exe";
                }
            }

        }

    }
}

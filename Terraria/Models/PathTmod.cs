/*
 * Builds platform-specific locations: ModPack appends a fixed ModPacks folder path to the user
 * profile, picked by OS check, and JsonModPAck returns a constant remote JSON address.
 */
using System;
using System.Runtime.InteropServices;

namespace Terraria.Models
{
    static class PathTmod
    {
        public static string ModPack
        {
            get
            {
                string? appFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return appFolder + "/Library/Application Support/Terraria/ModLoader/Mods/ModPacks";
                }
                
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    return appFolder + "/.local/share/Terraria/ModLoader/Mods/ModPacks";
                }
                
                // Windows and any other OS fall through to here, and unlike the other two branches
                // this path ends with a separator.
                return appFolder + "\\Documents\\My Games\\Terraria\\ModLoader\\Mods\\ModPacks\\";
            }
        }

        public static string JsonModPAck
        {
            get
            {
                return "https://modpack.example/App/Terraria/Destiny.json";
            }
        }
    }
}

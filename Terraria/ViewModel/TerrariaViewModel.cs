/*
 * Sets up and starts Terraria through tModLoader, keeping the chosen executable path in the
 * config's PathExe dictionary and the installed loader release date in UpdateDate. GetPath picks
 * or asks for the executable, saves it and calls DeleteMod so the linked folder and the release
 * record start fresh. Launch relies on that path: UpdateTmloadder downloads, verifies and unpacks
 * a newer loader release into the cache, CreatSymLink mirrors the game folder into the Terraria
 * working directory, and the loader is started from the tModLoader folder there.
 * TaskLaunchWithoutLoadder skips all of this and runs the stored executable directly, and failures
 * are shown as Error messages sent through the hub.
 */
using Core.API;
using Core.API.Dialogue;
using Core.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Net;
using Core.Api;
using Easy.MessageHub;
using NetworkManager;
using Newtonsoft.Json;
using Updater;
using Updater.API;
using Updater.Models;
using Toolkit;

namespace Terraria.ViewModel
{
    public class TerrariaViewModel 
    {
        /// <summary>
        /// Every change to CurrentConfig made in this class is followed by SetConfig so it
        /// persists.
        /// </summary>
        IConfigService _configService;
        IFIleBrowse _fileBrowse;
        Translattor _t;
        MessageHub _hub;
        IAutoUpdater _updater;

        public TerrariaViewModel(IConfigService config, IFIleBrowse fIleBrowse,Translattor translattor, MessageHub hub, IAutoUpdater updater)
        {
            _configService = config;
            _fileBrowse = fIleBrowse;
            _hub = hub;
            _t = translattor;
            _updater = updater;
        }

        /// <summary>
        /// Links each top-level directory and file of InstallFolder into destFolder by plain string
        /// joining, so destFolder must end with a separator. Entries already present under that
        /// name are left alone, and subdirectories are not walked. The first failing link stops the
        /// work and returns false, keeping the links made before it, while true means every missing
        /// entry was linked.
        /// </summary>
        private bool CreatSymLink(string InstallFolder, string destFolder)
        {
            
            DirectoryInfo directoryInfo = new DirectoryInfo(InstallFolder);
            
            foreach (DirectoryInfo directory in directoryInfo.GetDirectories())
            {
                if (!Directory.Exists(destFolder + directory.Name))
                {
                    if (!directory.CreateSymlink(destFolder + directory.Name))
                    {
                        return false;
                    }
                }

            }
            
            foreach (FileInfo file in directoryInfo.GetFiles())
            {
                if (!File.Exists(destFolder + file.Name))
                {
                    if (!file.CreateSymlink(destFolder + file.Name))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Acts only when the latest release of the named repository has exactly one asset. The
        /// UpdatedAt value saved under tModLoader decides the work: with no saved value or a
        /// different one the asset is downloaded, hash-checked, recorded and unzipped, while an
        /// equal value returns at once, so DeleteMod removing the key forces a fresh download.
        /// </summary>
        private async Task UpdateTmloadder ()
        {
            GithubRelease rel = GetReleases.GetLatestReleaseGitAPI("modpack-publisher", "TML-Modpack");
            using WebClient wb = new WebClient();

            if (rel.Assets.Count != 1)
            {
                return;
            }

            foreach (Asset asset in rel.Assets)
            {
                // The archive is kept in the cache ModPack folder and unpacked into that same
                // folder, with its name minus the extension passed as the third argument; for an
                // asset named a.zip that is a.
                string path = DirectoryManagement.GetCacheDirectory + "DataMod/File/ModPack/" + asset.Name;
                if (!_configService.CurrentConfig.UpdateDate.ContainsKey("tModLoader"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    await wb.DownloadFileTaskAsync(asset.DownloadUrl, path);
                    // A file whose SHA256 differs from the asset digest is deleted and not
                    // unpacked; the release is recorded only once its file checks out.
                    if (!Verif_hash.check(asset.Digest, path, "SHA256"))
                    {
                        File.Delete(path);
                        return;
                    }
                    // Add is safe only on this branch, where the key was just checked absent; the
                    // later branch overwrites the value through the indexer instead.
                    _configService.CurrentConfig.UpdateDate.Add("tModLoader", rel.UpdatedAt);
                    _configService.SetConfig();
                    await Decompression.UnzipFileAsync(path, DirectoryManagement.GetCacheDirectory + "DataMod/File/ModPack/", Path.GetFileNameWithoutExtension(path));
                    return;   
                }
                if (_configService.CurrentConfig.UpdateDate["tModLoader"] == rel.UpdatedAt)
                {
                    return;
                }
                
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                await wb.DownloadFileTaskAsync(asset.DownloadUrl, path);
                if (!Verif_hash.check(asset.Digest, path, "SHA256"))
                {
                    File.Delete(path);
                    return;
                }
                _configService.CurrentConfig.UpdateDate["tModLoader"] = rel.UpdatedAt;
                _configService.SetConfig();
                await Decompression.UnzipFileAsync(path, DirectoryManagement.GetCacheDirectory + "DataMod/File/ModPack/",Path.GetFileNameWithoutExtension(path));

            }
        }

        /// <summary>
        /// Only the fixed Steam location on drive C is probed, and null comes back when that
        /// executable is absent, which makes GetPath ask the user.
        /// </summary>
        private string CheckDefaultFolder()
        {
            if (File.Exists(@"C:\Program Files (x86)\Steam\SteamApps\common\Terraria\Terraria.exe"))
            {
                return @"C:\Program Files (x86)\Steam\SteamApps\common\Terraria\Terraria.exe";
            }

            return null;
        }
        
        /// <summary>
        /// The key is added first so the indexer writes below cannot throw. The Steam default wins
        /// over a user pick, and a cancelled pick leaves null or empty. Saving and then calling
        /// DeleteMod clears the linked folder and the loader record, so at the next Launch a
        /// changed path is relinked and the loader is downloaded again.
        /// </summary>
        public async Task<string> GetPath ()
        {
            
            if (!_configService.CurrentConfig.PathExe.ContainsKey("TerrariaExePath"))
            {
                _configService.CurrentConfig.PathExe.Add("TerrariaExePath", null);
            }
            
            if (!String.IsNullOrEmpty(CheckDefaultFolder()))
            {
                _configService.CurrentConfig.PathExe["TerrariaExePath"] = CheckDefaultFolder();
            }
            else
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    // A cancelled pick stays empty rather than becoming a path inside no bundle.
                    string bundle = await _fileBrowse.GetFile("Terraria");
                    _configService.CurrentConfig.PathExe["TerrariaExePath"] = string.IsNullOrEmpty(bundle) ? bundle : bundle + "/Contents/MacOS/Terraria";
                }
                else
                {
                    _configService.CurrentConfig.PathExe["TerrariaExePath"] = await _fileBrowse.GetFile("Terraria");
                }  
            }
            
            _configService.SetConfig();
            DeleteMod();
            return _configService.CurrentConfig.PathExe["TerrariaExePath"];
        }
        
        /// <summary>
        /// Needs a path set by GetPath, since a missing key or an empty value only shows the
        /// not-found message.
        /// </summary>
        public async Task Launch()
        {
            if (!_configService.CurrentConfig.PathExe.ContainsKey("TerrariaExePath"))
            {
                await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Terraria"),_t.GetTranslatte("Terraria/NotFound"));
                return;
            }

            string? installFolder = _configService.CurrentConfig.PathExe["TerrariaExePath"];

            if (!string.IsNullOrEmpty(installFolder))
            {
                await UpdateTmloadder();
                // The stored value is the executable, not a folder, so its parent directory is
                // what gets linked; on macOS that is the bundle's Contents/MacOS folder.
                string origin = Path.GetDirectoryName(installFolder);
                
                if (!Directory.Exists(DirectoryManagement.GetTerrariaDirectory))
                {
                    Directory.CreateDirectory(DirectoryManagement.GetTerrariaDirectory);
                }
                
                // A false result ends the launch with the AdminError message before any process is
                // started.
                if (!CreatSymLink(origin, DirectoryManagement.GetTerrariaDirectory))
                {
                    await new Error(_hub).ShowMessage(_t.GetTranslatte("Cloud/WarningTittleRestore"),_t.GetTranslatte("Terraria/AdminError"));
                    return;
                }

                // The empty path is kept only when the OS is none of Windows, macOS and Linux.
                ProcessManager pb = new ProcessManager("");
                
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // macOS and Linux run the extensionless tModLoader binary, and Windows runs
                    // the .exe, both from the tModLoader folder of the linked directory.
                    pb = new ProcessManager(DirectoryManagement.GetTerrariaDirectory + "tModLoader/tModLoader");
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    pb = new ProcessManager(DirectoryManagement.GetTerrariaDirectory + "tModLoader/tModLoader.exe");
                }
                        
                await pb.WaitStart();
            }
            else
            {
                await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Terraria"),_t.GetTranslatte("Terraria/NotFound"));
            }
        }

        /// <summary>
        /// Starts the stored executable as it is, with no loader update and no linking, after the
        /// same not-found checks as Launch.
        /// </summary>
        public async Task TaskLaunchWithoutLoadder()
        {
            if (!_configService.CurrentConfig.PathExe.ContainsKey("TerrariaExePath"))
            {
                await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Terraria"),_t.GetTranslatte("Terraria/NotFound"));
                return;
            }

            string? installFolder = _configService.CurrentConfig.PathExe["TerrariaExePath"];

            if (!string.IsNullOrEmpty(installFolder))
            {
                ProcessManager pb = new ProcessManager(installFolder);
                        
                await pb.WaitStart();
            }
            else
            {
                await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Terraria"),_t.GetTranslatte("Terraria/NotFound"));
            }
        }
        

        /// <summary>
        /// Removes the linked Terraria directory when it is present and drops the tModLoader
        /// release record, saving only when a record was removed, so the next UpdateTmloadder
        /// treats the loader as never installed.
        /// </summary>
        public void DeleteMod()
        {
            if (Directory.Exists(DirectoryManagement.GetTerrariaDirectory))
            {
                DeleteAsync.Folder(DirectoryManagement.GetTerrariaDirectory, 30000); 
            }
            
            if (_configService.CurrentConfig.UpdateDate.ContainsKey("tModLoader"))
            {
                _configService.CurrentConfig.UpdateDate.Remove("tModLoader");
                _configService.SetConfig();
            }
        }
    }
}

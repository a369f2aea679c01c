/*
 * Loads the settings from a JSON file when the service is built, or builds a default Starbound
 * configuration in memory when the file is missing, and keeps the result in CurrentConfig.
 * SetConfig writes CurrentConfig back to the same path. CheckCOnfig checks the stored game
 * executable path. If that path is missing, it asks through the popup and the file browser for a
 * new one, stores the executable and its root folder, and saves.
 */
using Core.Api;
using Core.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Core.API
{
    /// <summary>
    /// Service de la config
    /// </summary>
    public class ConfigService : IConfigService
    {
        #region // injection du dependence

        /// <summary>
        /// Used by CheckCOnfig to ask the user whether to locate the game.
        /// </summary>
        private readonly IPopup _popup;
        private readonly IFIleBrowse _fileexplorer;
        #endregion
       
        #region // proprieté de La configuration
        /// <summary>
        /// conteint la config
        /// </summary>
        public ConfigModel CurrentConfig { get; set; }
        /// <summary>
        /// Holds the message hub subscription token that LoadingControl stores after its first
        /// render.
        /// </summary>
        public Guid DownloadGuiid {get;set;}
		#endregion
		#region // les methodes
		/// <summary>
		/// crée le service et recuper ou crée la config
		/// </summary>
		/// <param name="popup"></param>
		/// <param name="fIleBrowse"></param>
		public ConfigService(IPopup popup, IFIleBrowse fIleBrowse)
        {
            _popup = popup;
            _fileexplorer = fIleBrowse;

            // Loading in the constructor sets CurrentConfig before any other member runs, and a
            // read or parse exception propagates out of the constructor.
            CurrentConfig = GetConfig();
        }
        /// <summary>
        /// recupere la config
        /// </summary>
        /// <returns></returns>
        ConfigModel GetConfig()
        {
            // si le fichier existe
            if (File.Exists(DirectoryManagement.GetConfigPath))
            {
                using (StreamReader fs = new StreamReader(DirectoryManagement.GetConfigPath))
                {
                    return JsonConvert.DeserializeObject<ConfigModel>(fs.ReadToEnd());
                }
            }
            else// si il n'existe pas
            {
                // The default is kept in memory only and reaches disk on the first SetConfig call.
                ConfigModel config = new ConfigModel();
                // IntPtr.Size is 8 in a 64-bit process, so a 64-bit process points at the win64
                // build and a 32-bit one at win32.
                if (IntPtr.Size == 8)
                {
                    config.starboundExePath = "C:\\Program Files (x86)\\Steam\\SteamApps\\common\\Starbound\\win64\\starbound.exe";
                    config.StarboundPath = "C:\\Program Files (x86)\\Steam\\SteamApps\\common\\Starbound\\";
                }
                else
                {
                    config.starboundExePath = "C:\\Program Files (x86)\\Steam\\SteamApps\\common\\Starbound\\win32\\starbound.exe";
                    config.StarboundPath = "C:\\Program Files (x86)\\Steam\\SteamApps\\common\\Starbound\\";
                }
                config.lngInterface = "FR";
                return config;
            }
           
        }
		/// <summary>
		/// sauvegarde la config
		/// </summary>
		public void SetConfig()
        {
            // File.CreateText truncates an existing file, so the saved JSON fully replaces the
            // previous configuration.
            using (StreamWriter file = File.CreateText(DirectoryManagement.GetConfigPath))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(file, CurrentConfig);
            }
        }

        /// <summary>
        /// check si le user a ses valeur correspondante
        /// </summary>
        /// <returns>le resultat final</returns>
        public async Task<Boolean> CheckCOnfig()
        {
            // check de starbound
            Boolean exeExist = (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) ? Directory.Exists(CurrentConfig.starboundExePath) : File.Exists(CurrentConfig.starboundExePath);

            // On macOS the executable path is checked as a directory, and elsewhere as a file;
            // when it exists nothing is asked or saved.
            if (exeExist)
            {
                return true;
            }
            else
            {
                if (await _popup.GetPath())// recherche le chemin du jeux
                {
                    string path = await _fileexplorer.GetFile("starbound");
                    // A selection that matches neither a folder nor a file leaves the
                    // configuration unchanged.
                    if(!Directory.Exists(path) && !File.Exists(path))
                    {
                        return false;
                    }
                    CurrentConfig.starboundExePath = path;
                    // Going up two levels turns the executable path into the game root, e.g.
                    // ...\Starbound\win64\starbound.exe gives ...\Starbound.
                    path = Path.GetDirectoryName(Path.GetDirectoryName(path));
                    CurrentConfig.StarboundPath = path;
                    SetConfig();
                    return true;
                    
                }
                else
                {
                    return false;
                }
            }

        }
		#endregion
	}
}

/*
 * Lets the user pick the game executable, keeps its path in the shared config, and launches it
 * after making sure its user config lists one extra language repository. GetPath stores the chosen
 * path under the "EdaExePath" key and saves the config. LunchEda reads that same key, so it finds
 * no path until GetPath has run or the key was saved earlier.
 */
using Core.API;
using Core.API.Dialogue;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Toolkit;
using YgoProPatcher.Models;
using Core.Api;
using Easy.MessageHub;

namespace YgoProPatcher.ViewModel
{
    public class YgoProViewModel
    {
        private IFIleBrowse _fileBrowse;
        private IConfigService _configService;
        private Translattor _t;
        private MessageHub _hub;

        public YgoProViewModel(IFIleBrowse fIleBrowse, IConfigService configService, Translattor translattor, MessageHub hub)
        {
            _hub = hub;
            _t = translattor;
            _fileBrowse = fIleBrowse;
            _configService = configService;
        }

        public async Task<string> GetPath()
        {
            if (!_configService.CurrentConfig.PathExe.ContainsKey("EdaExePath"))
            {
                _configService.CurrentConfig.PathExe.Add("EdaExePath", null);
            }

            // Whatever the browse call returns is stored as is and saved straight away.
            _configService.CurrentConfig.PathExe["EdaExePath"] = await _fileBrowse.GetFile("EDOPro");
            _configService.SetConfig();
            return _configService.CurrentConfig.PathExe["EdaExePath"];
        }

        public async Task<bool> LunchEda()
        {
            string path = "";
            if (_configService.CurrentConfig.PathExe.ContainsKey("EdaExePath"))
            {
                path = _configService.CurrentConfig.PathExe["EdaExePath"];
            }

            // && binds tighter than ||, so this fails when the path names neither a file nor a
            // folder, or is null or empty. A folder is accepted because on macOS the stored path
            // is an app bundle directory.
            if (!File.Exists(path) && !Directory.Exists(path) || string.IsNullOrEmpty(path))
            {
                await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "EDOPro"), _t.GetTranslatte("YCL/NotFound"));

                return false;
            }

            // The config sits in a config folder beside the executable. For /games/app/run.exe
            // this resolves to /games/app/config/user_configs.json.
            var eda = Path.GetFullPath($"{Directory.GetParent(path)}/config/user_configs.json");
            EdaModels models;
            if (File.Exists(eda))
            {
                // An existing file may lack a repos key, which leaves the list null and is handled
                // below.
                models = JsonConvert.DeserializeObject<EdaModels>(File.ReadAllText(eda));
            }
            else
            {
                models = new EdaModels();
            }

            var team13fr = new Repos
            {
                url = "https://github.com/Team13fr/IgnisMulti",
                repo_name = "Lorlarix.fr Multilanguage updates",
                repo_path = "./config/languages",
                is_language = true,
                language = "",
                data_path = "",
                should_update = true,
                should_read = true
            };

            // The repository is matched by URL only, so repeated launches add no duplicate. A
            // missing list is created holding just this entry.
            if (models.repos != null)
            {
                if (!models.repos.Any(x => x.url == "https://github.com/Team13fr/IgnisMulti"))
                {
                    models.repos.Add(team13fr);
                }
            }
            else
            {
                models.repos = new List<Repos>();
                models.repos.Add(team13fr);
            }

            // The file is rewritten on every launch. Null values are dropped, so is_language stays
            // present but unset strings such as core_path are omitted.
            File.WriteAllText(eda, JsonConvert.SerializeObject(models, Formatting.Indented,
                new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore}));


            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                // On macOS the stored path is the bundle folder, so the binary inside
                // Contents/MacOS is started.
                new ProcessManager($"{path}/Contents/MacOS/EDOPro").Start();
            }
            else
            {
                new ProcessManager(path).Start();
            }

            return true;
        }
    }
}

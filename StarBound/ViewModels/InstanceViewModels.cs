/*
 * Turns the instance folders on disk into ordered button entries and backs the per-instance
 * actions. Those actions open the log, mod or save folder in the file explorer, or generate the
 * game configuration. Each action first passes CheckInstance, which asks the auto-updater about
 * that instance's folder. It then asks the config service whether the game setup is valid, and
 * when it is not, it shows a translated error dialogue and returns false. Every instance-specific
 * path comes from the IInstance service, which is given the instance.json path built by
 * GetPathInstance.
 */
using Core.API;
using StarBound.API;
using StarBound.Models;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Toolkit;
using Core.API.Dialogue;
using Easy.MessageHub;
using Core.Api;
using Updater.API;
using Core.Ressource;

namespace StarBound.ViewModels
{
    public class InstanceViewModels
    {
        private readonly IInstance _instance;
        private readonly IConfigService _configService;
        private readonly IAutoUpdater _autoUpdater;
        private Translattor _t;
        private MessageHub _hub;

        public InstanceViewModels(IInstance instance, IConfigService configService, IAutoUpdater autoUpdater, Translattor translattor, MessageHub message)
        {
            _t = translattor;
            _hub = message;
            _instance = instance;
            _configService = configService;
            _autoUpdater = autoUpdater;
        }


        /// <summary>
        /// Returns null instead of a list when the updater check on the whole instance directory
        /// yields 2. The view keeps showing its loading spinner while the list is null.
        /// </summary>
        public async Task<List<InstanceCommandModel>> GetInstanceList()
        {
            if(await _autoUpdater.CheckForUpdate(Url.Starbound, DirectoryManagement.GetInstanceDirectory) == 2)
            {
                return null;
            }
            // Styles are handed out in folder order and each is removed once used. So the first
            // three folders get warning, primary and success, and any later folder gets a null
            // ButtonType.
            List<string> buttonTypes = new List<string>()
            {
                "btn-warning",
                "btn-primary",
                "btn-success"
            };
            List<string> instanceList = new List<string>(Directory.GetDirectories(DirectoryManagement.GetInstanceDirectory));

            List<InstanceCommandModel> list = new List<InstanceCommandModel>();

            foreach (var instance in instanceList)
            {
                var name = new DirectoryInfo(instance).Name;
                list.Add(new InstanceCommandModel() {
                    Path = name,
                    ButtonType = buttonTypes.FirstOrDefault(),
                    Name = _instance.GetInstanceName(GetPathInstance(name)),
                    ordre = _instance.GetInstanceId(GetPathInstance(name))
                });
                buttonTypes.Remove(buttonTypes.FirstOrDefault());
            }
            // Sorting by the id read from each instance.json happens after the styles are
            // assigned. A button's style therefore follows directory enumeration order, not its
            // final position in the list.
            return list.OrderBy(item => item.ordre).ToList();
        }

        private string GetPathInstance(string name)
        {
            // For the name "a", yields <instance directory>/a/instance.json; every IInstance
            // lookup takes this file path.
            return Path.Combine(DirectoryManagement.GetInstanceDirectory, name, "instance.json");
        }

        public async Task<bool> LogsInstance(string name)
        {
            // When CheckInstance fails, the method still returns true without opening anything.
            // False is returned only when the config check fails.
            if (await CheckInstance(name))
            {
                if (!await _configService.CheckCOnfig())
                {
                    await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Starbound"), _t.GetTranslatte("Starbound/NotFound"));
                    return false;
                }
                var file = _instance.GetLogPath(GetPathInstance(name));
                // The folder is created if it is missing, so the explorer always has an existing
                // path to open.
                if (!Directory.Exists(file))
                {
                    Directory.CreateDirectory(file);
                }
                ProcessManager processManager = new ProcessManager(file);
                processManager.OpenExplorer();
            }
            return true;
        }

        public async Task<bool> StartInstance(string name)
        {
            if (await CheckInstance(name))
            {
                if (!await _configService.CheckCOnfig())
                {
                    await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Starbound"), _t.GetTranslatte("Starbound/NotFound"));
                    return false;
                }
                // GenerateConfig is awaited, so a returned true for a passing instance means the
                // config generation has finished.
                await _instance.GenerateConfig(GetPathInstance(name));
            }
            return true;
        }

        public async Task<bool> GotoModPlayer(string name)
        {
            if (await CheckInstance(name))
            {
                if (!await _configService.CheckCOnfig())
                {
                    await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Starbound"), _t.GetTranslatte("Starbound/NotFound"));
                    return false;
                }
                var file = _instance.GetModPath(GetPathInstance(name));
                if (!Directory.Exists(file))
                {
                    Directory.CreateDirectory(file);
                }
                ProcessManager processManager = new ProcessManager(file);
                processManager.OpenExplorer();
            }
            return true;
        }

        public async Task<bool> GotoPlayerFolder(string name)
        {
            // Like its siblings, nothing is opened while the instance check blocks.
            if (!await CheckInstance(name))
                return true;
            if (!await _configService.CheckCOnfig())
            {
                await new Error(_hub).ShowMessage(string.Format(_t.GetTranslatte("Error/notFound"), "Starbound"), _t.GetTranslatte("Starbound/NotFound"));
                return false;
            }
            var file = _instance.GetSavePath(GetPathInstance(name));
            if (!Directory.Exists(file))
            {
                Directory.CreateDirectory(file);
            }
            ProcessManager processManager = new ProcessManager(file);
            processManager.OpenExplorer();
            return true;
        }

        private async Task<bool> CheckInstance(string name)
        {
            // Checks the single instance folder, not the whole instance directory. Any result
            // below 2 lets the action go on, and 2 or more blocks it.
            return (await _autoUpdater.CheckForUpdate(Url.Starbound, Path.Combine(DirectoryManagement.GetInstanceDirectory, name))) < 2;
        }
    }
}

/*
 * Blazor component base for the cloud backup page. It loads the backup list from the backup
 * service and refreshes it on a timer. The user narrows the choice in steps: a server in
 * ServerChoose, then a save name in NameChoose, then a backup id in IdSelected. GetSaveName and
 * GetBAckupName build the label-to-value dictionaries for these steps from the cached
 * AvailableInstance. Restore, Delete and Rename act on the choice after a dialogue, and Delete and
 * Rename reload the list afterwards.
 */
using Core.API;
using Core.API.Dialogue;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Proxy.Models;
using StarBound.API;
using StarBound.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Easy.MessageHub;
using Core.Api;

namespace StarBound.Views
{
    public class CloudBase : ComponentBase, IDisposable
    {

        [Inject] public IConfigService _configService { get; set; }
        [Inject] private IBackupServer _backupService { get; set; }
        [Inject] private MessageHub _message { get; set; }
        [Inject] private NavigationManager _nav { get; set;  }
        [Inject] public Translattor L { get; set; }

        public IEnumerable<BackupModel> AvailableInstance { get; set; }

        public int IdSelected { get; set; }

        private Timer timer;

        private string _serverChoose;
        /// <summary>
        /// Both choice setters call StateHasChanged, so the component re-renders after each choice.
        /// </summary>
        public string ServerChoose
        {
            get { return _serverChoose; }
            set
            {
                _serverChoose = value;
                StateHasChanged();
            }
        }

        private string _nameChoose;
        public string NameChoose
        {
            get { return _nameChoose; }
            set
            {
                _nameChoose = value;
                StateHasChanged();
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (!string.IsNullOrEmpty(_configService.CurrentConfig.token))
                {
                    AvailableInstance = await _backupService.ListSave();
                    // The timer re-fetches the list every 5000 ms until the page is left; it is
                    // started only when a token exists at first render.
                    timer = new Timer();
                    timer.Elapsed += OnTimedEvent;
                    timer.Interval = 5000;
                    timer.Enabled = true;
                }
                StateHasChanged();
            }
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so the re-render is marshalled
        /// onto the component's dispatcher through InvokeAsync.
        /// </summary>
        private async void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_configService.CurrentConfig.token))
            {
                AvailableInstance = await _backupService.ListSave();
                // A null list from the service sends the user to the login page; the timer is not
                // stopped here.
                if(AvailableInstance == null)
                {
                    _nav.NavigateTo("/login");
                }
                await InvokeAsync(() => { StateHasChanged(); });
            }
        }

        public void Dispose()
        {
            // The timer is null when it was never started. Disposing it stops the refresh once the
            // component is removed.
            timer?.Dispose();
        }

        /// <summary>
        /// Keys are display labels and values are raw save names. ServerChoose matches any
        /// substring of Serveur, and TryAdd keeps only the first save for a repeated label.
        /// </summary>
        public Dictionary<string, string> GetSaveName()
        {
            if (!string.IsNullOrEmpty(ServerChoose))
            {
                Dictionary<string, string> nameSave = new Dictionary<string, string>();
                foreach (var available in AvailableInstance.Where(x => x.Serveur.Contains(ServerChoose)))
                {
                    if (string.IsNullOrEmpty(available.alias))
                    {
                        nameSave.TryAdd(ConvertName(available.name), available.name);
                    }
                    else
                    {
                        nameSave.TryAdd(available.alias + " : " + ConvertName(available.name), available.name);
                    }
                }
                return nameSave;
            }
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Maps each backup's creation time, formatted to the minute, to its save_id. It includes
        /// backups whose name contains NameChoose, and when two fall in the same minute only the
        /// first is kept.
        /// </summary>
        public Dictionary<string, int> GetBAckupName()
        {
            if (!string.IsNullOrEmpty(NameChoose))
            {
                Dictionary<string, int> backup = new Dictionary<string, int>();
                foreach (var available in AvailableInstance.Where(x => x.name.Contains(NameChoose)))
                {
                    backup.TryAdd(available.created_at.ToString("dd/MM/yy HH:mm"), available.save_id);
                }
                return backup;
            }
            return new Dictionary<string, int>();
        }
        public async Task Restore()
        {
            // An IdSelected of 0, its default, means nothing is chosen, so no dialogue appears.
            if (IdSelected > 0)
            {
                AskConfirm dialogue = new AskConfirm(_message);
                if(await dialogue.ShowMessage(L.GetTranslatte("Cloud/WarningTittleRestore"), L.GetTranslatte("Cloud/WarningMessageRestore")) == true)
                {
                    _backupService.Restore(IdSelected);
                    await dialogue.ShowMessage(L.GetTranslatte("Cloud/RestoreFinishTittle"), L.GetTranslatte("Cloud/RestoreFinish"));
                }
            }
        }

        public async Task Delete()
        {
            if (!string.IsNullOrEmpty(NameChoose))
            {
                // Uses exact name equality, unlike the substring match in GetBAckupName. With no
                // match, FirstOrDefault yields 0, and that 0 is still passed on if the warning is
                // accepted.
                var id = AvailableInstance.Where(x => x.name == NameChoose).Select(x => x.save_id).FirstOrDefault();
                AskWarning dialogue = new AskWarning(_message);
                var result = await dialogue.ShowMessage(L.GetTranslatte("Cloud/WarningTittleDelete"), L.GetTranslatte("Cloud/WarningMessageDelete"));
                if (result == true)
                {
                    _backupService.DeletSave(id);
                    AvailableInstance = await _backupService.ListSave();
                    StateHasChanged();
                }
            }
        }

        public async Task Rename()
        {
            if (!string.IsNullOrEmpty(NameChoose))
            {
                // Whatever the dialogue returns becomes the alias. The list is then reloaded so
                // that GetSaveName labels pick up the new alias.
                var id = AvailableInstance.Where(x => x.name == NameChoose).Select(x => x.save_id).FirstOrDefault();
                AskLabel dialogue = new AskLabel(_message);
                var name = await dialogue.ShowMessage(L.GetTranslatte("Cloud/RenameTittle"), L.GetTranslatte("Cloud/Rename"));
                _backupService.SetAlias(id , name);
                AvailableInstance = await _backupService.ListSave();
                StateHasChanged();
            }
        }

        /// <summary>
        /// Turns world file names into short labels by splitting on underscores and dashes; a name
        /// with no underscore is returned unchanged. For example, "unique-spacestation_abc-12345"
        /// gives "Station abc 1234", and "w_10_20_3.world" gives "X 10 Y 20 N 3".
        /// </summary>
        private string ConvertName(string name)
        {
            if (name.Contains("_"))
            {
                if (name.Split("_")[0] == "unique-spacestation")
                {
                    return "Station " + name.Split("_")[1].Split("-")[0] + " " + name.Split("_")[1].Split("-")[1].Substring(0, 4);
                }
                // Checks the second dash-separated part of the whole name. For example,
                // "a-playerstation_b-abcdef" gives "Station player abcd", taken from the part
                // after the first underscore.
                if (name.Split("-").ElementAtOrDefault(1) == "playerstation")
                {
                    return "Station player " + name.Split("_")[1].Split("-")[1].Substring(0, 4);
                }
                return "X " + name.Split("_")[1] + " Y " + name.Split("_")[2] + " N " + name.Split("_")[3].Replace(".world", "");
            }
            return name;
        }
    }
}

using Newtonsoft.Json;
using Proxy.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace StarBound.API
{
    /// <summary>
    /// Forwards each backup operation to the proxy, passing the token from the configuration
    /// current at the time of the call. A token changed later is picked up by the next call.
    /// </summary>
    public class BackupServer : IBackupServer
    {
        private Core.API.IConfigService _config;
        private Proxy.BackupProxy _proxy;

        public BackupServer(Core.API.IConfigService config, Proxy.BackupProxy backup)
        {
            this._config = config;
            this._proxy = backup;
        }

        /// <summary>
        /// Returns before the proxy call finishes. An exception from the proxy is not delivered to
        /// the caller.
        /// </summary>
        public async void DeletSave(int id)
        {
            await _proxy.DeleteSave(_config.CurrentConfig.token, id);
        }

        public async Task<List<BackupModel>> ListSave()
        {
            // A failed call gives null, which the caller reads as a lost session. OrderBy is a
            // stable sort, so equal aliases keep the proxy's order. The default string comparer
            // puts null aliases first and is culture-sensitive.
            return (await _proxy.GetSave(_config.CurrentConfig.token))?.OrderBy(x => x.alias).ToList();
        }

        /// <summary>
        /// Like DeletSave, this returns before the restore completes.
        /// </summary>
        public async void Restore(int id)
        {
            await _proxy.RestoreSave(_config.CurrentConfig.token, id);
        }

        /// <summary>
        /// The alias is passed through unchecked. An empty or duplicate alias is left to the proxy
        /// to handle.
        /// </summary>
        public async void SetAlias(int id, string alias)
        {
            await _proxy.SetAlias(_config.CurrentConfig.token, id, alias);
        }
    }
}

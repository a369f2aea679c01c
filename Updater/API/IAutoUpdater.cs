/*
 * Contract for checking and installing folder updates, reporting download progress and clearing
 * progress.
 */
using System.Net;
using System.Threading.Tasks;

namespace Updater.API
{
    public interface IAutoUpdater
    {
        Task<int> CheckForUpdate(string url, string path);
        void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e);
        void SetFinish();
    }
}

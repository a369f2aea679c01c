/*
 * Checks a remote JSON manifest against a folder's local version.json and, when the manifest is
 * newer and the user agrees, downloads a zip into the application root, extracts it and removes
 * the temporary archive. CheckForUpdate returns 0 when nothing was installed or the manifest could
 * not be fetched, 1 after an install and 2 when the user declines. Download progress goes from
 * WebClient events through Client_DownloadProgressChanged into the Download dialog and onto the
 * MessageHub as DownLoadMessage. The speed fields are shared across progress callbacks of one
 * download.
 */
using Core.API;
using Core.API.Dialogue;
using Core.Api;
using Easy.MessageHub;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using Updater.Models;

namespace Updater.API
{
    public class AutoUpdater : IAutoUpdater
    {
        private Download downloadBox;
        private readonly MessageHub _eventAggregator;
        private readonly Translattor _trans;
        private IConfigService configService;

        /// <summary>
        /// Baseline for the speed figure: the time and byte count at the last recalculation, plus
        /// the last computed rate.
        /// </summary>
        private DateTime lastUpdate;
        private long lastBytes = 0;
        private long bytesPerSecond = 0;

        public AutoUpdater(MessageHub aggregator, Translattor l, IConfigService config)
        {
            _eventAggregator = aggregator;
            configService = config;
            _trans = l;
            downloadBox = new Download(_eventAggregator, configService);
        }

        public async Task<int> CheckForUpdate(string url, string path)
        {
            // Turns the folder path into the manifest key by removing the application root plus
            // "/" and any trailing "/", e.g. root R and path R + "/Mods/" give "Mods".
            string Name = path.Replace(DirectoryManagement.GetApplicationRoot + "/", "");
            if (Name.EndsWith("/"))
                Name = Name[..^1];

            using (WebClient client = new())
            {
            string resultat ="";
                try
                {
                    resultat = client.DownloadString(url);
                }
                catch (Exception er)
                {
                    Console.WriteLine(er.Message);
                    // A failed manifest fetch returns 0, the same value as "no update".
                    return 0;
                }

                var resultObject = JsonConvert.DeserializeObject<ModelVersion>(resultat);

                // Returns happen inside the match, so only the first manifest entry whose Path
                // equals Name is acted on.
                foreach (var item in resultObject.Folder)
                {
                    if (item.Path == Name)
                    {
                        bool Try = false;
                        // A missing local version.json counts as outdated, so a first install also
                        // goes through this path.
                        if (File.Exists(path + "/version.json") == false)
                            Try = true;
                        else
                        {
                            using (StreamReader r = File.OpenText(path + "/version.json"))
                            {
                                JsonSerializer serializer = new();
                                ModelVersion actualVersion = (ModelVersion)serializer.Deserialize(r, typeof(ModelVersion));
                                // Only a strictly higher manifest version triggers the update; an
                                // equal or newer local version skips it.
                                if (actualVersion.version < item.version)
                                {
                                    Try = true;
                                }
                            }
                        }
                        if (Try)
                        {

                            //Ask
                            if (await downloadBox.ShowMessage(string.Format(_trans.GetTranslatte("Updater/Tittle"), Name), _trans.GetTranslatte("Updater/Message")) == false)
                                return 2;

                            // With a trailing "/" the extract target is the folder's parent (e.g.
                            // ".../Mods/" gives "..."), because GetParent of such a path returns
                            // the folder itself; without one the folder itself is the target.
                            string PathF = "";
                            if (path.EndsWith("/"))
                                PathF = Directory.GetParent(path).Parent.FullName;
                            else
                                PathF = path;

                            // Entries of any other Type skip the download but still reach the code
                            // below and return 1.
                            if (item.Type == "Zip")
                            {
                                await ZipDonwload(client, item, PathF);
                            }

                            _eventAggregator?.Publish(new DownLoadMessage(100, _trans.GetTranslatte("Updater/Installation"), 0, 0));


                            Toolkit.DeleteAsync.File(DirectoryManagement.GetApplicationRoot + "/temp.zip", 30000);

                            // Clears the dialog once installation has finished.
                            downloadBox.UpdateProgress("", "", 0, 0, 0);

                            return 1;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Downloads the archive to temp.zip under the application root, optionally empties the Out
        /// subfolder, extracts into extractPath and then widens access to it. The progress handler
        /// is attached to the shared client before the download starts.
        /// </summary>
        private async Task ZipDonwload(WebClient client, Folder version, string extractPath)
        {
            client.DownloadProgressChanged += Client_DownloadProgressChanged;

            await client.DownloadFileTaskAsync(new Uri(version.Url), DirectoryManagement.GetApplicationRoot + "/temp.zip");

            _eventAggregator?.Publish(new DownLoadMessage(100, _trans.GetTranslatte("Updater/Installation"), 0, 0));
            // With Clean set, the existing extractPath/Out folder is deleted before extraction so
            // that files missing from the new archive do not survive.
            if (version.Clean)
                if (Directory.Exists(Path.Combine(extractPath, version.Out)))
                    Toolkit.DeleteAsync.Folder(Path.Combine(extractPath,version.Out), 30000);


            FastZip fastZip = new();
            fastZip.ExtractZip(DirectoryManagement.GetApplicationRoot + "/temp.zip", extractPath, null);

            GrantAccess(extractPath);
        }

        /// <summary>
        /// On Windows, gives the current user a full-control allow rule on the folder that its
        /// files and subfolders inherit; on other platforms it does nothing.
        /// </summary>
        private void GrantAccess(string fullPath)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                DirectoryInfo dInfo = new(fullPath);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
            }
        }

        /// <summary>
        /// The first callback only records a baseline. After that the speed is recalculated at most
        /// once per second, e.g. 3,000,000 new bytes over 1.5 s give 2,000,000 bytes/s, and is
        /// reported unchanged between recalculations.
        /// </summary>
        public void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (lastBytes == 0)
            {
                bytesPerSecond = 0;
                lastUpdate = DateTime.Now;
                lastBytes = e.BytesReceived;
                return;
            }

            DateTime dateTime = DateTime.Now;
            TimeSpan timeSpan = dateTime - lastUpdate;
            if (timeSpan.TotalSeconds >= 1)
            {

                double timeDiffenrenceSeconds = timeSpan.TotalSeconds;
                long byteDifference = e.BytesReceived - lastBytes;

                bytesPerSecond = (long)(byteDifference / timeDiffenrenceSeconds);

                lastBytes = e.BytesReceived;
                lastUpdate = dateTime;
            }

            double bytesReceived = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            // Percentage of the total, e.g. 5,000,000 of 20,000,000 bytes gives 25.
            double percenteage = (bytesReceived / totalBytes) * 100;

            downloadBox.UpdateProgress(_trans.GetTranslatte("Updater/DownloadProgress"), _trans.GetTranslatte("Updater/Message"), percenteage, (int)e.BytesReceived, (int)bytesPerSecond);
            // The text shows megabytes (divided by 1,000,000) with two decimals, e.g.
            // "5.00/20.00".
            _eventAggregator?.Publish(new DownLoadMessage(percenteage, ((bytesReceived / 1000000).ToString("F") + "/" + (totalBytes / 1000000).ToString("F")), (int)bytesPerSecond, (int)e.BytesReceived));
        }

        /// <summary>
        /// Resets the dialog the same way CheckForUpdate does after an install.
        /// </summary>
        public void SetFinish()
        {
            downloadBox.UpdateProgress("", "", 0, 0, 0);
        }
    }
}

/*
 * Lets the user pick a file whose name contains a given word, using the Electron open dialog on
 * the first browser window. The dialog repeats until a matching file is picked or the user
 * cancels, and an error box appears after each mismatch. Outside Electron no dialog is shown and
 * null is returned.
 */
using Easy.MessageHub;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ElectronNET.API;
using ElectronNET.API.Entities;

namespace Core.API
{
    public class FileBrowser : IFIleBrowse
    {

        Core.Api.Translattor _trans;
        public FileBrowser(Core.Api.Translattor l)
        {

            _trans = l;
        }

        public async Task<string> GetFile(string name)
        {
            if (HybridSupport.IsElectronActive)
            {
                string FileName = "";
                string FIle = "";
                string fileNameContains= name.ToLower();
                var mainWindow = Electron.WindowManager.BrowserWindows.First();
                OpenDialogOptions options = new OpenDialogOptions();
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    // On Windows only .exe files are offered; other platforms get no filter.
                    options.Filters = new FileFilter[] { new FileFilter { Name = name, Extensions = new string[] { "exe" } } };
                }
                    // The match is a case-insensitive substring test. For name "Terraria", picking
                    // TerrariaServer.exe also passes.
                    while (!FileName.ToLower().Contains(fileNameContains)){

                        string[] path = await Electron.Dialog.ShowOpenDialogAsync(mainWindow, options);
                        if (path  == null || path.Length == 0)
                        {
                            return null;
                        }

                        // Only the last selected path is used, with %20 turned back into spaces.
                        FileName = Path.GetFileName(path.Last().Replace("%20", " "));

                        if (!FileName.ToLower().Contains(fileNameContains))
                        {
                            Electron.Dialog.ShowErrorBox(string.Format(_trans.GetTranslatte("Error/notFound"), name), string.Format(_trans.GetTranslatte("Error/ExenotFound"), name));
                        }
                        FIle = path.Last().Replace("%20", " ");
                    }
                return FIle;
            }
            else
            {
                return null;
            }
        }
    }
}

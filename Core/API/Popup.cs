/*
 * Warns that Starbound was not found and returns the user's answer from a warning dialog sent over
 * the message hub. The translated explanation is chosen by operating system and, on Windows, by
 * process bitness.
 */
using Core.API.Dialogue;
using Easy.MessageHub;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Core.API
{
    public class Popup : IPopup
    {
        Core.Api.Translattor _trans;
        MessageHub _hub;
        public Popup(Core.Api.Translattor l, MessageHub message)
        {
            _trans = l;

            _hub = message;
        }


        public async Task<bool> GetPath()
        {

            await Task.Run(() => { });
            // On any other platform this stays empty, so the dialog shows only its title.
            string mes = "";

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                mes = _trans.GetTranslatte("Error/MacNotFoundStarbound");
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                mes = _trans.GetTranslatte("Error/LinuxNotFoundStarbound");
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so the message
                // follows the process bitness, not the OS.
                if (IntPtr.Size == 8)
                {
                    mes = _trans.GetTranslatte("Error/Win64NotFoundStarbound");
                }
                else
                {
                    mes = _trans.GetTranslatte("Error/Win32NotFoundStarbound");
                }
            }

            return await new AskWarning(_hub).ShowMessage(string.Format(_trans.GetTranslatte("Error/notFound"), "Starbound"), mes);
        }
    }
}

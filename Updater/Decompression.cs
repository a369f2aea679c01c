using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Threading.Tasks;

namespace Updater
{
    public static class Decompression
    {
        /// <summary>
        /// Extracts the archive into folder/name, creating it when missing.
        /// </summary>
        public static Task UnzipFileAsync(string zipPath, string folder, string name)
        {
            return Task.Run(() => new FastZip().ExtractZip(zipPath, Path.Combine(folder, name), null));
        }
    }
}

/*
 * Deletes a folder or file, then blocks until a FileSystemWatcher on its parent directory reports
 * the deletion or the timeout runs out. Each method builds a watcher filtered to the target's own
 * name and links its Deleted event to a ManualResetEventSlim. It then deletes the target and waits
 * on that event. Both methods follow the same steps, differing only in the delete call.
 */
using System.IO;
using System.Threading;
namespace Toolkit
{
    /// <summary>
    /// Delete file or Folder
    /// without IO.Lock on Windows / Linux/ OSX
    /// </summary>
    public static class DeleteAsync
    {
        /// <summary>
        /// Delete a folder even IO Blocked
        /// </summary>
        /// <param name="filepath">path of folder to delete</param>
        /// <param name="timeout">maximum time in milliseconds to wait for the deletion</param>
        public static void Folder(string filepath, int timeout = 30000)
        {
            // A trailing separator would make the watcher watch the folder itself, not its parent.
            filepath = Path.TrimEndingDirectorySeparator(filepath);
            using var watcher = new FileSystemWatcher(Path.GetDirectoryName(filepath), Path.GetFileName(filepath));
            using var mre = new ManualResetEventSlim();
            // Raising is switched on and the handler attached before the delete, so the event
            // caused by the delete itself can be caught.
            watcher.EnableRaisingEvents = true;
            watcher.Deleted += (sender, e) => mre.Set();
            Directory.Delete(filepath, true);
            // Wait returns false after timeout milliseconds without throwing; the result is
            // ignored, so the method returns normally either way.
            mre.Wait(timeout);
        }

        /// <summary>
        /// Delete a file and wait until the deletion is reported
        /// </summary>
        /// <param name="filepath">path of file to delete</param>
        /// <param name="timeout">maximum time in milliseconds to wait for the deletion</param>
        public static void File(string filepath, int timeout = 30000)
        {
            using var watcher = new FileSystemWatcher(Path.GetDirectoryName(filepath), Path.GetFileName(filepath));
            using var mre = new ManualResetEventSlim();
            watcher.EnableRaisingEvents = true;
            watcher.Deleted += (sender, e) => mre.Set();
            System.IO.File.Delete(filepath);
            mre.Wait(timeout);
        }

    }

}

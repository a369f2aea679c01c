/*
 * Immutable progress snapshot published on the MessageHub: percentage, display text, speed in
 * bytes per second and, in Size, the bytes received so far (0 in the installation notices).
 */
namespace Updater.Models
{
    public class DownLoadMessage
    {
        public double Progress { get; private set; }
        public string ProgressMessage { get; private set; }
        public int Speed { get; private set; }
        public int Size { get; private set; }

        public DownLoadMessage(double progress, string progressMessage, int speed, int size)
        {
            Progress = progress;
            ProgressMessage = progressMessage;
            Speed = speed;
            Size = size;
        }
    }
}

/*
 * Drives a download progress dialog over the message hub. ShowMessage opens the dialog by
 * publishing a DownLoadMessage with only a title and message, then awaits a
 * DownLoadMessageEndsModels reply. UpdateProgress publishes further DownLoadMessage instances
 * carrying progress, size and speed. It can run while ShowMessage is still awaiting, because it
 * only publishes and never touches the completion source.
 */
using Core.API;
using Core.Models;
using Easy.MessageHub;
using System;
using System.Threading.Tasks;

namespace Core.API.Dialogue
{
    public class Download
    {
        MessageHub _eventagrregator;

        IConfigService config;
        public Download(MessageHub messageHub, IConfigService configService)
        {

            _eventagrregator = messageHub;
            config = configService;
        }

        /// <summary>
        /// Opens the progress dialog and completes when a DownLoadMessageEndsModels reply arrives.
        /// </summary>
        public async Task<bool> ShowMessage(string Title, string message)
        {

            await Task.Run(() => { Guid _downloadguid = config.DownloadGuiid; });
            var tcs = new TaskCompletionSource<bool>();

            DownLoadMessage args = new DownLoadMessage() { ProgressTittle = Title, ProgressMessage = message };
            _eventagrregator.Publish(args);
            Guid subscription = _eventagrregator.Subscribe<DownLoadMessageEndsModels>((args) =>
                {
                    // The first reply completes the task, and TrySetResult ignores any others that
                    // arrive before the subscription is removed.
                    tcs.TrySetResult(args.finish);
                }
            );
            bool answer = await tcs.Task;
            _eventagrregator.Unsubscribe(subscription);
            return answer;

        }

        /// <summary>
        /// Reuses the DownLoadMessage type, so listeners treat each call as a refresh of the open
        /// progress dialog.
        /// </summary>
        public void UpdateProgress(string tittle, string message, double progress, int size, int speed)
        {
            // Progress, Size and Speed are passed through as given, with no range check here.
            DownLoadMessage args = new DownLoadMessage() { ProgressTittle = tittle, ProgressMessage = message, Progress = progress, Speed = speed, Size = size};
            _eventagrregator.Publish(args);


        }

    }
}

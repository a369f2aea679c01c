/*
 * Asks the user for a line of text over the message hub. The request goes out as an
 * AskLabelMessageModels, and the awaited task resolves from the AskLabelMessageEndsModels that a
 * listener publishes back. The one-off subscription is then dropped.
 */
using System;
using System.Threading.Tasks;
using Core.Models;
using Easy.MessageHub;

namespace  Core.API.Dialogue
{
    public class AskLabel
    {
        MessageHub? _eventagrregator;
        public AskLabel(MessageHub messageHub)
        {
             _eventagrregator = messageHub;
        }

        /// <summary>
        /// Publishes a text-input request and completes with the string carried by the next
        /// AskLabelMessageEndsModels.
        /// </summary>
        public async Task<string> ShowMessage(string Title, string message)
        {

            // The completion source turns the hub callback into an awaitable result, and the
            // method stays suspended until a reply sets it.
            var tcs = new TaskCompletionSource<string>();
            AskLabelMessageModels args = new AskLabelMessageModels() { Tittle = Title, Message = message };

            _eventagrregator.Publish(args);

            Guid subscription = _eventagrregator.Subscribe<AskLabelMessageEndsModels>((args) =>

                {

                    tcs.TrySetResult(args.finish);
                }
            );


            string answer = await tcs.Task;
            // Unsubscribing after the reply keeps this handler from firing again for later label
            // dialogs.
            _eventagrregator.Unsubscribe(subscription);
            return answer;


        }
    }
}

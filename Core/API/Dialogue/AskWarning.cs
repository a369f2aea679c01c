/*
 * Shows a warning through the message hub and returns the user's yes/no reply. It publishes
 * AskWarningMessageModels, then waits on a one-shot subscription to AskWarningMessageEndsModels.
 * The subscription resolves a completion source and is removed once the awaited reply arrives.
 */
using Core.Models;
using Easy.MessageHub;
using System;
using System.Threading.Tasks;

namespace Core.API.Dialogue
{
    public class AskWarning
    {
        MessageHub? _eventagrregator;
        public AskWarning(MessageHub messageHub)
        {
            _eventagrregator = messageHub;
        }

        /// <summary>
        /// Publishes a warning and completes with the boolean from the next
        /// AskWarningMessageEndsModels reply.
        /// </summary>
        public async Task<bool> ShowMessage(string Title, string message)
        {

            var tcs = new TaskCompletionSource<bool>();
            AskWarningMessageModels args = new AskWarningMessageModels() { Tittle = Title, Message = message };

            _eventagrregator.Publish(args);

            Guid subscription = _eventagrregator.Subscribe<AskWarningMessageEndsModels>((args) =>

                {

                    // TrySetResult is used rather than SetResult, so a second reply that arrives
                    // before unsubscription does not throw.
                    tcs.TrySetResult(args.finish);

                }
            );
            bool answer = await tcs.Task;
            _eventagrregator.Unsubscribe(subscription);
            return answer;


        }
    }
}

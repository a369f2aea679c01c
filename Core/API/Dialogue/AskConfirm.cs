/*
 * Shows a yes/no confirmation by publishing a request on the message hub and waiting
 * asynchronously for the reply message. The reply's finish flag becomes the answer.
 */
using System;
using System.Threading.Tasks;
using Core.Models;
using Easy.MessageHub;

namespace  Core.API.Dialogue
{
    public class AskConfirm
    {
        MessageHub? _eventagrregator;
        public AskConfirm(MessageHub messageHub)
        {
             _eventagrregator = messageHub;
        }

        public async Task<bool> ShowMessage(string Title, string message)
        {

            var tcs = new TaskCompletionSource<bool>();
            AskConfirmMessageModels args = new AskConfirmMessageModels() { Tittle = Title, Message = message };

            _eventagrregator.Publish(args);

            Guid subscription = _eventagrregator.Subscribe<AskConfirmMessageEndsModels>((args) =>
                {

                    // TrySetResult keeps only the first reply. Any later reply that arrives before
                    // unsubscribing is ignored rather than throwing.
                    tcs.TrySetResult(args.finish);
                }
            );


            bool answer = await tcs.Task;
            _eventagrregator.Unsubscribe(subscription);
            return answer;


        }
    }
}

/*
 * Asks the user to pick one string from a list. The prompt and choices are published on the hub,
 * and the string in the first reply message becomes the awaited result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Models;
using Easy.MessageHub;

namespace  Core.API.Dialogue
{
    public class AskSelect
    {
        MessageHub? _eventagrregator;
        public AskSelect(MessageHub messageHub)
        {
             _eventagrregator = messageHub;
        }


        public async Task<string> ShowMessage(string Title, string message, List<string> list)
        {

            var tcs = new TaskCompletionSource<string>();
            AskSelectMessageModels args = new AskSelectMessageModels() { Tittle = Title, Message = message, ListChoose = list };
            _eventagrregator.Publish(args);

            Guid subscription = _eventagrregator.Subscribe<AskSelectEndsModels>((args) =>
                {

                    tcs.TrySetResult(args.finish);

                }
            );


            // The handler stays subscribed until a reply arrives. If none ever does, this await
            // never completes and the subscription is never removed.
            string answer = await tcs.Task;
            _eventagrregator.Unsubscribe(subscription);
            return answer;


        }
    }
}

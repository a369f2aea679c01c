/*
 * Reports an error through the message hub and waits for acknowledgement. ErrorMessageModels is
 * published, and a subscription to ErrorMessagEndsModels completes a TaskCompletionSource with the
 * reply's finish flag. The subscription is removed after the await.
 */
using Core.Models;
using Easy.MessageHub;
using System;
using System.Threading.Tasks;

namespace Core.API.Dialogue
{
    public class Error
    {
        MessageHub? _eventagrregator;

        public Error(MessageHub messageHub)
        {
            _eventagrregator = messageHub;
        }

        /// <summary>
        /// Publishes an error and completes with the boolean from the next ErrorMessagEndsModels
        /// reply.
        /// </summary>
        public async Task<bool> ShowMessage(string Title, string message)
        {

            var tcs = new TaskCompletionSource<bool>();



            ErrorMessageModels args = new ErrorMessageModels() { Tittle = Title, Message = message };
            _eventagrregator.Publish(args);



            Guid subscription = _eventagrregator.Subscribe<ErrorMessagEndsModels>((args) =>
                {
                    tcs.TrySetResult(args.finish);
                }
            );


            // The caller stays suspended here until a listener publishes the end message, and no
            // timeout applies.
            bool answer = await tcs.Task;
            _eventagrregator.Unsubscribe(subscription);
            return answer;



        }
    }
}

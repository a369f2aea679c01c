using System;
using Core.Api;
using Easy.MessageHub;
using Microsoft.AspNetCore.Components;

namespace Core.Shared.Dialogue
{
    /// <summary>
    /// Base of the dialog controls in MainLayout: shows each TRequest published on the hub and, on
    /// the user's answer, hides it and publishes the answer for the waiting Core.API.Dialogue call.
    /// </summary>
    public abstract class DialogueControl<TRequest> : ComponentBase, IDisposable where TRequest : class
    {
        [Inject] protected MessageHub _message { get; set; }
        [Inject] protected Translattor L { get; set; }

        /// <summary>
        /// The request shown; null hides the dialog.
        /// </summary>
        protected TRequest Request { get; private set; }
        private Guid token;

        protected override void OnAfterRender(bool firstRender)
        {
            // Subscribed once, on the first render, like LoadingControl.
            if (firstRender)
            {
                token = _message.Subscribe<TRequest>(request =>
                {
                    Request = request;
                    InvokeAsync(StateHasChanged);
                });
            }
        }

        protected void Answer<TEnds>(TEnds answer)
        {
            Request = null;
            _message.Publish(answer);
        }

        public void Dispose()
        {
            _message.Unsubscribe(token);
        }
    }
}

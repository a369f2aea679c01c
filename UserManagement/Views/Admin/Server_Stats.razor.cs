/*
 * Admin page that shows server statistics and refreshes them every second. The first render loads
 * the data and starts a timer. Each tick fetches again and re-renders, and Dispose stops the
 * ticking.
 */
using Core.Api;
using Core.API;
using Easy.MessageHub;
using Microsoft.AspNetCore.Components;
using Proxy;
using Proxy.Models;
using System.Timers;

namespace UserManagement.Views.Admin
{
    public class ServerStatsBase : ComponentBase, System.IDisposable
    {
        [Inject] public Translattor L { get; set; }

        [Inject] private ServeurProxy srvProxy { get; set; }

        [Inject] private MessageHub _message { get; set; }

        [Inject] private IConfigService ConfigService { get; set; }

        public InfoServerModels InfoSrv { get; set; }
        private string IdSelected;
        private Timer aTimer;
        protected override async System.Threading.Tasks.Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                InfoSrv = await srvProxy.GetInfoServer(ConfigService.CurrentConfig.token);
                // Created only on the first render, so each component instance has one timer.
                aTimer = new Timer();
                aTimer.Elapsed += OnTimedEvent;
                // The interval is in milliseconds, so this polls once a second.
                aTimer.Interval = 1000;
                aTimer.Enabled = true;
                StateHasChanged();
            }
        }

        private async void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // After logout the token is empty and no request is sent; the timer ticks until the
            // page is left.
            if (!string.IsNullOrEmpty(ConfigService.CurrentConfig.token))
            {
                InfoSrv = await srvProxy.GetInfoServer(ConfigService.CurrentConfig.token);
                // Elapsed runs on a thread-pool thread. InvokeAsync moves the re-render onto the
                // renderer's context, and calling StateHasChanged directly would throw.
                await InvokeAsync(() =>
                {
                    StateHasChanged();
                });
            }
        }

        /// <summary>
        /// Leaving the page stops the refresh.
        /// </summary>
        public void Dispose()
        {
            // The null check covers disposal before the first render has created the timer.
            aTimer?.Dispose();
        }
    }
}

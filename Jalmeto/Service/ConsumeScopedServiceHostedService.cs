/*
 * When the host starts, this opens one dependency-injection scope and resolves every registered
 * IScopedProcessingService. It calls DoWork on each in turn, then disposes the scope before
 * startup continues. Stopping does nothing.
 */
using Core.Service;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Jalmeto.Service
{
    internal class ConsumeScopedServiceHostedService : IHostedService, IDisposable
    {
        public ConsumeScopedServiceHostedService(IServiceProvider services)
        {
            Services = services;
        }

        public IServiceProvider Services { get; }

        public void Dispose()
        {
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Scoped services need a scope to resolve from, and disposing it here releases them
            // once every DoWork call has returned.
            using (var scope = Services.CreateScope())
            {
                var scopedProcessingServices = scope.ServiceProvider.GetServices<IScopedProcessingService>();
                foreach (var scopedProcessingService in scopedProcessingServices)
                {
                    // An exception thrown here leaves StartAsync, so later services in the list
                    // are not run.
                    scopedProcessingService.DoWork();
                }
            }
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }
    }
}

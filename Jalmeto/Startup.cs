using Discord;
using Discord.Service;
using Easy.MessageHub;
using ElectronNET.API;
using ElectronNET.API.Entities;
using System;
using System.Net.Http;
using Core.Api;
using Core.API;
using Core.API.Dialogue;
using Core.Service;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Server;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StarBound.API;
using StarBound.ViewModels;
using Updater.API;
using UserManagement.Api;
using YgoProPatcher.ViewModel;
using Terraria.ViewModel;
using Jalmeto.Service;
using Proxy;

namespace Jalmeto
{
    /// <summary>
    /// Composition root for the launcher: registers services, builds the request pipeline and,
    /// under Electron, opens the app window.
    /// </summary>
    public class Startup
    {
        /// <summary>
        /// Set only when Electron is active; ElectronBootstrap hands it to Download, so it stays
        /// null in a plain browser run.
        /// </summary>
        public MessageHub _hub;
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddLogging(configure => configure.AddConsole());
            services.AddRazorPages();
            services.AddServerSideBlazor();
            services.AddScoped<AuthenticationStateProvider, AuthProvider>();
            // IFIleBrowse is registered twice; with the default container a single resolve gets
            // the later FileBrowser registration.
            services.AddSingleton<IFIleBrowse, FileBrowser>();
            services.AddSingleton<MessageHub>();
            services.AddSingleton<IConfigService, ConfigService>();
            services.AddSingleton<IUserApi, UserApi>();
            services.AddSingleton<IPopup, Popup>();
            services.AddSingleton<IFIleBrowse, FileBrowser>();
            services.AddSingleton<IInstance, Instance>();
            services.AddSingleton<IBackupServer, BackupServer>();
            services.AddSingleton<IAutoUpdater, Updater.API.AutoUpdater>();
            services.AddSingleton<InstanceViewModels>();
            services.AddSingleton<YgoProViewModel>();
            services.AddSingleton<TerrariaViewModel>();
            services.AddSingleton<PendingMessage>();
            services.AddSingleton<Translattor>();
            services.AddSingleton<HttpClient>();
            services.AddSingleton<LoginProxy>();
            services.AddSingleton<BackupProxy>();
            services.AddSingleton<UserProxy>();
            services.AddSingleton<ServeurProxy>();
            services.AddSingleton<HttpHandler>();

            // Inject Service;
            services.AddHostedService<ConsumeScopedServiceHostedService>();
            services.AddScoped<IScopedProcessingService, RichPressenceService>();
            services.AddScoped<IScopedProcessingService, ChangeLogServices>();
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime lifetime, Translattor translattor, IConfigService config,MessageHub hub)
        {
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Error");
                app.UseHsts();
            }

            app.UseStaticFiles();
            
            app.UseRouting();
            app.UseEndpoints(endpoints =>
            {
                endpoints.MapBlazorHub();
                endpoints.MapFallbackToPage("/_Host");
            });
            // Window creation waits for ApplicationStarted so the server is listening before
            // Electron loads the page.
            if (HybridSupport.IsElectronActive)
            {
                _hub = hub;
                lifetime.ApplicationStarted.Register(() =>
                {
                    ElectronBootstrap(lifetime, translattor, config);
                });
            }
            // Runs on every start, with or without Electron, so translations match the saved
            // language before the first render.
            translattor.SwitchLng(config.CurrentConfig.lngInterface);
        }



        /// <summary>
        /// async void: an exception thrown after the first await is not observed by the caller.
        /// </summary>
        public async void ElectronBootstrap(IHostApplicationLifetime lifetime, Translattor translattor, IConfigService config)
        {
            var webPreferences = new WebPreferences { NodeIntegration = true, ContextIsolation = false };
            var browserWindow = await Electron.WindowManager.CreateWindowAsync(new BrowserWindowOptions
            {
                MinWidth = 700,
                MinHeight = 500,
                Show = true,
                WebPreferences = webPreferences,
                Frame = true
            });

            // The instance is not kept; it is created here only after the hub has been stored.
            new Download(_hub, config);

            browserWindow.RemoveMenu();
            browserWindow.OnReadyToShow += () => { browserWindow.Show(); };
            browserWindow.SetTitle("Jalmeto");
            // Closing the main window stops the ASP.NET host.
            browserWindow.OnClosed += lifetime.StopApplication;

            Electron.AutoUpdater.OnUpdateDownloaded += AutoUpdater_OnUpdateDownloaded;

            // Both exits are needed: Electron.App.Exit ends the Electron side, and
            // Environment.Exit ends the .NET process in case hosted services keep it alive.
            Electron.App.WindowAllClosed += () =>
            {
                Electron.App.Exit(0);
                Environment.Exit(0);
            };
            // Subscribed before the check so a download that finishes quickly still reaches the
            // handler.
            await Electron.AutoUpdater.CheckForUpdatesAndNotifyAsync();
        }

        private void AutoUpdater_OnUpdateDownloaded(UpdateInfo obj)
        {
            // Restarts right away to install the downloaded update, without asking the user.
            Electron.AutoUpdater.QuitAndInstall();
        }
    }
}

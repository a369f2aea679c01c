using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Discord.Service;
using Easy.MessageHub;
using Core.Api;
using Core.API;
using Core.API.Dialogue;
using Discord.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Jalmeto.Shared
{
    public class MainLayoutBase : LayoutComponentBase, IDisposable
    {
        [Inject] private IConfigService _configService { get; set; }
        [Inject] private Translattor _translatteService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private MessageHub _message { get; set; }
        [Inject] private PendingMessage _pending { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Maps the stored language code to the label shown in the selector; any other code shows
        /// an empty label.
        /// </summary>
        public string selectedValue
        {
            get
            {
                switch (_configService.CurrentConfig.lngInterface)
                {
                    case "FR":
                        return "Français";
                    case "ES":
                        return "Español";
                    case "EN":
                        return "English";
                    default:
                        return "";
                }
            }
            set
            {
                // A label outside the three known ones leaves this empty, and the empty code is
                // then saved and passed to SwitchLng.
                var selected = "";
                switch (value)
                {
                    case "Français":
                        selected = "FR";
                        break;
                    case "Español":
                        selected = "ES";
                        break;
                    case "English":
                        selected = "EN";
                        break;
                }


                _configService.CurrentConfig.lngInterface = selected;
                _selected = selected;
                _translatteService.SwitchLng(selected);
                // The config is saved before the reload so the new language survives it.
                _configService.SetConfig();


                

               // A forced reload re-renders every component with the new translations.
               NavigationManager.NavigateTo(NavigationManager.Uri, true);
            }
        }


        Guid token;
        public List<DiscordMessageModels?> MessageList { get; set; }
        public int CountMessage { get; set; }
        private string _selected = "FR";

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Waiting on an empty task only yields once before the shared list is read.
                await Task.Run(() =>
                {
                });
                MessageList = _pending.MessageModels;
                // The unread count is the number of messages newer than the last one seen, for
                // example 3 of 5 messages published after LastMessag.
                CountMessage = MessageList.Where(x => x.PublishDate > _configService.CurrentConfig.LastMessag).Count();
                token = _message.Subscribe<DiscordMessageModels?>(ShowWindowsMessage);
                StateHasChanged();
            }
        }



        private void ShowWindowsMessage(DiscordMessageModels Event)
        {
            MessageList = _pending.MessageModels;
            var oldCount = CountMessage;
            CountMessage = MessageList.Where(x => x.PublishDate > _configService.CurrentConfig.LastMessag).Count();
            // The sound plays only when the count grows, not when reading messages lowers it.
            if (CountMessage > oldCount)
            {
                // The result is not awaited, so a failure in the script call does not reach this
                // handler.
                JSRuntime.InvokeAsync<object>("play");
            }
            // Hub callbacks can run off the renderer's thread, so the re-render is sent through
            // InvokeAsync.
            InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// A reload builds a new layout; the old one stops listening.
        /// </summary>
        public void Dispose()
        {
            _message.Unsubscribe(token);
        }
    }
}

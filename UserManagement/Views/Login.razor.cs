/*
 * Code-behind base for the login page. After the first render it logs the user out. LoginClick
 * then connects with the bound credentials, stores the returned token on the current config, saves
 * it, and goes to /account. The other methods only navigate to the register or reset pages.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.JSInterop;
using UserManagement.Api;
using Core.API;
using Core.Models;

namespace UserManagement.Views
{
    public class LoginBase : ComponentBase
    {
        [Inject]
        public Core.Api.Translattor L { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        public IConfigService _configService { get; set; }

        [Inject]
        public IUserApi userApi { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string allertMessage { get; set; }
        
        /// <summary>
        /// Logging out after the first render only means that opening the login page ends any
        /// earlier session once. StateHasChanged then re-renders the page.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)

            {

                await userApi.LogOut(); 

                StateHasChanged();
            }
        }

        public async Task LoginClick()
        {

            var config = _configService.CurrentConfig;
            var result = await userApi.Connect(username, password);
            // The token is read back through CurrentConfig. A null value means the connection
            // failed, so the page shows Login/Error and skips SetConfig.
            config.token = result;
            if (_configService.CurrentConfig.token == null)
            {

                allertMessage = L.GetTranslatte("Login/Error");
                return;
            }

            // SetConfig is reached only when a token is present. The alert is then cleared before
            // navigating.
            _configService.SetConfig();
            allertMessage = "";

            NavigationManager.NavigateTo("/account", false);
        }
        public void RegisterClick()
        {
            NavigationManager.NavigateTo("/register", false);
        }
        public void Forget()
        {
            NavigationManager.NavigateTo("/ResetPass", false);
        }
    }

}

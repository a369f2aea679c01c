/*
 * Admin page that lists all users and edits one user's permissions. The list loads after the first
 * render using the config token. Navi records which user the add and remove actions target.
 */
using Core.Api;
using Core.API;
using Core.API.Dialogue;
using Easy.MessageHub;
using Microsoft.AspNetCore.Components;
using Proxy;
using Proxy.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UserManagement.Views.Admin
{
    public class AllUserBase : ComponentBase
    {
        [Inject] public Translattor L { get; set; }

        [Inject] private UserProxy userProxy { get; set; }

        [Inject] private MessageHub _message { get; set; }

        [Inject] private IConfigService ConfigService { get; set; }

        public List<InfoUserModel> InfoUsers { get; set; }
        /// <summary>
        /// Null until Navi is called, and passed to the proxy as it is.
        /// </summary>
        private string IdSelected;
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Loaded after rendering, so the first render shows a null InfoUsers.
                // StateHasChanged triggers the render that shows the data.
                InfoUsers = await userProxy.GetAllUser(ConfigService.CurrentConfig.token);
                StateHasChanged();
            }
        }

        public void Navi(string id)
        {
            IdSelected = id;
        }

        public async Task<bool> AddUserPerm()
        {
            // The permission name is typed by the admin in a dialog. Whatever the dialog returns
            // is sent as the permission.
            string perm = await new AskLabel(_message).ShowMessage(L.GetTranslatte("Admin/AddPerm"), L.GetTranslatte("Admin/AddPermAsk"));

            var result = await userProxy.AddPermission(ConfigService.CurrentConfig.token, perm, IdSelected);
            // The list reloads even when the proxy returns false, so the page always reflects the
            // server.
            InfoUsers = await userProxy.GetAllUser(ConfigService.CurrentConfig.token);
            StateHasChanged();
            return result;
        }

        public async Task<bool> RemoveUserPerm()
        {
            string perm = await new AskLabel(_message).ShowMessage(L.GetTranslatte("Admin/RemovePerm"), L.GetTranslatte("Admin/RemovePermAsk"));

            // Same order as adding: ask for the name, send the request, reload, re-render.
            var result = await userProxy.RemovePermission(ConfigService.CurrentConfig.token, perm, IdSelected);
            InfoUsers = await userProxy.GetAllUser(ConfigService.CurrentConfig.token);

            StateHasChanged();
            return result;
        }
    }
}

/*
 * Turns the saved login token into the app's authentication state. If a token is present, it
 * fetches the user's info and makes each permission a role claim; otherwise the user is anonymous.
 * The constructor subscribes to the user API's LogStateEvent, so login, logout and account
 * deletion make subscribers re-run GetAuthenticationStateAsync.
 */
using Core.API;
using Microsoft.AspNetCore.Components.Authorization;
using Proxy.Models;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace UserManagement.Api
{
    public class AuthProvider : AuthenticationStateProvider
    {
        private IUserApi _userApi;
        private IConfigService _configService;
        public AuthProvider(IUserApi userApi, IConfigService configService)
        {
            _userApi = userApi;
            _configService = configService;
            userApi.LogStateEvent += _userApi_LogStateEvent;
        }

        private void _userApi_LogStateEvent(object sender, Models.LogStateChange e)
        {
            // The pending task is passed without being awaited, so subscribers get the new state
            // once the user-info request finishes.
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }

        public async override Task<AuthenticationState> GetAuthenticationStateAsync()
        {

            // The config token is checked first, and the user API's token only when that is null
            // or empty. The request on the next line still goes through the user API, which sends
            // its own token.
            if (!string.IsNullOrEmpty(!string.IsNullOrEmpty(_configService.CurrentConfig.token) ? _configService.CurrentConfig.token : _userApi.Token))
            {

                InfoUserModel result = await _userApi.GetInfoUser();

                // Giving the authentication type "AuthCheck" makes IsAuthenticated true. A null
                // result gives an identity with no type, which counts as anonymous.
                var identity = result != null ? new ClaimsIdentity(GetClaimFromUserInfo(result), "AuthCheck") : new ClaimsIdentity();
                return new AuthenticationState(new ClaimsPrincipal(identity));
            }
            else
            {
                return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            }
        }

        /// <summary>
        /// Name and Email both carry the username. user_permissions must be non-null, and each
        /// codename, duplicates included, becomes its own Role claim.
        /// </summary>
        private List<Claim> GetClaimFromUserInfo(InfoUserModel infoUserModel)
        {
            List<Claim> claims = new List<Claim>();
            claims.Add(new Claim(ClaimTypes.Name, infoUserModel.username));
            claims.Add(new Claim(ClaimTypes.Email, infoUserModel.username));
            foreach (var role in infoUserModel.user_permissions)
            {
                claims.Add(new Claim(ClaimTypes.Role, role.codename));
            }

            return claims;
        }

    }
}

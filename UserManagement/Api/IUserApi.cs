/*
 * Defines the account operations the UI uses: login, user info, password change and reset,
 * registration, deletion and logout. LogStateEvent tells listeners about login-state changes, and
 * Token exposes the current session token.
 */
using Proxy.Models;
using System;
using System.Threading.Tasks;
using UserManagement.Models;

namespace UserManagement.Api
{
    public interface IUserApi
    {

        event EventHandler<Models.LogStateChange> LogStateEvent;
        Task<string> Connect(string user, string pass);
        Task<InfoUserModel> GetInfoUser();
        Task<bool> ChangePassWord(string pass);
        Task<bool> Register(string userName, string pass);
        Task<bool> DeleteUser();
        Task<bool> SendToken(string mail);
        Task<bool> ResetPass(string pass, string token);
        Task<bool> ResetToken();
        Task<bool> LogOut();
        string Token { get; }

    }
}

using Core.API;
using Microsoft.Extensions.Logging;
using Proxy;
using Proxy.Models;
using System;
using System.Threading.Tasks;
using UserManagement.Models;

namespace UserManagement.Api
{
    /// <summary>
    /// Wraps the login and user proxies and holds the session token, which it copies into the
    /// config. Connect, DeleteUser and LogOut set the token, save it with SetConfig, and only then
    /// raise LogStateEvent. The order matters because listeners read the token again when the event
    /// fires. The other calls pass the current token to the proxies and return their results
    /// unchanged.
    /// </summary>
    public class UserApi : IUserApi
    {
        private string _token;
        private readonly ILogger _logger;
        private UserProxy _userProxy;
        private LoginProxy _loginProx;
        private IConfigService _config;

        public event EventHandler<Models.LogStateChange> LogStateEvent;

        public UserApi(ILogger<UserApi> log, UserProxy userProxy, LoginProxy login, IConfigService config)
        {

            _logger = log;
            _userProxy = userProxy;
            _loginProx = login;
            _config = config;
            // Starts from whatever token the config already holds, so calls can use it before
            // Connect runs.
            _token = _config.CurrentConfig.token;
        }
        /// <summary>
        /// Does nothing when there are no subscribers. The text argument is always "stateChange".
        /// </summary>
        protected virtual void OnLogStateChanged()
        {
            LogStateChange e = new LogStateChange("stateChange");
            LogStateEvent?.Invoke(this, e);
        }

        public string Token { get => _token; }

        public async Task<string> Connect(string user, string pass)
        {
            // Whatever Login returns, null or empty included, is stored and saved, and the event
            // fires. The auth provider then treats an empty token as anonymous.
            _token = await _loginProx.Login(user, pass);
            _config.CurrentConfig.token = _token;
            _config.SetConfig();
            OnLogStateChanged();
            return _token;
        }

        public async Task<InfoUserModel> GetInfoUser()
        {
            return await _userProxy.GetUser(_token);
        }

        public async Task<bool> ChangePassWord(string pass)
        {
            return await _userProxy.ChangePassword(_token, pass);
        }

        public async Task<bool> Register(string userName, string pass)
        {
            // Registration sends no session token.
            return await _userProxy.CreateUser(userName, pass);
        }

        /// <summary>
        /// A refused delete keeps the session; otherwise the token is cleared before the event
        /// fires, so the new state comes out anonymous.
        /// </summary>
        public async Task<bool> DeleteUser()
        {
            if (!await _userProxy.DeleteUser(_token))
                return false;
            _config.CurrentConfig.token = null;
            _config.SetConfig();
            _token = null;
            OnLogStateChanged();
            return true;
        }

        public async Task<bool> SendToken(string mail)
        {
            return await _loginProx.SendToken(mail);
        }

        public async Task<bool> ResetPass(string pass, string token)
        {
            // Uses the token passed in, not the session token. Logging in is not needed to reset a
            // password.
            return await _loginProx.ResetPass(pass, token);
        }

        public async Task<bool> ResetToken()
        {
            // Sends the current session token, which may be null after logout.
            return await _loginProx.ResetToken(_token);
        }

        public async Task<bool> LogOut()
        {
            await Task.Run(() =>
            {
                return;
            });
            // Both copies of the token are cleared before the event fires, so listeners see an
            // anonymous state.
            _config.CurrentConfig.token = null;
            _config.SetConfig();
            _token = null;
            OnLogStateChanged();
            return true;
        }
    }
}

/*
 * Handles authentication calls: logging in for a token, requesting and confirming a password
 * reset, and a token reset call. Login, SendToken and ResetPass clear the Authorization header on
 * the shared HttpClient and then post form-encoded fields. Clearing that header also removes it
 * from later requests made by other proxies on the same handler. ResetToken instead sets a
 * token-scheme header, which stays in place for later calls.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Proxy.Models;

namespace Proxy
{
    public class LoginProxy
    {
        HttpClient _client;

        public LoginProxy(HttpHandler client) {
            this._client = client.Client;
        }

        /// <summary>
        ///  Send username and password to get a token from api feed in parameter.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pass"></param> 
        /// <returns>API's token</returns>
        public async Task<string> Login(string user, string pass) {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("username", user);
            values.Add("password", pass);
            // Cleared so that a header left by an earlier call is not sent along with the
            // credentials.
            _client.DefaultRequestHeaders.Authorization = null;
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            HttpResponseMessage response = await this._client.PostAsync(ApiUrl.URL+"api-token-auth/",content);
            // A refused login or a server error gives no token.
            if (!response.IsSuccessStatusCode)
                return null;
            string result = await response.Content.ReadAsStringAsync();
            // Deserialization is case-sensitive by default, so only a JSON property named exactly
            // token fills the result; if that property is absent, null is returned.
            TokenModel model = JsonSerializer.Deserialize<TokenModel>(result);
            return model.token;
        }

        public async Task<bool> SendToken(string mail) {
            var values = new Dictionary<string, string>
            {
                { "email", mail }
            };
            _client.DefaultRequestHeaders.Authorization = null;
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            HttpResponseMessage reseult = await this._client.PostAsync(ApiUrl.URL+"reset-password/",content);
            // Writes the address, the status and the response body to the console, then returns
            // whether the status was a success.
            Console.WriteLine(ApiUrl.URL+"reset-password/");
            Console.WriteLine(reseult.StatusCode);
            Console.WriteLine(await reseult.Content.ReadAsStringAsync());
            return reseult.IsSuccessStatusCode;
        }

        public async Task<bool> ResetPass(string pass,string token) {
            var values = new Dictionary<string, string>
            {
                { "password", pass },
                {"token",token}
            };
            _client.DefaultRequestHeaders.Authorization = null;
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            HttpResponseMessage reseult = await this._client.PostAsync(ApiUrl.URL+"reset-password/confirm/",content);
            Console.WriteLine(ApiUrl.URL+"reset-password/confirm/");
            Console.WriteLine(reseult.StatusCode);
            Console.WriteLine(await reseult.Content.ReadAsStringAsync());
            return reseult.IsSuccessStatusCode;
        }

        /// <summary>
        /// Sends the token in an Authorization header of the form "token &lt;value&gt;" and reports
        /// only whether the status was a success; the header stays on the shared client afterwards.
        /// </summary>
        public async Task<bool> ResetToken(string token) {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            HttpResponseMessage reseult = await this._client.GetAsync(ApiUrl.URL+"ResetToken/");
            return reseult.IsSuccessStatusCode;
        }
    }
}

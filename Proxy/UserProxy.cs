/*
 * Sends account requests to the API's user routes and reports each outcome either as a bool taken
 * from the HTTP status or as JSON deserialized into InfoUserModel, with null standing for a
 * non-success status. Form values travel as URL-encoded bodies. Each method that takes a token
 * writes it into the client's default Authorization header before sending, and the header stays
 * there afterwards. CreateUser is the one call whose result depends on call order, since it reuses
 * whatever header an earlier call left.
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
    /// <summary>
    /// Manages accounts and permissions; the methods that take a token set it as the header, and
    /// CreateUser sends the last one set.
    /// </summary>
    public class UserProxy
    {
        /// <summary>
        /// Taken by reference from the HttpHandler, so header changes here are seen by every other
        /// holder of the same client instance.
        /// </summary>
        HttpClient _client;

        public UserProxy(HttpHandler client) {
            this._client = client.Client;
        }

        /// <summary>
        /// The same "v2/user" route is used for create (POST), grant (PUT), revoke (DELETE) and
        /// list (GET).
        /// </summary>
        public async Task<bool> AddPermission(string token,string permission,string username) {
            var values = new Dictionary<string, string>
            {
                { "username", username },
                { "perm", permission }
            };
            // The "token" scheme yields a header of the form "token <value>"; it is set before
            // sending so this request carries it.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            // Only the status matters; the response body is never read, so a 403 simply gives
            // false.
            HttpResponseMessage response = await this._client.PutAsync(ApiUrl.URL+"v2/user",content);
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }

        public async Task<bool> RemovePermission(string token,string permission,string username) {
            var values = new Dictionary<string, string>
            {
                { "username", username },
                { "perm", permission }
            };
            // Set on the client defaults, so the hand-built request below inherits it without
            // adding its own header.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            // DeleteAsync cannot carry a body, so the request is built by hand to send the form
            // with a DELETE.
            var request = new HttpRequestMessage(HttpMethod.Delete, ApiUrl.URL+"v2/user") 
            { 
            Content = content 
            };
            HttpResponseMessage response = await this._client.SendAsync(request);
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends whatever Authorization header is currently on the shared client, including none.
        /// </summary>
        public async Task<bool> CreateUser(string username,string password) {
            var values = new Dictionary<string, string>
            {
                { "username", username },
                { "password", password }
            };
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            // No header is touched here, so if no earlier call set one, the request goes out
            // unauthenticated.
            HttpResponseMessage response = await this._client.PostAsync(ApiUrl.URL+"v2/user",content);
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }

        public async Task<List<InfoUserModel>> GetAllUser(string token) {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            // Without a query or body, the listing covers whatever the server grants this token.
            HttpResponseMessage response = await this._client.GetAsync(ApiUrl.URL+"v2/user");
            if (response.IsSuccessStatusCode) {
                string content = await response.Content.ReadAsStringAsync();
                // A success body of "[]" yields an empty list, which is distinct from the null
                // returned on failure.
                List<InfoUserModel> models = JsonSerializer.Deserialize<List<InfoUserModel>>(content);
                return models;
            }
            return null;
        }

        public async Task<InfoUserModel> GetUser(string token) {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            // The path ends in the literal word "username", not the user's name; the server picks
            // the account from the token.
            HttpResponseMessage response = await this._client.GetAsync(ApiUrl.URL+"v2/user/username");
            if (response.IsSuccessStatusCode) {
                string content = await response.Content.ReadAsStringAsync();
                // A single JSON object is expected here, not an array as in GetAllUser.
                InfoUserModel model = JsonSerializer.Deserialize<InfoUserModel>(content);
                return model;
            }
            return null;
        }
        public async Task<bool> ChangePassword(string token, string password) {
            var values = new Dictionary<string, string>
            {
                { "password", password }
            };
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);
            // Same path as GetUser but with PUT; only the new password is sent, and the token
            // selects the account.
            HttpResponseMessage response = await this._client.PutAsync(ApiUrl.URL+"v2/user/username" ,content);
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }

        public async Task<bool> DeleteUser(string token) {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            // DELETE with no body on the token owner's own account, unlike RemovePermission, which
            // sends a form.
            HttpResponseMessage response = await this._client.DeleteAsync(ApiUrl.URL+"v2/user/username");
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }
    }
}

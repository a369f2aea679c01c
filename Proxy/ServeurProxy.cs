/*
 * Fetches server status from the v2/Serveur/ endpoint and deserializes the response into
 * InfoServerModels.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Proxy.Models;

namespace Proxy
{
    public class ServeurProxy
    {
        HttpClient _client;

        public ServeurProxy(HttpHandler client) {
            this._client = client.Client;
        }


        public async Task<InfoServerModels> GetInfoServer(string token) {
            // Sets the token-scheme Authorization header on the shared client; it stays set, so
            // later backup requests on the same handler send it too.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("token",token);
            HttpResponseMessage response = await this._client.GetAsync(ApiUrl.URL+"v2/Serveur/");
            if (response.IsSuccessStatusCode) {
                string content = await response.Content.ReadAsStringAsync();
                InfoServerModels models = JsonSerializer.Deserialize<InfoServerModels>(content);
                return models;
            }
            // Any non-success status yields null instead of an exception.
            return null;
        }
    }
}

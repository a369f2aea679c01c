/*
 * Calls the backup endpoints under the base URL to list backups and to rename, delete or restore
 * one by numeric id. It sends every request on the HttpClient taken from the HttpHandler it is
 * given, so it shares default headers with the other proxies built from that handler. It sets no
 * Authorization header itself, so each request carries whatever header was last set on that
 * client, or none.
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
    public class BackupProxy
    {
        HttpClient _client;

        public BackupProxy(HttpHandler client) {
            this._client = client.Client;
        }

        /// <summary>
        /// Returns the deserialized list on a success status and null on any other status, without
        /// throwing.
        /// </summary>
        public async Task<List<BackupModel>> GetSave(string token) {
            HttpResponseMessage response = await this._client.GetAsync(ApiUrl.URL+"v2/Backups/List");
            if (response.IsSuccessStatusCode) {
                string content = await response.Content.ReadAsStringAsync();
                List<BackupModel> models = JsonSerializer.Deserialize<List<BackupModel>>(content);
                return models;
            }
            return null;
        }

        public async Task<bool> SetAlias(string token, int id,string alias) {
            var values = new Dictionary<string, string>
            {
                { "name", alias }
            };
            FormUrlEncodedContent content = new FormUrlEncodedContent(values);

            // The id is appended to the path, so id 7 targets v2/Backups/7, and the new alias
            // travels as a form field named name.
            HttpResponseMessage response = await this._client.PutAsync(ApiUrl.URL+"v2/Backups/"+id,content);
            
            
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }

        public async Task<bool> DeleteSave(string token, int id) {
            HttpResponseMessage response = await this._client.DeleteAsync(ApiUrl.URL+"v2/Backups/"+id);
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }

        public async Task<bool> RestoreSave(string token, int id) {
            HttpResponseMessage response = await this._client.PostAsync(ApiUrl.URL+"v2/Backups/"+id,null);
            if (response.IsSuccessStatusCode) {
                return true;
            }
            return false;
        }
    }
}

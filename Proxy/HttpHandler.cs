/*
 * Holds a single HttpClient that each proxy takes in its constructor, so all proxies share its
 * default headers.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using Proxy.Models;

namespace Proxy
{
    public class HttpHandler 
    {
        public HttpClient Client { get; private set;}
        public HttpHandler() {
            this.Client = new HttpClient();
            }
    }
}

/*
 * Receives the login response; the lowercase property name matches the JSON key token.
 */
using System.Text.Json.Serialization;

namespace Proxy.Models
{
    public class TokenModel
    {
        public string token { get; set; }
    }
}

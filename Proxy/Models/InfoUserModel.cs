/*
 * Holds a username, a token and a permission list; both strings default to empty rather than null.
 */
using System.Collections.Generic;

namespace Proxy.Models
{
    public class InfoUserModel
    {
        public string username { get; set; } = "";
        public string Token { get; set; } = "";
        public List<UserPermission> user_permissions { get; set; }
    }
}

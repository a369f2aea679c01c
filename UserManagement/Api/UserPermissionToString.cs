/*
 * Extension that joins permission codenames, putting a space before each. For example, ["a","b"]
 * gives " a b", and an empty list gives "".
 */
using Proxy.Models;
using System.Collections.Generic;

namespace UserManagement.Api
{
    static class UserPermissionToString
    {
        public static string ListToString(this List<UserPermission> info)
        {
            string result = "";
            foreach (var item in info)
            {
                result = result + " " + item.codename;
            }
            return result;
        }
    }
}

/*
 * Holds one permission entry with a numeric id, name, codename and content_type.
 */
namespace Proxy.Models
{
    public class UserPermission
    {
        public int id { get; set; }
        public string name { get; set; }
        public string codename { get; set; }
        public int content_type { get; set; }
    }
}

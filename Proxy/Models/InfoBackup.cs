/*
 * Holds a backup's id, its creation time as text, and servname.
 */
namespace Proxy.Models
{
    public class InfoBackup
    {
        public int SaveId { get; set; }
        public string CreatedAt { get; set; }
        public string servname { get; set; }
    }
}

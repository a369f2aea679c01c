/*
 * Groups a list of InfoBackup entries under a name.
 */
using System.Collections.Generic;

namespace Proxy.Models
{
    public class InfoPlanette
    {
        public string name { get; set; }
        public List<InfoBackup> info { get; set; }
    }
}

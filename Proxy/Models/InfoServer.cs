/*
 * Groups a list of InfoPlanette entries, each holding its own backups, under a name.
 */
using System.Collections.Generic;

namespace Proxy.Models
{
    public class InfoServer
    {
        public string name { get; set; }
        public List<InfoPlanette> infoPlanettes { get; set; }
    }
}

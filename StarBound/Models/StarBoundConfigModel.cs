/*
 * Property bag for a configuration's asset directories, its storage directory and its default
 * configuration section.
 */
using System.Collections.Generic;

namespace StarBound.Models
{
    internal class StarBoundConfigModel
    {
        public List<string> assetDirectories { get; set; }
        public string storageDirectory { get; set; }
        public DefaultConfiguration defaultConfiguration { get; set; }
    }
}

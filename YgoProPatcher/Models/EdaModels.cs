/*
 * Plain data shapes for the launcher's user config JSON. EdaModels is the root and holds the lists
 * of repositories, links and servers. Newtonsoft maps each lower-case or snake_case property to
 * the JSON key of the same name, so renaming a property changes which key it reads and writes.
 */
using System.Collections.Generic;

namespace YgoProPatcher.Models
{
    public class Repos
    {
        public string url { get; set; }
        public string repo_name { get; set; }
        public string repo_path { get; set; }
        public bool has_core { get; set; }
        /// <summary>
        /// Nullable so that, when the config is written with null values ignored, an unset flag is
        /// left out of the file instead of being written as false.
        /// </summary>
        public bool? is_language { get; set; }
        public string core_path { get; set; }
        public string language { get; set; }
        public string data_path { get; set; }
        public string script_path { get; set; }
        public bool should_update { get; set; }
        public bool should_read { get; set; }
        public string lflist_path { get; set; }
    }

    public class Url
    {
        public string url { get; set; }
        public string type { get; set; }
    }

    public class Server
    {
        public string name { get; set; }
        public string address { get; set; }
        public int duelport { get; set; }
        public string roomaddress { get; set; }
        public int roomlistport { get; set; }
    }

    public class EdaModels
    {
        public List<Repos> repos { get; set; }
        public List<Url> urls { get; set; }
        public List<Server> servers { get; set; }
        public string posixPathExtension { get; set; }
    }
}

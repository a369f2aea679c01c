/*
 * Plain data shapes with public auto-properties and no logic: command entries for the instance
 * list, per-instance info and settings, workshop filters, and patch operations.
 */
using System.Collections.Generic;

namespace StarBound.Models
{
    public class AutoPatch
    {
        public string path { get; set; }
        public string value { get; set; }
        public string op { get; set; }
    }
    /// <summary>
    /// One entry per instance folder, as built by InstanceViewModels.GetInstanceList. Path holds
    /// only the folder name, and ordre is the sort key for the list.
    /// </summary>
    public class InstanceCommandModel
    {
        public string ButtonType { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public int ordre { get; set; }
    }

    public class Info
    {
        public string name { get; set; }
        public string windowTitle { get; set; }
        public int ordre { get; set; }
    }

    public class InstanceModel
    {
        public Title title { get; set; }
        public Info info { get; set; }
        public string savePath { get; set; }
        public string BackupServer { get; set; }
        public List<object> assetSources { get; set; }
    }
    public class WorkshopModel
    {
        public string type { get; set; }
        public List<string> blacklist { get; set; }
    }
}

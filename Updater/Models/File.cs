/*
 * Shape of both the remote manifest and each folder's local version.json, read through
 * Newtonsoft.Json. The updater compares version and, per Folder entry, reads Path as the match
 * key, Url, Type, Out and Clean.
 */
using System.Collections.Generic;

namespace Updater.Models
{
    public class ModelVersion
    {
        public int version { get; set; }
        public List<Folder> Folder { get; set; }
        public string UrlWindows32 { get; set; }
        public string UrlWindows64 { get; set; }
        public string UrlLinux { get; set; }
        public string UrlMac { get; set; }
    }

    public class Folder

    {
        public string Path { get; set; }
        public int version { get; set; }
        public string Url { get; set; }
        public string Type { get; set; }
        public string Out { get; set; }

        public bool OfflineInstall { get; set; }
        public bool Clean { get; set; }
    }
}

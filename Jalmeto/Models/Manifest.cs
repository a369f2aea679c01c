/*
 * Plain data classes for an app manifest with no logic. Manifest holds the launch settings and a
 * Build section. Build in turn holds a Publish target, a Directories entry, a list of
 * ExtraResource copies and a files list.
 */
using System.Collections.Generic;

namespace Jalmeto.Models
{
    public class Splashscreen
    {
        public string imageFile { get; set; }
    }

    public class Publish
    {
        public string provider { get; set; }
        public string url { get; set; }
        public string channel { get; set; }
    }

    public class Directories
    {
        public string output { get; set; }
    }

    public class ExtraResource
    {
        public string from { get; set; }
        public string to { get; set; }
        /// <summary>
        /// Optional list of patterns; null and empty are both allowed because nothing here checks
        /// it.
        /// </summary>
        public List<string> filter { get; set; }
    }

    public class Build
    {
        public Publish publish { get; set; }
        public string appId { get; set; }
        public string productName { get; set; }
        public string copyright { get; set; }
        public string buildVersion { get; set; }
        public string compression { get; set; }
        public Directories directories { get; set; }
        public List<ExtraResource> extraResources { get; set; }
        /// <summary>
        /// Typed as object so entries of any shape can be held, such as plain strings mixed with
        /// structured entries.
        /// </summary>
        public List<object> files { get; set; }
    }

    public class Manifest
    {
        public string executable { get; set; }
        public Splashscreen splashscreen { get; set; }
        public bool singleInstance { get; set; }
        public Build build { get; set; }
    }
}

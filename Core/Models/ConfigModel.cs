/*
 * Settings bag that ConfigService saves to and reads from JSON; the property names are the JSON
 * keys, so a stored value under a renamed key is not read back.
 */
using System;
using System.Collections.Generic;

namespace Core.Models
{
    public class ConfigModel
    {
        public string StarboundPath { get; set; }
        public string starboundExePath { get; set; }
        public string token { get; set; }
        public string YgoProExePath { get; set; }
       
        public string lngInterface { get; set; } = "fr";
        /// <summary>
        /// The initializers give new and deserialized instances empty dictionaries when the JSON
        /// omits these keys.
        /// </summary>
        public Dictionary<String, String> PathExe { get; set; } = new Dictionary<string, string>();
        public Dictionary<String, DateTimeOffset> UpdateDate { get;set; } = new Dictionary<string, DateTimeOffset>();
        public Boolean TransCard { get; set; }
        public Boolean TransScreen { get; set; }
        public String lastUpdate { get;set;}
        public bool AutoUpdate { get;set;}

        public DateTimeOffset LastMessag { get; set; }

        public DateTimeOffset YgoProDepotDate { get; set; }
    }
}

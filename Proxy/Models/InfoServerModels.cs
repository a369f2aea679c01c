/*
 * Receives the status JSON from ServeurProxy: memory and cpu numbers, plus a map of string keys to
 * booleans.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Proxy.Models
{
    public class InfoServerModels
    {
        public double memory { get; set; }
        public double cpu { get; set; }
        public Dictionary<string, bool> services {get; set;}
    }
}

using System;

namespace Core.Ressource
{
    public static class Url
    {
        /// <summary>
        /// Version file of the Starbound instance pack (Updater.Models.ModelVersion); the
        /// JALMETO_STARBOUND_URL environment variable points it elsewhere.
        /// </summary>
        public static string Starbound { get { return Environment.GetEnvironmentVariable("JALMETO_STARBOUND_URL") ?? "https://modpack.example/App/Starbound/version.json"; } }
    }
}

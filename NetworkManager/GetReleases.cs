/*
 * Fetches a repository's latest release from GitHub's REST API and maps the JSON reply onto
 * GithubRelease and its Asset list. Callers then read the release's update time and each asset's
 * name, node id, download URL and digest.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace NetworkManager
{
    public class Asset
    {
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("node_id")] public string NodeId { get; set; }
        [JsonProperty("browser_download_url")] public string DownloadUrl { get; set; }
        /// <summary>
        /// Written by GitHub as "sha256:&lt;hex&gt;".
        /// </summary>
        [JsonProperty("digest")] public string Digest { get; set; }
    }

    public class GithubRelease
    {
        [JsonProperty("assets")] public List<Asset> Assets { get; set; }
        [JsonProperty("updated_at")] public DateTimeOffset UpdatedAt { get; set; }
    }

    /// <summary>
    /// Reads releases through GitHub's REST API; the GITHUB_API_URL environment variable points it
    /// elsewhere.
    /// </summary>
    public static class GetReleases
    {
        /// <summary>
        /// Read on every access, so a change to GITHUB_API_URL takes effect on the next call. Paths
        /// are appended with no separator, so the base must end in a slash: a base of X/ gives
        /// X/repos/owner/repo/releases/latest.
        /// </summary>
        public static string ApiUrl { get { return Environment.GetEnvironmentVariable("GITHUB_API_URL") ?? "https://api.github.com/"; } }

        public static GithubRelease GetLatestReleaseGitAPI(string owner, string repo)
        {
            // Each call creates its own client and disposes it on return.
            using var client = new HttpClient();
            // GitHub refuses requests that carry no User-Agent.
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Jalmeto");
            client.DefaultRequestHeaders.Accept.ParseAdd("application/vnd.github+json");
            // Blocks until the reply arrives. A non-success status makes GetStringAsync throw
            // HttpRequestException, so a missing release surfaces as an exception, not as null.
            string json = client.GetStringAsync($"{ApiUrl}repos/{owner}/{repo}/releases/latest").GetAwaiter().GetResult();
            return JsonConvert.DeserializeObject<GithubRelease>(json);
        }
    }
}

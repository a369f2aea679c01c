using System;
using System.IO;
using System.Security.Cryptography;

namespace Updater
{
    public static class Verif_hash
    {
        /// <summary>
        /// True when the file's hash, by the named algorithm ("SHA256"), equals the digest; a
        /// digest may carry its algorithm as GitHub writes it ("sha256:&lt;hex&gt;").
        /// </summary>
        public static bool check(string digest, string path, string algorithm)
        {
            if (string.IsNullOrEmpty(digest))
            {
                return false;
            }
            using var hasher = (HashAlgorithm)CryptoConfig.CreateFromName(algorithm);
            using var stream = File.OpenRead(path);
            string hash = Convert.ToHexString(hasher.ComputeHash(stream));
            return string.Equals(hash, digest.Substring(digest.IndexOf(':') + 1), StringComparison.OrdinalIgnoreCase);
        }
    }
}

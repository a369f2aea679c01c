/*
 * Tests the plain helpers behind account and download jobs without the launcher context:
 * PasswordAdvisor's strength check, Verif_hash's digest comparison and Decompression's zip
 * extraction. The digest and extraction tests each work on their own temporary files.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Toolkit;
using Updater;
using Xunit;

namespace Jalmeto.Tests
{
    /// <summary>
    /// Rules the account and download jobs rest on: password strength, digest check, unpacking.
    /// </summary>
    public class UpdaterRulesTests
    {
        /// <summary>
        /// Each of the first four cases is refused, null included, and only the hyphenated
        /// mixed-case one with digits and symbols passes.
        /// </summary>
        [Theory]
        [InlineData("short1!", false)]
        [InlineData("PASSWORD123", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        [InlineData("Corde-Lune-47", true)]
        public void PasswordAdvisorRefusesShortAndCommon(string password, bool strong)
        {
            Assert.Equal(strong, PasswordAdvisor.CheckStrength(password));
        }

        [Fact]
        public void DigestMatchesOnlyTheFilesHash()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "modpack");
            // The expected digest is computed separately with SHA256 as lowercase hex, for
            // comparison with what check computes.
            string hex = Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(file))).ToLowerInvariant();

            Assert.True(Verif_hash.check("sha256:" + hex, file, "SHA256"));
            // check accepts the "sha256:" prefix or bare hex, in either letter case.
            Assert.True(Verif_hash.check(hex.ToUpperInvariant(), file, "SHA256"));
            Assert.False(Verif_hash.check("sha256:" + new string('0', 64), file, "SHA256"));
            // A null expected digest yields false rather than an exception.
            Assert.False(Verif_hash.check(null, file, "SHA256"));
            // A missing file throws instead of returning false.
            Assert.Throws<FileNotFoundException>(() => Verif_hash.check("sha256:" + hex, file + ".missing", "SHA256"));
        }

        [Fact]
        public async Task UnzipExtractsIntoFolderAndName()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string zip = Path.Combine(folder, "ModPack.zip");
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                using var writer = new StreamWriter(archive.CreateEntry("tModLoader/readme.txt").Open());
                writer.Write("pack");
            }

            // The archive extracts into folder/ModPack, so its entries nest under that name.
            await Decompression.UnzipFileAsync(zip, folder, "ModPack");

            Assert.Equal("pack", File.ReadAllText(Path.Combine(folder, "ModPack", "tModLoader", "readme.txt")));
            // A missing archive surfaces as an exception rather than being ignored.
            await Assert.ThrowsAnyAsync<Exception>(() => Decompression.UnzipFileAsync(zip + ".missing", folder, "Other"));
        }
    }
}

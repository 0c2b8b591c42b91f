// Replacement for the framework library Briraria.Platform.Fdulz.Abstractions (not served by any
// registry): the content name of a file, the SHA-256 of its bytes with its extension.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Briraria.Platform.Fdulz.Abstractions.Model
{
    public static class ShaHelper
    {
        /// <summary>Hex SHA-256 of the stream's content read from its current position, followed by the file name's extension.</summary>
        public static async Task<string> ShaName(string fileName, Stream content)
        {
            using var sha = SHA256.Create();
            var hash = await sha.ComputeHashAsync(content);
            return Convert.ToHexString(hash).ToLowerInvariant() + Path.GetExtension(fileName ?? "");
        }
    }
}

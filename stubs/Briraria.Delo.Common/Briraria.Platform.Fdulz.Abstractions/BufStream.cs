// Replacement for the framework library Briraria.Platform.Fdulz.Abstractions (not served by any
// registry): a content buffered in memory, handed to the file-exchange gateway.
using System.IO;

namespace Briraria.Platform.Fdulz.Abstractions
{
    public class BufStream : MemoryStream
    {
        public BufStream() { }

        public BufStream(byte[] buffer) : base(buffer) { }
    }
}

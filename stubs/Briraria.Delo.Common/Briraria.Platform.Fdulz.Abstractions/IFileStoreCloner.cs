// Replacement for the framework library Briraria.Platform.Fdulz.Abstractions (not served by any
// registry): copies a file into a named store of the file-exchange gateway.
using System.Threading.Tasks;

namespace Briraria.Platform.Fdulz.Abstractions
{
    public interface IFileStoreCloner
    {
        /// <summary>Copies the file at <paramref name="path"/> into the store, under <paramref name="name"/> or its own name.</summary>
        Task CloneFileAsync(string path, string name, string store);
    }
}

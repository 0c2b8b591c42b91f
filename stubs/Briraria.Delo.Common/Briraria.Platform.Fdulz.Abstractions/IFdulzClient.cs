// Replacement for the framework library Briraria.Platform.Fdulz.Abstractions (not served by any
// registry): the client of the file-exchange gateway.
using System.IO;
using System.Threading.Tasks;

namespace Briraria.Platform.Fdulz.Abstractions
{
    public interface IFdulzClient
    {
        /// <summary>Puts a file on the gateway and gives its id.</summary>
        Task<string> UploadFileAsync(Stream content, string name);

        /// <summary>Gives the content of a file on the gateway; the file is removed unless <paramref name="noDelete"/>.</summary>
        Task<Stream> DownloadFileAsync(string fileId, bool noDelete);

        /// <summary>The address of the gateway.</summary>
        Task<string> GetGateAsync();
    }
}

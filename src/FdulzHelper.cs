/*
 * Moves files between this service and the fdulz store. Static helpers add or strip the "fdulz#"
 * ID prefix. Uploads and downloads go through the IFdulzClient, which is resolved from the service
 * provider on every access. The BufStream overload instead writes into the gate directory and
 * clones the file into the "fdulz" store.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Threading.Tasks;
using Briraria.Delo.Abstractions.DI;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api
{
    public class FdulzHelper
    {
        public static string Prefix => "fdulz#";

        public static string IdWithoutPrefix(string id)
        {
            // Removes every occurrence of the prefix anywhere in the ID, not only a leading one.
            return id.Replace(Prefix, "");
        }
        public static string IdWithPrefix(string id)
        {
            // Contains matches anywhere in the ID, so "xfdulz#1" comes back unchanged.
            if (!id.Contains(Prefix))
            {
                return Prefix + id;
            }
            return id;
        }
        public IFdulzClient FdulzClient => StaticServiceProvider.GetService<IFdulzClient>();

        public async Task<string> PutFileForClientAsync(string ext, Stream content)
        {
            string fid = await FdulzClient.UploadFileAsync(content, "name." + ext);
            return fid;
        }

        public string PutFileForClient(string ext, Stream content)
        {
            // Blocks on the task, so a failed upload surfaces from Result as an
            // AggregateException.
            return PutFileForClientAsync(ext, content).Result;
        }

        public async Task<Stream> PopFileAsync(string fileID, bool nodelete = false)
        {
            Stream ret = await FdulzClient.DownloadFileAsync(fileID, nodelete);
            return ret;
        }

        public Stream PopFile(string fileID, bool nodelete = false)
        {
            return PopFileAsync(fileID, nodelete).Result;
        }

        public string Gate => FdulzClient.GetGateAsync().Result;

        public static FdulzHelper Factory() => new FdulzHelper();

        public string PutFileForClient(string ext, BufStream content)
        {
            // The ID is the GUID as 32 hex digits, then a dot and the extension, with no prefix.
            string newFileId = Guid.NewGuid().ToString("N") + "." + ext;
            string path = Path.Combine(Gate, newFileId);
            using (var stream = File.Create(path))
            {
                content.CopyTo(stream);
            }
            // The caller's stream is closed here once it has been copied.
            content.Close();
            var fDataExch = StaticServiceProvider.ServiceProvider.GetService<IFileStoreCloner>();

            fDataExch.CloneFileAsync(path, null, "fdulz").Wait();

            return newFileId;
        }
    }
}

// Stand-in for the file-exchange gateway, a server this build cannot reach: a folder on this
// machine, named by the setting Briraria:FdulzFolder. A file's id is its name in the folder.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Briraria.Platform.Fdulz.Abstractions
{
    public sealed class FolderFdulzClient : IFdulzClient
    {
        public FolderFdulzClient(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
        }

        public string Folder { get; }

        public async Task<string> UploadFileAsync(Stream content, string name)
        {
            string id = Guid.NewGuid().ToString("N") + Path.GetExtension(name);
            using var file = File.Create(Path.Combine(Folder, id));
            // The whole content is uploaded, wherever a seekable stream was left.
            if (content.CanSeek)
                content.Position = 0;
            await content.CopyToAsync(file);
            return id;
        }

        public Task<Stream> DownloadFileAsync(string fileId, bool noDelete)
        {
            string path = Path.Combine(Folder, Path.GetFileName(fileId));
            if (!File.Exists(path))
                throw new FileNotFoundException("Файл не найден на шлюзе обмена: " + fileId);
            var data = new MemoryStream(File.ReadAllBytes(path));
            if (!noDelete)
                File.Delete(path);
            return Task.FromResult<Stream>(data);
        }

        /// <summary>The gate is the folder itself: callers combine it with a file's id into a path.</summary>
        public Task<string> GetGateAsync() => Task.FromResult(Folder);
    }
}

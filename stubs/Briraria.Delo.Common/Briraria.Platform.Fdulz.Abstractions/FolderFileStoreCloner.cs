// Stand-in for the file-exchange gateway's store copier, a server this build cannot reach: each
// store is a sub-folder of a folder on this machine (the setting Briraria:FdulzFolder).
using System.IO;
using System.Threading.Tasks;

namespace Briraria.Platform.Fdulz.Abstractions
{
    public sealed class FolderFileStoreCloner : IFileStoreCloner
    {
        public FolderFileStoreCloner(string folder) { Folder = Path.GetFullPath(folder); }

        public string Folder { get; }

        public Task CloneFileAsync(string path, string name, string store)
        {
            var dir = Path.Combine(Folder, store ?? "");
            Directory.CreateDirectory(dir);
            File.Copy(path, Path.Combine(dir, name ?? Path.GetFileName(path)), true);
            return Task.CompletedTask;
        }
    }
}

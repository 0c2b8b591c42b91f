// Replacement for the framework library Briraria.Delo.ContentStorage (not served by any
// registry): content storages over this machine's file system and over the database.
using System;
using System.Collections.Generic;
using System.IO;
using Briraria.Delo.Common;

namespace Briraria.Delo.ContentStorage
{
    /// <summary>Contents kept as files under a folder; an id is a path relative to it ('\' or '/').</summary>
    public class FileSystemContentsStorage : IContentStorage
    {
        public FileSystemContentsStorage(string folder)
        {
            Folder = Path.GetFullPath(folder);
        }

        public string Folder { get; }

        /// <summary>The file of an id under the folder; an id leaving the folder is refused.</summary>
        public string PathOf(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw AppTrace.Err("Не задан идентификатор содержимого.");
            var rel = id.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
            var full = Path.GetFullPath(Path.Combine(Folder, rel));
            if (!full.StartsWith(Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw AppTrace.Err("Недопустимый путь к содержимому {0}.", id);
            return full;
        }

        public Stream GetStream(string id) => new FileStream(PathOf(id), FileMode.Open, FileAccess.Read, FileShare.Read);

        public void ReadToStream(string id, Stream destination)
        {
            using var s = GetStream(id);
            s.CopyTo(destination);
        }

        public void WriteFromStream(Stream source, string ext, string id)
        {
            var path = PathOf(id);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var f = new FileStream(path, FileMode.Create, FileAccess.Write);
            source.CopyTo(f);
        }

        public void CopyContents(string sourceId, string targetId)
        {
            var target = PathOf(targetId);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(PathOf(sourceId), target, true);
        }

        public void MoveContents(string sourceId, string targetId)
        {
            var target = PathOf(targetId);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Move(PathOf(sourceId), target, true);
        }

        public void Delete(string id)
        {
            var path = PathOf(id);
            if (File.Exists(path))
                File.Delete(path);
        }
    }

    /// <summary>Contents kept in the database, table FILE_CONTENTS (ID, CONTENTS).</summary>
    public class DbContentsStorage : IContentStorage
    {
        private static IHead Head => WorkContext.Current.Head;

        private static Dictionary<string, object> Args(params object[] pairs)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                d[(string)pairs[i]] = pairs[i + 1];
            return d;
        }

        public Stream GetStream(string id)
        {
            var bytes = ContentStorageFactory.Scalar("SELECT CONTENTS FROM FILE_CONTENTS WHERE ID = @id", Args("id", id)) as byte[]
                ?? throw AppTrace.Err("Содержимое {0} не найдено.", id);
            return new MemoryStream(bytes, false);
        }

        public void ReadToStream(string id, Stream destination)
        {
            using var s = GetStream(id);
            s.CopyTo(destination);
        }

        public void WriteFromStream(Stream source, string ext, string id)
        {
            var ms = new MemoryStream();
            source.CopyTo(ms);
            Head.NonQuery("INSERT INTO FILE_CONTENTS (ID, CONTENTS) VALUES (@id, @c) ON CONFLICT (ID) DO UPDATE SET CONTENTS = EXCLUDED.CONTENTS",
                Args("id", id, "c", ms.ToArray()));
        }

        public void CopyContents(string sourceId, string targetId) =>
            Head.NonQuery("INSERT INTO FILE_CONTENTS (ID, CONTENTS) SELECT @t, CONTENTS FROM FILE_CONTENTS WHERE ID = @s ON CONFLICT (ID) DO UPDATE SET CONTENTS = EXCLUDED.CONTENTS",
                Args("s", sourceId, "t", targetId));

        public void MoveContents(string sourceId, string targetId)
        {
            CopyContents(sourceId, targetId);
            Delete(sourceId);
        }

        public void Delete(string id) => Head.NonQuery("DELETE FROM FILE_CONTENTS WHERE ID = @id", Args("id", id));
    }
}

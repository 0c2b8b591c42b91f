/*
 * Stores and serves content as files under the directory named by the "root" parameter. Reads open
 * Root/path/id read-only and copy it into the caller's stream; writes save the source under a new
 * GUID name keeping the referenced file's extension, then record it through SaveLink.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.ContentStorage
{
    class LibFiSt:Lib
    {
        public string Root => Parm("root");

        public override Stream GetStream(string path, string id)
        {
            // A null path becomes empty, so the file is looked up directly under Root.
            string fileName = Path.Combine(Root, path??"", id);
            return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public override async Task<string> ReadStream(string path, string id, Stream destination)
        {
            using (var s = GetStream(path, id))
            {
                s.CopyTo(destination);
            }
            
            return await Task.FromResult("ok");
        }

        public override LIB_FILELINK_Entity WriteStream(long id, Stream source)
        {
            string fileName = new REF_FILE_Ref(id).Entity.NAME;
            // For NAME "report.pdf" this gives 32 hex digits plus ".pdf"; CreateNew below throws
            // rather than overwrite an existing file.
            string originalNewName = Path.ChangeExtension(Guid.NewGuid().ToString("N"), Path.GetExtension(fileName));
            string fs = Path.Combine(Root, originalNewName);


            using (FileStream fileStream = new FileStream(fs, FileMode.CreateNew, FileAccess.Write))
            {
                source.CopyTo(fileStream);
                // The caller's source stream is closed here and cannot be reused.
                source.Close();
            }

            // The link stores the name relative to Root, not the full path.
            return SaveLink(RefFileHelper.GetExtension(fileName), null, originalNewName);
        }
    }
}

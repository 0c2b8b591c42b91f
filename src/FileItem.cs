/*
 * Describes a stored file by key, name, optional size and a new flag, deriving its extension from
 * the name.
 */
using System.IO;

namespace Briraria.Delo96.Api
{
    public class FileItem
    {
        public long Isn { get; set; }

        public string Ext
        {
            // Includes the leading dot, such as ".pdf".
            get { return Path.GetExtension(this.Name); }
        }

        public int? Size { get; set; }

        public string Name { get; set; }

        public bool isNew { get; set; }
    }
}

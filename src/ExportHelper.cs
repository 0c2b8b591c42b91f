/*
 * Builds a file name for tempFolder that fits in 128 characters and matches no existing file,
 * trimming the name or extension and appending "_1", "_2" and so on until File.Exists returns
 * false.
 */
using System.IO;

namespace Briraria.Delo96.Api
{
    public class ExportHelper
    {
        public static string CheckFileExists(string tempFolder, string name, string ext)
        {
            int index = 1;
            string version = string.Empty;

            // Shared by both local functions, so changeExt trims the extension against the name
            // length that changeLongName last kept.
            int namelength = name.Length > 20 ? 20 : name.Length;

            void correct()
            {
                name = changeLongName();
                ext = changeExt();
            }

            string changeExt()
            {
                var avSize = 128 - namelength - version.Length;
                if (ext.Length <= avSize)
                {
                    return ext;
                }
                return ext.Substring(0, avSize);
            }

            string changeLongName()
            {
                if ((name + version + ext).Length > 128)
                {
                    namelength = name.Length > 20 ? 20 : name.Length;
                    if (ext.Length <= 128 - version.Length - namelength)
                    {
                        // Example: a 200-character name with ".pdf" is cut to 124 characters, then
                        // to 122 once version becomes "_1", because name keeps its trimmed value
                        // between iterations.
                        namelength = 128 - (version + ext).Length;
                    }
                    return name.Substring(0, namelength);
                }
                return name;
            }
            correct();
            while (File.Exists(Path.Combine(tempFolder, name + version + ext)))
            {
                version = "_" + index;
                index++;
                correct();
            }
            return name + version + ext;
        }
    }
}

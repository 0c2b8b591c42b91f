// Stand-in for System.DirectoryServices.ActiveDirectory (Windows only): the current domain is
// the default domain of the LDIF directory (see System.DirectoryServices.LdifDirectory); its
// name is the dotted form of its distinguished name ("DC=corp,DC=example" is "corp.example").
using System;
using System.Linq;

namespace System.DirectoryServices.ActiveDirectory
{
    public class Domain
    {
        private Domain(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Domain GetCurrentDomain()
        {
            var dn = new DirectoryEntry().Properties["distinguishedName"].Value?.ToString() ?? "";
            return new Domain(string.Join(".", dn.Split(',').Select(p => p.Trim())
                .Where(p => p.StartsWith("DC=", StringComparison.OrdinalIgnoreCase)).Select(p => p.Substring(3))));
        }
    }
}

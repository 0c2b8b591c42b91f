// Stand-in for Active Directory (System.DirectoryServices, Windows only), which this build
// cannot reach: the directory is an LDIF file named by the setting Briraria:DirectoryLdif
// (a path, relative to the program's folder when not absolute). Each entry of the file is an
// object of the directory: its "dn:" line is its distinguished name, the other lines its
// attributes ("name: value", "name:: base64", a line starting with a space continues the one
// before). Without the setting, or without the file, the directory is not reachable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Briraria.Delo.Abstractions.DI;
using Microsoft.Extensions.Configuration;

namespace System.DirectoryServices
{
    /// <summary>One object of the directory: its distinguished name and attributes.</summary>
    internal sealed class LdifEntry
    {
        public string Dn { get; init; }
        public Dictionary<string, List<object>> Attributes { get; } = new(StringComparer.OrdinalIgnoreCase);

        public IEnumerable<string> ObjectClasses =>
            Attributes.TryGetValue("objectClass", out var v) ? v.Select(o => o.ToString()) : Enumerable.Empty<string>();
    }

    /// <summary>The directory read from the LDIF file.</summary>
    internal static class LdifDirectory
    {
        public const string Setting = "Briraria:DirectoryLdif";

        /// <summary>The entries of the file, read at each bind so that a changed file is seen.</summary>
        public static List<LdifEntry> Load()
        {
            var cfg = StaticServiceProvider.GetService<IConfiguration>();
            string path = cfg?[Setting];
            if (string.IsNullOrWhiteSpace(path))
                throw new COMException("The server is not operational. (" + Setting + " is not set)", unchecked((int)0x8007203A));
            if (!Path.IsPathRooted(path))
                path = Path.Combine(AppContext.BaseDirectory, path);
            if (!File.Exists(path))
                throw new COMException("The server is not operational. (" + path + ")", unchecked((int)0x8007203A));
            return Parse(File.ReadAllLines(path));
        }

        public static List<LdifEntry> Parse(IEnumerable<string> rawLines)
        {
            // Continuation lines (starting with one space) are joined to the line before.
            var lines = new List<string>();
            foreach (var raw in rawLines)
            {
                if (raw.StartsWith(" ") && lines.Count > 0 && lines[^1].Length > 0)
                    lines[^1] += raw.Substring(1);
                else
                    lines.Add(raw);
            }
            var result = new List<LdifEntry>();
            LdifEntry current = null;
            foreach (var line in lines)
            {
                if (line.StartsWith("#"))
                    continue;
                if (line.Trim().Length == 0)
                {
                    current = null;
                    continue;
                }
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = line.Substring(0, colon).Trim();
                string value;
                if (colon + 1 < line.Length && line[colon + 1] == ':')
                    value = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(colon + 2).Trim()));
                else
                    value = line.Substring(colon + 1).Trim();
                if (name.Equals("version", StringComparison.OrdinalIgnoreCase) && current == null)
                    continue;
                if (name.Equals("dn", StringComparison.OrdinalIgnoreCase))
                {
                    current = new LdifEntry { Dn = NormalizeDn(value) };
                    current.Attributes["distinguishedName"] = new List<object> { current.Dn };
                    result.Add(current);
                    continue;
                }
                if (current == null)
                    continue;
                if (!current.Attributes.TryGetValue(name, out var list))
                    current.Attributes[name] = list = new List<object>();
                list.Add(value);
            }
            return result;
        }

        /// <summary>A distinguished name without the spaces around its separators.</summary>
        public static string NormalizeDn(string dn) =>
            dn == null ? "" : string.Join(",", dn.Split(',').Select(p => string.Join("=", p.Split('=').Select(s => s.Trim()))));

        /// <summary>Whether <paramref name="dn"/> is <paramref name="baseDn"/> or lies under it.</summary>
        public static bool IsUnder(string dn, string baseDn)
        {
            if (baseDn.Length == 0)
                return true;
            return dn.Equals(baseDn, StringComparison.OrdinalIgnoreCase)
                || dn.EndsWith("," + baseDn, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The distinguished name of the default domain: the first domain object of the file.</summary>
        public static string DefaultNamingContext(List<LdifEntry> entries)
        {
            var domain = entries.FirstOrDefault(e => e.ObjectClasses.Any(c => c.Equals("domainDNS", StringComparison.OrdinalIgnoreCase) || c.Equals("domain", StringComparison.OrdinalIgnoreCase)));
            if (domain == null)
                throw new COMException("The specified domain either does not exist or could not be contacted.", unchecked((int)0x8007054B));
            return domain.Dn;
        }

        /// <summary>The distinguished name an ADsPath binds to: "LDAP://[server/]DN"; "LDAP://" or no
        /// path bind the default domain; "GC:" the whole directory.</summary>
        public static string DnOfPath(string path, List<LdifEntry> entries)
        {
            if (string.IsNullOrEmpty(path))
                return DefaultNamingContext(entries);
            if (path.StartsWith("GC:", StringComparison.OrdinalIgnoreCase))
                return "";
            string rest = path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? path.Substring(7) : path;
            int slash = rest.IndexOf('/');
            if (slash >= 0)
                rest = rest.Substring(slash + 1);
            if (rest.Length == 0)
                return DefaultNamingContext(entries);
            if (rest.Equals("RootDSE", StringComparison.OrdinalIgnoreCase))
                return "RootDSE";
            return NormalizeDn(rest);
        }
    }
}

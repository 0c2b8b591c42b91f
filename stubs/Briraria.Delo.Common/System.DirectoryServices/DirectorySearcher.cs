// Stand-in for System.DirectoryServices (Windows only): a search of the objects under the bound
// one (subtree), in the LDIF directory of LdifDirectory, by an LDAP filter (RFC 4515): "&", "|",
// "!", "attr=value" with "*" wildcards and "\XX" escapes, "attr=*" for presence. Names and
// values compare without regard to case, as in Active Directory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace System.DirectoryServices
{
    public class DirectorySearcher : IDisposable
    {
        public DirectorySearcher()
        {
        }

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            SearchRoot = searchRoot;
        }

        public DirectoryEntry SearchRoot { get; set; }

        public string Filter { get; set; } = "(objectClass=*)";

        public SearchResult FindOne() => Search().FirstOrDefault();

        public SearchResultCollection FindAll() => new SearchResultCollection(Search().ToList());

        private IEnumerable<SearchResult> Search()
        {
            var root = SearchRoot ?? new DirectoryEntry();
            var entries = root.Entries;
            string baseDn = root.Dn;
            if (baseDn.Length > 0 && !entries.Any(e => e.Dn.Equals(baseDn, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("A referral was returned from the server. (" + baseDn + ")", unchecked((int)0x8007202B));
            var filter = LdapFilter.Parse(Filter);
            return entries
                .Where(e => LdifDirectory.IsUnder(e.Dn, baseDn) && filter(e))
                .Select(e => new SearchResult(e, entries));
        }

        /// <summary>
        /// An empty body in this stub, unlike System.DirectoryServices, where disposing the
        /// searcher releases its underlying resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SearchResult
    {
        private readonly LdifEntry _entry;
        private readonly List<LdifEntry> _entries;

        internal SearchResult(LdifEntry entry, List<LdifEntry> entries)
        {
            _entry = entry;
            _entries = entries;
        }

        public string Path => "LDAP://" + _entry.Dn;

        public DirectoryEntry GetDirectoryEntry() => new DirectoryEntry(_entry, _entries);
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        private readonly List<SearchResult> _results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            _results = results;
        }

        public int Count => _results.Count;

        public SearchResult this[int index] => _results[index];

        public IEnumerator GetEnumerator() => _results.GetEnumerator();

        /// <summary>
        /// Does nothing here, unlike the library, where disposing a SearchResultCollection frees
        /// the unmanaged search handle behind the results.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>An LDAP filter turned into a test of an entry.</summary>
    internal static class LdapFilter
    {
        public static Func<LdifEntry, bool> Parse(string filter)
        {
            string text = (filter ?? "").Trim();
            if (text.Length == 0)
                return e => true;
            if (!text.StartsWith("("))
                text = "(" + text + ")";
            int pos = 0;
            var result = ParseItem(text, ref pos);
            if (pos != text.Length)
                throw new ArgumentException("The search filter is invalid: " + filter);
            return result;
        }

        private static Func<LdifEntry, bool> ParseItem(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            if (pos >= s.Length || s[pos] != '(')
                throw new ArgumentException("The search filter is invalid: " + s);
            pos++;
            Func<LdifEntry, bool> result;
            char op = s[pos];
            if (op == '&' || op == '|' || op == '!')
            {
                pos++;
                var parts = new List<Func<LdifEntry, bool>>();
                while (true)
                {
                    while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
                    if (pos >= s.Length || s[pos] != '(')
                        break;
                    parts.Add(ParseItem(s, ref pos));
                }
                if (op == '&')
                    result = e => parts.All(p => p(e));
                else if (op == '|')
                    result = e => parts.Any(p => p(e));
                else
                {
                    if (parts.Count != 1)
                        throw new ArgumentException("The search filter is invalid: " + s);
                    result = e => !parts[0](e);
                }
            }
            else
            {
                int end = s.IndexOf(')', pos);
                if (end < 0)
                    throw new ArgumentException("The search filter is invalid: " + s);
                result = Simple(s.Substring(pos, end - pos));
                pos = end;
            }
            if (pos >= s.Length || s[pos] != ')')
                throw new ArgumentException("The search filter is invalid: " + s);
            pos++;
            return result;
        }

        private static Func<LdifEntry, bool> Simple(string item)
        {
            int eq = item.IndexOf('=');
            if (eq <= 0)
                throw new ArgumentException("The search filter is invalid: (" + item + ")");
            // The operators ">=", "<=" and "~=" lose their sign here, so such an item becomes an
            // equality or wildcard test. In Active Directory they compare by order and
            // approximation instead.
            string attr = item.Substring(0, eq).TrimEnd('~', '>', '<').Trim();
            string value = item.Substring(eq + 1);
            if (value == "*")
                return e => e.Attributes.TryGetValue(attr, out var v) && v.Count > 0;
            // Each part between wildcards is unescaped and matched literally.
            var pattern = "^" + string.Join(".*", value.Split('*').Select(p => Regex.Escape(Unescape(p)))) + "$";
            var regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            return e => e.Attributes.TryGetValue(attr, out var v) && v.Any(x => regex.IsMatch(x?.ToString() ?? ""));
        }

        private static string Unescape(string value)
        {
            var bytes = new List<byte>();
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 2 < value.Length
                    && int.TryParse(value.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int b))
                {
                    bytes.Add((byte)b);
                    i += 2;
                    continue;
                }
                if (bytes.Count > 0)
                {
                    sb.Append(Encoding.UTF8.GetString(bytes.ToArray()));
                    bytes.Clear();
                }
                sb.Append(value[i]);
            }
            if (bytes.Count > 0)
                sb.Append(Encoding.UTF8.GetString(bytes.ToArray()));
            return sb.ToString();
        }
    }
}

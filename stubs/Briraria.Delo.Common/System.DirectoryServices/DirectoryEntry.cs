// Stand-in for System.DirectoryServices (Windows only): an object of the directory read from
// the LDIF file of LdifDirectory, bound by its ADsPath ("LDAP://DN", "LDAP://" for the default
// domain, "LDAP://RootDSE", "GC:"). Binding to a name the directory has not is an error, as on
// a real server, when its properties or children are read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        private LdifEntry _entry;
        private List<LdifEntry> _entries;
        private string _dn;

        /// <summary>Binds the default domain.</summary>
        public DirectoryEntry() : this(null)
        {
        }

        public DirectoryEntry(string path)
        {
            Path = path ?? "";
        }

        internal DirectoryEntry(LdifEntry entry, List<LdifEntry> entries)
        {
            _entry = entry;
            _entries = entries;
            _dn = entry.Dn;
            Path = "LDAP://" + entry.Dn;
        }

        public string Path { get; }

        public string Name => Dn.Split(',')[0];

        /// <summary>The entries of the directory this object was bound in.</summary>
        internal List<LdifEntry> Entries => _entries ??= LdifDirectory.Load();

        /// <summary>The distinguished name bound ("" for the whole directory).</summary>
        internal string Dn => _dn ??= LdifDirectory.DnOfPath(Path, Entries);

        private LdifEntry Entry
        {
            get
            {
                if (_entry != null)
                    return _entry;
                if (Dn == "RootDSE")
                {
                    string dnc = LdifDirectory.DefaultNamingContext(Entries);
                    _entry = new LdifEntry { Dn = "" };
                    _entry.Attributes["defaultNamingContext"] = new List<object> { dnc };
                    _entry.Attributes["configurationNamingContext"] = new List<object> { "CN=Configuration," + dnc };
                    return _entry;
                }
                if (Dn.Length == 0)
                    return _entry = new LdifEntry { Dn = "" };
                _entry = Entries.FirstOrDefault(e => e.Dn.Equals(Dn, StringComparison.OrdinalIgnoreCase))
                    ?? throw new COMException("There is no such object on the server.", unchecked((int)0x80072030));
                return _entry;
            }
        }

        public PropertyCollection Properties => new PropertyCollection(Entry);

        /// <summary>The objects right under this one.</summary>
        public DirectoryEntries Children
        {
            get
            {
                var self = Entry;
                string dn = Dn == "RootDSE" ? "" : Dn;
                var entries = Entries;
                var children = entries.Where(e => e.Dn.Length > 0 && !e.Dn.Equals(dn, StringComparison.OrdinalIgnoreCase)
                    && LdifDirectory.IsUnder(e.Dn, dn) && ParentOf(e.Dn, entries).Equals(dn, StringComparison.OrdinalIgnoreCase));
                return new DirectoryEntries(children.Select(e => new DirectoryEntry(e, entries)).ToList());
            }
        }

        /// <summary>The parent of a name: the next name up, or "" at the top of the file.</summary>
        private static string ParentOf(string dn, List<LdifEntry> entries)
        {
            int comma = dn.IndexOf(',');
            string parent = comma < 0 ? "" : dn.Substring(comma + 1);
            return entries.Any(e => e.Dn.Equals(parent, StringComparison.OrdinalIgnoreCase)) ? parent : "";
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The attributes of an object by name.</summary>
    public class PropertyCollection : IEnumerable
    {
        private readonly LdifEntry _entry;

        internal PropertyCollection(LdifEntry entry)
        {
            _entry = entry;
        }

        public PropertyValueCollection this[string propertyName] =>
            new PropertyValueCollection(propertyName,
                _entry.Attributes.TryGetValue(propertyName, out var v) ? v : new List<object>());

        public bool Contains(string propertyName) => _entry.Attributes.ContainsKey(propertyName);

        public int Count => _entry.Attributes.Count;

        public IEnumerator GetEnumerator() =>
            _entry.Attributes.Select(kv => new PropertyValueCollection(kv.Key, kv.Value)).GetEnumerator();
    }

    /// <summary>The values of one attribute; Value is the only value, or null when there is none.</summary>
    public class PropertyValueCollection : IEnumerable
    {
        private readonly List<object> _values;

        internal PropertyValueCollection(string name, List<object> values)
        {
            PropertyName = name;
            _values = values;
        }

        public string PropertyName { get; }

        public object Value => _values.Count == 0 ? null : _values.Count == 1 ? _values[0] : _values.ToArray();

        public int Count => _values.Count;

        public object this[int index] => _values[index];

        public IEnumerator GetEnumerator() => _values.GetEnumerator();
    }

    public class DirectoryEntries : IEnumerable
    {
        private readonly List<DirectoryEntry> _children;

        internal DirectoryEntries(List<DirectoryEntry> children)
        {
            _children = children;
        }

        public IEnumerator GetEnumerator() => _children.GetEnumerator();
    }
}

// Replacement for the framework library Briraria.Delo.Platform.Storage.Services (not served by
// any registry): the storage libraries as the cache keeps them.
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Platform.Storage.Model;

namespace Briraria.Delo.Platform.Storage.Services.Caching.Model
{
    public class LibLibrary
    {
        public LibLibrary(IEnumerable<ILibLibrary> libraries)
        {
            Libraries = libraries.ToList();
            LibrariesParamsByName = Libraries
                .Where(l => l.Name != null)
                .GroupBy(l => l.Name)
                .ToDictionary(g => g.Key,
                    g => (IReadOnlyDictionary<string, string>)g.First().LibParams
                        .Where(p => p.ParamName != null)
                        .GroupBy(p => p.ParamName)
                        .ToDictionary(p => p.Key, p => p.First().ParamValue));
        }

        public IReadOnlyList<ILibLibrary> Libraries { get; }

        /// <summary>The parameters (PARAM_NAME → PARAM_VALUE) of each library by its name.</summary>
        public IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> LibrariesParamsByName { get; }
    }

    /// <summary>A row of LIB_LIBRARY with its parameters.</summary>
    public class LibLibraryRow : ILibLibrary
    {
        public long? IsnLibrary { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<LibParamRow> Params { get; } = new();
        public IReadOnlyList<ILibParam> LibParams => Params;
    }

    /// <summary>A row of LIB_PARAM.</summary>
    public class LibParamRow : ILibParam
    {
        public long? IsnLibParam { get; set; }
        public long? IsnLibrary { get; set; }
        public string ParamName { get; set; }
        public string ParamValue { get; set; }
    }
}

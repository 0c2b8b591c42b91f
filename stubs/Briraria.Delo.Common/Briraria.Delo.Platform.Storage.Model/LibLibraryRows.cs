// Replacement for the framework library Briraria.Delo.Platform.Storage (not served by any
// registry): the storage libraries (table LIB_LIBRARY) with their parameters (LIB_PARAM).
using System.Collections.Generic;

namespace Briraria.Delo.Platform.Storage.Model
{
    public interface ILibParam : IKeyedEntity
    {
        long? IsnLibParam { get; }
        long? IsnLibrary { get; }
        string ParamName { get; }
        string ParamValue { get; }
    }

    public interface ILibLibrary : IKeyedEntity
    {
        long? IsnLibrary { get; }
        string Name { get; }
        string Description { get; }
        /// <summary>The library's rows of LIB_PARAM.</summary>
        IReadOnlyList<ILibParam> LibParams { get; }
    }
}

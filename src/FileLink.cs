using System.IO;
using System.Threading.Tasks;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.ContentStorage;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api;

/// <summary>
/// Entry points for reading and writing attached-file content through the storage library chosen
/// for each file link.
/// </summary>
public static class FileLink
{
    public static Stream? GetStream(REF_FILE_Entity? rf)
    {
        // The stored link gives the library and the location; the full key is its PATH followed by
        // its ID, and a library of contents keeps the content under the link's key.
        var rflink = EntityHelper.Load<LIB_FILELINK_Entity>(new LIB_FILELINK_Ref(rf.ISN_FILELINK.Value));
        var providerLib = new Libraries().Library(rflink.ISN_LIBRARY);
        var stream = providerLib.GetStream(rflink.PATH + rflink.ID, rf.ISN_FILELINK.ToString());
        return stream;
    }

    public static Task<string?> ReadToStream(REF_FILE_Entity? rf, Stream output)
    {
        var rflink = EntityHelper.Load<LIB_FILELINK_Entity>(new LIB_FILELINK_Ref(rf.ISN_FILELINK.Value));
        var providerLib = new Libraries().Library(rflink.ISN_LIBRARY);
        return providerLib.ReadStream(rflink.PATH + rflink.ID, rf.ISN_FILELINK.ToString(), output);
    }

    public static LIB_FILELINK_Entity WriteFromStream(REF_FILE_Entity? rf, Stream? stream)
    {
        // New content always goes to the library currently configured, not to the one that holds
        // any earlier link.
        var library = GetCurrentLibrary();
        return library.WriteStream(rf.ISN_REF_FILE, stream);
    }

    private static ILib GetCurrentLibrary()
    {
        var config = new FilesStorageConfig(null, true, null);
        var cfg = config.Setting;
        var lib_key = cfg.LibraryName;
        
        // EdmsParm (upper-cased by FilesStorageConfig) takes priority over LibraryName: the two
        // GRStorage values name their libraries, "STORAGE" maps to GRStorage2, and any other value
        // falls back to LibraryName.
        switch (cfg.EdmsParm)
        {
            case "GRSTORAGE14":
                lib_key = "GRStorage14";
                break;
            case "GRSTORAGE11":
                lib_key = "GRStorage11";
                break;
            default:
                lib_key = cfg.EdmsParm == "STORAGE" ? "GRStorage2" : cfg.LibraryName;
                break;
        }
        var library = new Libraries().Library(lib_key);
        return library;
    }
}

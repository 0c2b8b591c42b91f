// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the four states an entity goes through between load and save. The code names each state
// under several names; every name of one state has the same value.
namespace Briraria.Delo.Common
{
    public enum EntityStateEnum
    {
        /// <summary>Loaded and not changed since.</summary>
        Unmodified = 0,
        Unchanged = Unmodified, NotModified = Unmodified, Notchanged = Unmodified, Original = Unmodified,
        RsUnchanged = Unmodified, Normal = Unmodified, None = Unmodified, Existed = Unmodified,
        Ready = Unmodified, Invisible = Unmodified, Undefined = Unmodified,

        /// <summary>Created here, not yet in the database.</summary>
        New = 1,
        Added = New, Add = New, ADDED = New, Create = New, Created = New, Inserted = New,
        Insert = New, INSERTED = New, Adding = New,

        /// <summary>Loaded, then changed.</summary>
        Modified = 2,
        Modify = Modified, MODIFIED = Modified, Updated = Modified, Upd = Modified, Edit = Modified,
        Edited = Modified, Changed = Modified, Proposed = Modified,

        /// <summary>Marked for deletion.</summary>
        Deleted = 3,
        Del = Deleted, Delete = Deleted, DELETED = Deleted, Remove = Deleted, Removed = Deleted,
        ToDelete = Deleted, Deleting = Deleted,
    }
}

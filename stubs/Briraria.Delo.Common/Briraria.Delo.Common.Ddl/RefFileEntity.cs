// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// the data-dictionary names of the file reference (REF_FILE) fields, as passed to IsDirty,
// SetVal and SetDefaultVal.
namespace Briraria.Delo.Common.Ddl
{
    public static class RefFileEntity
    {
        /// <summary>Field (column) names of REF_FILE.</summary>
        public static class Names
        {
            public const string KIND_DOC = "KIND_DOC";
            public const string SECURLEVEL = "SECURLEVEL";
            public const string LOCK_FLAG = "LOCK_FLAG";
            public const string DONTDEL_FLAG = "DONTDEL_FLAG";
            public const string IS_HIDDEN = "IS_HIDDEN";
            public const string APPLY_EDS = "APPLY_EDS";
            public const string SEND_ENABLED = "SEND_ENABLED";
        }
    }
}

/*
 * Defines the file-link reference and entity, whose properties read slots 2 to 6 of the base value
 * array and write through SetVal. Each link carries the key of a library, exposed as
 * LIB_LIBRARY_Ref. OwnerRef stays null, so the library is reachable from a link without being
 * reported as its owner.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class LIB_FILELINK_Ref : EntityLongRef<LIB_FILELINK_Entity>
    {
        public LIB_FILELINK_Ref(long ISN_FILELINK) : base(ISN_FILELINK)
        {
        }

        public long ISN_FILELINK => this.Value;
    }

    [Serializable]
    public class LIB_FILELINK_Entity : EntityBase
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new LIB_FILELINK_Ref(this.ISN_FILELINK);
            }
        }

        public LIB_LIBRARY_Ref LIB_LIBRARY_Ref
        {
            get
            {
                // Built unconditionally from the non-nullable ISN_LIBRARY, so this never returns
                // null.
                return new LIB_LIBRARY_Ref(this.ISN_LIBRARY);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                return null;
            }
        }

        public long ISN_FILELINK
        {
            get => (long)this._values[(int)Fld.ISN_FILELINK];
            set => this.SetVal((int)Fld.ISN_FILELINK, value);
        }

        public long ISN_LIBRARY
        {
            get => (long)this._values[(int)Fld.ISN_LIBRARY];
            set => this.SetVal((int)Fld.ISN_LIBRARY, value);
        }

        /// <summary>
        /// PATH, ID and FILE_EXTENSION are plain string casts, so a null slot reads back as null
        /// instead of throwing.
        /// </summary>
        public string PATH
        {
            get => (string)this._values[(int)Fld.PATH];
            set => this.SetVal((int)Fld.PATH, value);
        }

        public string ID
        {
            get => (string)this._values[(int)Fld.ID];
            set => this.SetVal((int)Fld.ID, value);
        }

        public string FILE_EXTENSION
        {
            get => (string)this._values[(int)Fld.FILE_EXTENSION];
            set => this.SetVal((int)Fld.FILE_EXTENSION, value);
        }

        private enum Fld
        {
            ISN_FILELINK = 2,
            ISN_LIBRARY = 3,
            PATH = 4,
            ID = 5,
            FILE_EXTENSION = 6,
        }
    }
}

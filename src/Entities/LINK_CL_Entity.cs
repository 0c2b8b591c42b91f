/*
 * Defines the link classifier reference and entity. The entity extends ClassifEntity and takes its
 * key ISN_LCLASSIF from that base rather than declaring it. Its own fields start at slot 8 of the
 * value array. PARE_LINK_Ref points back into the same classifier through ISN_PARE_LINK.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class LINK_CL_Ref : EntityLongRef<LINK_CL_Entity>
    {
        public LINK_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF => this.Value;
    }

    [Serializable]
    public class LINK_CL_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref
        {
            get
            {
                return new LINK_CL_Ref(this.ISN_LCLASSIF);
            }
        }

        public LINK_CL_Ref PARE_LINK_Ref
        {
            get
            {
                // There is no zero or null check: a reference is returned for whatever
                // ISN_PARE_LINK holds, and a null slot makes that getter throw.
                return new LINK_CL_Ref(this.ISN_PARE_LINK);
            }
        }

        public override EntityBaseRef OwnerRef
        {
            get
            {
                // Classifier entries report no owner; the parent link is exposed only through
                // PARE_LINK_Ref.
                return null;
            }
        }

        public int? LINK_TYPE
        {
            get => (int?)this._values[(int)Fld.LINK_TYPE];
            set => this.SetVal((int)Fld.LINK_TYPE, value);
        }

        public int? LINK_DIR
        {
            get => (int?)this._values[(int)Fld.LINK_DIR];
            set => this.SetVal((int)Fld.LINK_DIR, value);
        }

        public string LINK_INDEX
        {
            get => (string)this._values[(int)Fld.LINK_INDEX];
            set => this.SetVal((int)Fld.LINK_INDEX, value);
        }

        public long ISN_PARE_LINK
        {
            get => (long)this._values[(int)Fld.ISN_PARE_LINK];
            set => this.SetVal((int)Fld.ISN_PARE_LINK, value);
        }

        /// <summary>
        /// TRANSPARENT is a plain int, so unlike LINK_TYPE and LINK_DIR it cannot read back as
        /// null.
        /// </summary>
        public int TRANSPARENT
        {
            get => (int)this._values[(int)Fld.TRANSPARENT];
            set => this.SetVal((int)Fld.TRANSPARENT, value);
        }

        public string MEDO_ID
        {
            get => (string)this._values[(int)Fld.MEDO_ID];
            set => this.SetVal((int)Fld.MEDO_ID, value);
        }

        private enum Fld
        {
            /// <summary>
            /// Only slots 8 to 13 are addressed by this class.
            /// </summary>
            LINK_TYPE = 8,
            LINK_DIR = 9,
            LINK_INDEX = 10,
            ISN_PARE_LINK = 11,
            TRANSPARENT = 12,
            MEDO_ID = 13,
        }
    }
}

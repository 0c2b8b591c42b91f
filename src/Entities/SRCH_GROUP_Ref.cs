/*
 * A long-keyed reference to SRCH_GROUP_Entity that exposes its key as ISN_GROUP.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SRCH_GROUP_Ref : EntityLongRef<SRCH_GROUP_Entity>
    {
        public SRCH_GROUP_Ref(long ISN_GROUP) : base(ISN_GROUP)
        {
        }

        public long ISN_GROUP
        {
            get { return Value; }
        }
    }
}

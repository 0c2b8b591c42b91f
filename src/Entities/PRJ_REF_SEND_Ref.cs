/*
 * Defines the long key reference for a project send row, exposing the key given to the constructor
 * as ISN_PRJ_REF_SEND.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;
    using Briraria.Delo.Common;

    [Serializable]
    public class PRJ_REF_SEND_Ref : EntityLongRef<PRJ_REF_SEND_Entity>
    {
        public PRJ_REF_SEND_Ref(long ISN_PRJ_REF_SEND)
            : base(ISN_PRJ_REF_SEND)
        {
        }

        public long ISN_PRJ_REF_SEND
        {
            get { return Value; }
        }
    }
}

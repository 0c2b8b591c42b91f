/*
 * Typed long-key reference to a FORWARD_Entity; it stores ISN_FORWARD in the base and reads it
 * back from base.Value.
 */
namespace Briraria.Delo96.Api.Entities
{
    using System;

    using Delo.Common;
    
    [Serializable]
    public class FORWARD_Ref : EntityLongRef<FORWARD_Entity>
    {
        public FORWARD_Ref(long ISN_FORWARD) : base(ISN_FORWARD) { }
        public long ISN_FORWARD { get { return base.Value; } }
    }
}

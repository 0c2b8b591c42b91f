/*
 * Declares a long-keyed reference to a participant entity, exposing the stored key as ISN_ORGANIZ.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class MEDO_PARTICIPANT_Ref : EntityLongRef<MEDO_PARTICIPANT_Entity>
    {
        public MEDO_PARTICIPANT_Ref(long ISN_ORGANIZ) : base(ISN_ORGANIZ)
        {
        }

        public long ISN_ORGANIZ => this.Value;
    }
}

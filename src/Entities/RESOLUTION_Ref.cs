/*
 * Typed reference to a resolution entity. Its long identifier is held by the base class and
 * returned unchanged through ISN_RESOLUTION.
 */
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Ссылка на <see cref="RESOLUTION_Entity">сущность резолюции</see>
    /// </summary>
    [Serializable]
    public class RESOLUTION_Ref : Briraria.Delo.Common.EntityLongRef<RESOLUTION_Entity>
    {
        public RESOLUTION_Ref(long ISN_RESOLUTION)
            : base(ISN_RESOLUTION)
        {
        }

        public long ISN_RESOLUTION
        {
            get { return Value; }
        }
    }
}

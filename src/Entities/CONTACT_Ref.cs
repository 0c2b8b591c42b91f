/*
 * Wraps a contact number as a typed reference to CONTACT_Entity, and ISN_CONTACT returns the
 * wrapped value.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Контакт
    /// </summary>
    [Serializable]
    public class CONTACT_Ref : EntityLongRef<CONTACT_Entity>
    {
        public CONTACT_Ref(long ISN_CONTACT)
            : base(ISN_CONTACT)
        {
        }

        public long ISN_CONTACT => base.Value;
    }
}

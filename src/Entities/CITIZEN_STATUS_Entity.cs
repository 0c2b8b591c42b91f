/*
 * Links a citizen to a status from the CITSTATUS_CL tree. The citizen is referenced by number and
 * also serves as the owner, while the status is referenced by its DUE string.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CITIZEN_STATUS_Ref : EntityLongRef<CITIZEN_STATUS_Entity>
    {
        public CITIZEN_STATUS_Ref(long ISN_CIT_STAT)
            : base(ISN_CIT_STAT)
        {
        }

        public long ISN_CIT_STAT => base.Value;
    }

    [Serializable]
    public class CITIZEN_STATUS_Entity : EntityBase
    {
        public override EntityBaseRef Ref => new CITIZEN_STATUS_Ref(ISN_CIT_STAT);
        public CITIZEN_Ref CITIZEN_Ref => new CITIZEN_Ref(ISN_CITIZEN);

        public override EntityBaseRef OwnerRef => CITIZEN_Ref;

        public long ISN_CIT_STAT { get => (long)_values[(int)Fld.ISN_CIT_STAT]; set => SetVal((int)Fld.ISN_CIT_STAT, value); }
        public long ISN_CITIZEN { get => (long)_values[(int)Fld.ISN_CITIZEN]; set => SetVal((int)Fld.ISN_CITIZEN, value); }
        /// <summary>
        /// Has no setter here, and STATUS_Ref below is built from DUE_STATUS, not from this number.
        /// </summary>
        public long ISN_STATUS => (long)_values[(int)Fld.ISN_STATUS];
        /// <summary>
        /// STATUS_Ref wraps this value without a null check, so a null DUE_STATUS is passed on to
        /// CITSTATUS_CL_Ref as null.
        /// </summary>
        public string DUE_STATUS { get => (string)_values[(int)Fld.DUE_STATUS]; set => SetVal((int)Fld.DUE_STATUS, value); }
        #region References
        /// <summary>
        /// Возвращает ссылку на сущность CITSTATUS_CL по полю DUE_STATUS
        /// </summary>
        public CITSTATUS_CL_Ref STATUS_Ref => new CITSTATUS_CL_Ref(DUE_STATUS);
        #endregion

        private enum Fld
        {
            ISN_CIT_STAT = 2,
            ISN_CITIZEN = 3,
            ISN_STATUS = 4,
            DUE_STATUS = 5,
        }
    }
}

/*
 * Maps one row of cabinet-card access onto the inherited _values slot array, keyed by user, card,
 * document group and function number. Typed properties read by casting the slot at their Fld index
 * and write through SetVal. The reference properties build fresh key objects from those same
 * fields on every read, so they always reflect the current values.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Access level of documents of different groups for the specified cabinet
	/// </summary>
    [Serializable]
	public class USER_CARD_DOCGROUP_Entity : CompositePKEntityBase
	{
		#region Internal fields

		/// <summary>
		/// Each number is the slot index in _values for that column; renumbering makes a property
		/// read and write a different slot.
		/// </summary>
		private enum Fld: int {ISN_LCLASSIF = 2, DUE_CARD = 3, DUE = 4, FUNC_NUM = 5, ALLOWED = 6}

		#endregion Internal fields

        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                // ALLOWED is the only field left out of the key, so changing it keeps the identity
                // of the row.
                return new USER_CARD_DOCGROUP_Ref(ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM);
            }
        }
        public USER_CL_Ref USER_Ref
        {
            get
            {
                return new USER_CL_Ref(this.ISN_LCLASSIF);
            }
        }
        public DOCGROUP_CL_Ref DOCGROUP_Ref
        {
            get
            {
                // Returns null when DUE is null, whereas DOCGROUP_CL_Ref below wraps the code even
                // when it is null.
                return this.DUE != null ? new DOCGROUP_CL_Ref(this.DUE) : null;
            }
        }

        public Int64 ISN_LCLASSIF
		{
			get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
			set { SetVal((int)Fld.ISN_LCLASSIF, value); }
		}

		public String DUE_CARD
		{
			get { return (String)_values[(int)Fld.DUE_CARD]; }
			set { SetVal((int)Fld.DUE_CARD, value); }
		}

		public String DUE
		{
			get { return (String)_values[(int)Fld.DUE]; }
			set { SetVal((int)Fld.DUE, value); }
		}

		public Int32 FUNC_NUM
		{
			get { return (Int32)_values[(int)Fld.FUNC_NUM]; }
			set { SetVal((int)Fld.FUNC_NUM, value); }
		}

		public Int32 ALLOWED
		{
			get { return (Int32)_values[(int)Fld.ALLOWED]; }
			set { SetVal((int)Fld.ALLOWED, value); }
		}

        public override Briraria.Delo.Common.EntityBaseRef OwnerRef
        {
            get
            {
                // The owner is the card (user plus DUE_CARD), not the user directly.
                return USERCARD_Ref;
            }
        }
        public USERCARD_Ref USERCARD_Ref
        {
            get
            {
                return new USERCARD_Ref(this.ISN_LCLASSIF, this.DUE_CARD);
            }
        }
        public DOCGROUP_CL_Ref DOCGROUP_CL_Ref
        {
            get
            {
                return new DOCGROUP_CL_Ref(this.DUE);
            }
        }
	} //USER_CARD_DOCGROUP_Entity

}

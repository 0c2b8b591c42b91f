/*
 * Maps one row of the dossier access table onto slots of the inherited _values array and exposes
 * typed links to related records. Each column property reads its slot through the private Fld enum
 * and writes through SetVal, while the audit columns (dates and user ids) have getters only. Each
 * read of a reference property builds a new ref object from the current key values, and it returns
 * null where the nullable key behind it is null. OwnerRef returns the dossier ref built from
 * ISN_DOSSIER.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Класс-сущность "Таблица ACL Доступ к Деловой карточке дела"
	/// </summary>
	[Serializable]
	public class DOS_ACL_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new DOS_ACL_Ref(ISN_DOS_ACL); }
		}
		public DOSSIER_Ref DOSSIER_Ref
		{
			get { return new DOSSIER_Ref(ISN_DOSSIER); }
		}

		public DEPARTMENT_Ref DEPARTMENT_Ref
		{
			// Example: a null DUE_DEP gives null rather than a department ref around null. Any
			// non-null string, even an empty one, yields a ref.
			get { return DUE_DEP == null ? null : new DEPARTMENT_Ref(DUE_DEP); }
		}
		public USER_CL_Ref USER_CL_INS_WHO_Ref
		{
			// The null check must come first, because casting a null long? to long throws
			// InvalidOperationException.
			get { return INS_WHO == null ? null : new USER_CL_Ref((long)INS_WHO); }
		}
		public USER_CL_Ref USER_CL_UPD_WHO_Ref
		{
			get { return UPD_WHO == null ? null : new USER_CL_Ref((long)UPD_WHO); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return DOSSIER_Ref; }
		}
		/// <summary>
		/// Members are numbered from 2 upward in declaration order, so ISN_DOS_ACL is slot 2 and
		/// UPD_WHO is slot 11. Inserting or reordering a member shifts the slot of every member
		/// after it.
		/// </summary>
		private enum Fld
		{
			ISN_DOS_ACL = 2,
			ISN_DOSSIER,
			DUE_DEP,
 			OWNER_FLAG,
			RIGHTS,
			FOLDER_FLAG,
			INS_DATE,
			UPD_DATE,
			INS_WHO,
			UPD_WHO,
		}

		public long ISN_DOS_ACL
		{
			// Unboxing needs the slot to hold exactly a boxed long. A null slot throws
			// NullReferenceException and a boxed int throws InvalidCastException, and the same
			// rule applies to every non-nullable getter here.
			get { return (long)_values[(int)Fld.ISN_DOS_ACL]; }
			set { SetVal((int)Fld.ISN_DOS_ACL, value); }
		}
		public long ISN_DOSSIER
		{
			get { return (long)_values[(int)Fld.ISN_DOSSIER]; }
			set { SetVal((int)Fld.ISN_DOSSIER, value); }
		}
		public string DUE_DEP
		{
			get { return (string)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
		}
		public int OWNER_FLAG
		{
			get { return (int)_values[(int)Fld.OWNER_FLAG]; }
			set { SetVal((int)Fld.OWNER_FLAG, value); }
		}
		public string RIGHTS
		{
			get { return (string)_values[(int)Fld.RIGHTS]; }
			set { SetVal((int)Fld.RIGHTS, value); }
		}
		public int FOLDER_FLAG
		{
			get { return (int)_values[(int)Fld.FOLDER_FLAG]; }
			set { SetVal((int)Fld.FOLDER_FLAG, value); }
		}
		public DateTime? INS_DATE
		{
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
		}
		public DateTime? UPD_DATE
		{
			get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
		}
		public long? INS_WHO
		{
			get { return (long?)_values[(int)Fld.INS_WHO]; }
		}
		public long? UPD_WHO
		{
			get { return (long?)_values[(int)Fld.UPD_WHO]; }
		}

		public DOS_ACL_Entity()
		{
		}
	}
}

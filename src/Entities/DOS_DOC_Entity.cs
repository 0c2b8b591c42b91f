/*
 * Pairs a long-keyed reference type with the entity for rows that register a document in a
 * dossier. DOS_DOC_Ref wraps ISN_DOS_DOC, and the entity's Ref rebuilds one from the current key,
 * so setting ISN_DOS_DOC changes what Ref returns. The entity reads and writes its columns as
 * slots of the inherited _values array indexed by Fld. It links to the dossier and to the document
 * card through refs built from ISN_DOSSIER and ISN_DOC, and OwnerRef returns the dossier ref.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Список документов, регистрируемых в деле"
	/// </summary>
	[Serializable]
	public class DOS_DOC_Ref : EntityLongRef<DOS_DOC_Entity>
	{
		public DOS_DOC_Ref(long ISN_DOS_DOC)
			: base(ISN_DOS_DOC)
		{
		}
		/// <summary>
		/// Returns the same long that the base constructor received, under a column-specific name.
		/// </summary>
		public long ISN_DOS_DOC
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "список документов, регистрируемых в деле"
	/// </summary>
	[Serializable]
	public class DOS_DOC_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new DOS_DOC_Ref(ISN_DOS_DOC); }
		}
		public DOSSIER_Ref DOSSIER_Ref
		{
			get { return new DOSSIER_Ref(ISN_DOSSIER); }
		}
		/// <summary>
		/// Both keys are non-nullable longs, so these refs are never null. A row whose ISN_DOC slot
		/// is null throws on unboxing instead.
		/// </summary>
		public DOC_RC_Ref DOC_Ref
		{
			get { return new DOC_RC_Ref(ISN_DOC); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return DOSSIER_Ref; }
		}
		/// <summary>
		/// Slots run from 2 to 12 in declaration order: ISN_DOS_DOC is 2, KIND_DOC is 5, WEIGHT is
		/// 7 and UPD_WHO is 12.
		/// </summary>
		private enum Fld
		{
			ISN_DOS_DOC = 2,
			ISN_DOSSIER,
			ISN_DOC,
			KIND_DOC,
			MAIN_FLAG,
			WEIGHT,
			NOTE,
			INS_DATE,
			UPD_DATE,
			INS_WHO,
			UPD_WHO,
		}

		public long ISN_DOS_DOC
		{
			get { return (long)_values[(int)Fld.ISN_DOS_DOC]; }
			set { SetVal((int)Fld.ISN_DOS_DOC, value); }
		}
		public long ISN_DOSSIER
		{
			get { return (long)_values[(int)Fld.ISN_DOSSIER]; }
			set { SetVal((int)Fld.ISN_DOSSIER, value); }
		}
		public long ISN_DOC
		{
			get { return (long)_values[(int)Fld.ISN_DOC]; }
			set { SetVal((int)Fld.ISN_DOC, value); }
		}
		public KIND_DOC KIND_DOC
		{
			// Unboxing to the KIND_DOC enum succeeds only if the slot holds that enum or a boxed
			// value of its underlying integral type. A null slot throws.
			get { return (KIND_DOC)_values[(int)Fld.KIND_DOC]; }
			set { SetVal((int)Fld.KIND_DOC, value); }
		}
		public int MAIN_FLAG
		{
			get { return (int)_values[(int)Fld.MAIN_FLAG]; }
			set { SetVal((int)Fld.MAIN_FLAG, value); }
		}
		public long? WEIGHT
		{
			// WEIGHT and NOTE accept null, unlike the key and flag columns, which throw on a null
			// slot.
			get { return (long?)_values[(int)Fld.WEIGHT]; }
			set { SetVal((int)Fld.WEIGHT, value); }
		}
		public string NOTE
		{
			get { return (string)_values[(int)Fld.NOTE]; }
			set { SetVal((int)Fld.NOTE, value); }
		}
		/// <summary>
		/// The audit columns have no setters, so this class can only read them.
		/// </summary>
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

		public DOS_DOC_Entity()
		{
		}
	}
}

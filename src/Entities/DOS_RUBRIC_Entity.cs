/*
 * Reference and entity for rows that attach a rubric to a dossier. The columns occupy slots 2 to 9
 * of the inherited _values array through Fld, and the audit columns are read-only here.
 * RUBRIC_CL_Ref is built from the DUE_RUBRIC code and is null when that code is null. DOSSIER_Ref
 * is always built from ISN_DOSSIER and is also returned as OwnerRef.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "elo Доступ к деловой карточке дела: RUBRIC"
	/// </summary>
	[Serializable]
	public class DOS_RUBRIC_Ref : EntityLongRef<DOS_RUBRIC_Entity>
	{
		public DOS_RUBRIC_Ref(long ISN_DOS_RUBRIC)
			: base(ISN_DOS_RUBRIC)
		{
		}
		public long ISN_DOS_RUBRIC
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "elo Доступ к деловой карточке дела: RUBRIC"
	/// </summary>
	[Serializable]
	public class DOS_RUBRIC_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new DOS_RUBRIC_Ref(ISN_DOS_RUBRIC); }
		}
		public DOSSIER_Ref DOSSIER_Ref
		{
			get { return new DOSSIER_Ref(ISN_DOSSIER); }
		}

		public RUBRIC_CL_Ref RUBRIC_CL_Ref
		{
			// Example: a row whose DUE_RUBRIC is null yields null here, not a rubric ref around
			// null.
			get { return DUE_RUBRIC == null ? null : new RUBRIC_CL_Ref(DUE_RUBRIC); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return DOSSIER_Ref; }
		}
		/// <summary>
		/// Slots: ISN_DOS_RUBRIC is 2, ISN_DOSSIER is 3, DUE_RUBRIC is 4, ORDERNUM is 5 and UPD_WHO
		/// is 9.
		/// </summary>
		private enum Fld
		{
			ISN_DOS_RUBRIC = 2,
			ISN_DOSSIER,
			DUE_RUBRIC,
			ORDERNUM,
			INS_DATE,
			UPD_DATE,
			INS_WHO,
			UPD_WHO,
		}

		public long ISN_DOS_RUBRIC
		{
			get { return (long)_values[(int)Fld.ISN_DOS_RUBRIC]; }
			set { SetVal((int)Fld.ISN_DOS_RUBRIC, value); }
		}
		public long ISN_DOSSIER
		{
			get { return (long)_values[(int)Fld.ISN_DOSSIER]; }
			set { SetVal((int)Fld.ISN_DOSSIER, value); }
		}
		public string DUE_RUBRIC
		{
			get { return (string)_values[(int)Fld.DUE_RUBRIC]; }
			set { SetVal((int)Fld.DUE_RUBRIC, value); }
		}
		/// <summary>
		/// ORDERNUM may be null, so code that sorts or compares by it has to handle a missing
		/// value.
		/// </summary>
		public int? ORDERNUM
		{
			get { return (int?)_values[(int)Fld.ORDERNUM]; }
			set { SetVal((int)Fld.ORDERNUM, value); }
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
			get { return(long?) _values[(int)Fld.UPD_WHO]; }
		}

		public DOS_RUBRIC_Entity()
		{
		}
	}
}

/*
 * Reference and entity for journal rows tied to a dossier, carrying send, return and control
 * dates. The columns live in slots 2 to 16 of the inherited _values array through Fld. The dates
 * are nullable, and the audit columns are read-only here. Four ref properties turn key columns
 * into links. The department, organization and controller refs come from string codes and are null
 * when the code is null. The dossier and status refs come from non-nullable longs and are always
 * built. OwnerRef returns the dossier ref.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Список отправлений"
	/// </summary>
	[Serializable]
	public class DOS_JOURNAL_Ref : EntityLongRef<DOS_JOURNAL_Entity>
	{
		public DOS_JOURNAL_Ref(long ISN_DOS_JOURNAL)
			: base(ISN_DOS_JOURNAL)
		{
		}
		public long ISN_DOS_JOURNAL
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "Список отправлений"
	/// </summary>
	[Serializable]
	public class DOS_JOURNAL_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new DOS_JOURNAL_Ref(ISN_DOS_JOURNAL); }
		}
		public DOSSIER_Ref DOSSIER_Ref
		{
			get { return new DOSSIER_Ref(ISN_DOSSIER); }
		}

		public DEPARTMENT_Ref DEPARTMENT_Ref
		{
			get { return DUE_DEP == null ? null : new DEPARTMENT_Ref(DUE_DEP); }
		}
		public ORGANIZ_CL_Ref ORGANIZ_CL_Ref
		{
			get { return DUE_ORGANIZ == null ? null : new ORGANIZ_CL_Ref(DUE_ORGANIZ); }
		}
		/// <summary>
		/// The controller code goes through DEPARTMENT_Ref, the same ref type used for DUE_DEP, so
		/// both columns become department refs.
		/// </summary>
		public DEPARTMENT_Ref CONTROLLER_Ref
		{
			get { return DUE_CONTROLLER == null ? null : new DEPARTMENT_Ref(DUE_CONTROLLER); }
		}
		/// <summary>
		/// This property reads ISN_DOS_STATUS, whose getter throws on a null slot, so a row without
		/// a status cannot produce this ref.
		/// </summary>
		public DOS_STATUS_CL_Ref DOS_STATUS_CL_Ref
		{
			get { return new DOS_STATUS_CL_Ref(ISN_DOS_STATUS); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return DOSSIER_Ref; }
		}
		/// <summary>
		/// The order differs from DOS_ACL_Entity: here DUE_ORGANIZ is slot 4, DUE_DEP is slot 5,
		/// DUE_CONTROLLER is slot 9 and UPD_WHO is slot 16. Slot numbers therefore cannot be copied
		/// between entity classes.
		/// </summary>
		private enum Fld
		{
			ISN_DOS_JOURNAL = 2,
			ISN_DOSSIER,
			DUE_ORGANIZ,
			DUE_DEP,
			SEND_DATE,
			RETURN_DATE,
			NOTE,
			DUE_CONTROLLER,
			CONTROL_DATE,
			ISN_DOS_STATUS,
			DELETED,
			INS_DATE,
			UPD_DATE,
			INS_WHO,
			UPD_WHO,
		}

		public long ISN_DOS_JOURNAL
		{
			get { return (long)_values[(int)Fld.ISN_DOS_JOURNAL]; }
			set { SetVal((int)Fld.ISN_DOS_JOURNAL, value); }
		}
		public long ISN_DOSSIER
		{
			get { return (long)_values[(int)Fld.ISN_DOSSIER]; }
			set { SetVal((int)Fld.ISN_DOSSIER, value); }
		}
		public string DUE_ORGANIZ
		{
			get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
			set { SetVal((int)Fld.DUE_ORGANIZ, value); }
		}
		public string DUE_DEP
		{
			get { return (string)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
		}
		/// <summary>
		/// The send, return and control dates accept null, and a null slot reads back as null
		/// rather than throwing.
		/// </summary>
		public DateTime? SEND_DATE
		{
			get { return (DateTime?)_values[(int)Fld.SEND_DATE]; }
			set { SetVal((int)Fld.SEND_DATE, value); }
		}
		public DateTime? RETURN_DATE
		{
			get { return (DateTime?)_values[(int)Fld.RETURN_DATE]; }
			set { SetVal((int)Fld.RETURN_DATE, value); }
		}
		public string NOTE
		{
			get { return (string)_values[(int)Fld.NOTE]; }
			set { SetVal((int)Fld.NOTE, value); }
		}
		public string DUE_CONTROLLER
		{
			get { return (string)_values[(int)Fld.DUE_CONTROLLER]; }
			set { SetVal((int)Fld.DUE_CONTROLLER, value); }
		}
		public DateTime? CONTROL_DATE
		{
			get { return (DateTime?)_values[(int)Fld.CONTROL_DATE]; }
			set { SetVal((int)Fld.CONTROL_DATE, value); }
		}
		public long ISN_DOS_STATUS
		{
			get { return (long)_values[(int)Fld.ISN_DOS_STATUS]; }
			set { SetVal((int)Fld.ISN_DOS_STATUS, value); }
		}
		/// <summary>
		/// This class gives no meaning to particular DELETED values. It only stores and returns the
		/// int.
		/// </summary>
		public int DELETED
		{
			get { return (int)_values[(int)Fld.DELETED]; }
			set { SetVal((int)Fld.DELETED, value); }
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

		public DOS_JOURNAL_Entity()
		{
		}
	}
}

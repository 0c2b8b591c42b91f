using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "связки дел с проектами документов"
	/// </summary>
	[Serializable]
	public class DOS_PRJ_Ref : EntityLongRef<DOS_PRJ_Entity>
	{
		public DOS_PRJ_Ref(long ISN_DOS_PRJ)
			: base(ISN_DOS_PRJ)
		{
		}
		public long ISN_DOS_PRJ
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "связки дел с проектами документов"
	/// </summary>
	[Serializable]
	public class DOS_PRJ_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			// Built from ISN_DOS_PRJ on every read.
			get { return new DOS_PRJ_Ref(ISN_DOS_PRJ); }
		}
		public DOSSIER_Ref DOSSIER_Ref
		{
			get { return new DOSSIER_Ref(ISN_DOSSIER); }
		}
		public PRJ_RC_Ref PRJ_RC_Ref
		{
			// Always created, since ISN_PRJ is a non-nullable long.
			get { return new PRJ_RC_Ref(ISN_PRJ); }
		}
		public override EntityBaseRef OwnerRef
		{
			// Unlike the other case-file links, this one is owned by the draft card, not by the
			// case file.
			get { return PRJ_RC_Ref; }
		}
		private enum Fld
		{
			/// <summary>
			/// In this enum ISN_PRJ comes before ISN_DOSSIER, so the slots are 3 and 4, not the
			/// reverse.
			/// </summary>
			ISN_DOS_PRJ = 2,
			ISN_PRJ,
			ISN_DOSSIER,
			DOS_NUM,
		}
		/// <summary>
		/// Первичный ключ
		/// </summary>
		public long ISN_DOS_PRJ
		{
			get { return (long)_values[(int)Fld.ISN_DOS_PRJ]; }
			set { SetVal((int)Fld.ISN_DOS_PRJ, value); }
		}
		/// <summary>
		/// Ссылка на карточку проекта документа
		/// </summary>
		public long ISN_PRJ
		{
			get { return (long)_values[(int)Fld.ISN_PRJ]; }
			set { SetVal((int)Fld.ISN_PRJ, value); }
		}
		/// <summary>
		/// Ссылка на деловую карточку дела
		/// </summary>
		public long ISN_DOSSIER
		{
			get { return (long)_values[(int)Fld.ISN_DOSSIER]; }
			set { SetVal((int)Fld.ISN_DOSSIER, value); }
		}
		/// <summary>
		/// Номер дела
		/// </summary>
		public string DOS_NUM
		{
			get { return (string)_values[(int)Fld.DOS_NUM]; }
			set { SetVal((int)Fld.DOS_NUM, value); }
		}

		public DOS_PRJ_Entity()
		{
		}
	}
}

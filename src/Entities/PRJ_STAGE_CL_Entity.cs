using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PRJ_STAGE_CL - классификатор этапов согласования проекта
	/// </summary>
	[Serializable]
	public class PRJ_STAGE_CL_Ref : EntityLongRef<PRJ_STAGE_CL_Entity>
	{
		public PRJ_STAGE_CL_Ref(long ISN_LCLASSIF)
			: base(ISN_LCLASSIF)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_LCLASSIF
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PRJ_STAGE_CL - классификатор этапов согласования проекта
	/// </summary>
	[Serializable]
	public class PRJ_STAGE_CL_Entity : ClassifEntity
	{
		/// <summary>
		/// The classifier key ISN_LCLASSIF comes from ClassifEntity, and the reference is built
		/// from it.
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new PRJ_STAGE_CL_Ref(this.ISN_LCLASSIF); }
		}

		/// <summary>
		/// A null owner marks this as a top-level classifier that belongs to no other record.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}

		/// <summary>
		/// Признак этапа согласования документа
		/// </summary>
		public int PRJ_STAGE
		{
			get { return (int)_values[(int)Fld.PRJ_STAGE]; }
			set { SetVal((int)Fld.PRJ_STAGE, value); }
		}

		/// <summary>
		/// Дата последней модификации
		/// </summary>
		public DateTime? UPD_DATE
		{
			get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
		}

		/// <summary>
		/// Идентификатор пользователя последнего модификации
		/// </summary>
		public long? UPD_WHO
		{
			get { return (long?)_values[(int)Fld.UPD_WHO]; }
		}

		/// <summary>
		/// DELETED and PROTECTED always read as 0 and ignore writes, so stage entries are never
		/// shown as deleted or protected, whatever is stored.
		/// </summary>
		public override int DELETED
		{
			get { return 0; }
			set { }
		}

		public override int PROTECTED
		{
			get { return 0; }
			set { }
		}

		private enum Fld
		{
			/// <summary>
			/// The numbering starts at 8 because the lower slots are taken by the ClassifEntity
			/// base columns.
			/// </summary>
			PRJ_STAGE = 8,
			UPD_DATE = 9,
			UPD_WHO = 10,
		}
	}
}

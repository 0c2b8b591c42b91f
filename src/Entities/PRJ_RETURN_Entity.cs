using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PRJ_RETURN - 
	/// Справочник справочник регистрации отзывов проекта
	/// </summary>
	[Serializable]
	public class PRJ_RETURN_Ref : EntityLongRef<PRJ_RETURN_Entity>
	{
		public PRJ_RETURN_Ref(long ISN_PRJ_RETURN)
			: base(ISN_PRJ_RETURN)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PRJ_RETURN
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PRJ_RETURN - Справочник регистрации отзывов проекта
	/// </summary>
	[Serializable]
	public class PRJ_RETURN_Entity : EntityBase
	{
		#region Reference

		public override EntityBaseRef Ref
		{
			get { return new PRJ_RETURN_Ref(this.ISN_PRJ_RETURN); }
		}

		/// <summary>
		/// Ссылка на "Регистрационно-контрольная карточка проекта"
		/// </summary>
		public PRJ_RC_Ref PRJ_Ref
		{
			get { return new PRJ_RC_Ref(this.ISN_PRJ); }
		}

		#endregion Reference

		/// <summary>
		/// The owner is the draft card named by ISN_PRJ, so a return record is grouped under its
		/// project.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return this.PRJ_Ref; }
		}

		public long ISN_PRJ_RETURN
		{
			get { return (long)_values[(int)Fld.ISN_PRJ_RETURN]; }
			set { SetVal((int)Fld.ISN_PRJ_RETURN, value); }
		}

		/// <summary>
		/// Ссылка на проект
		/// </summary>
		public long ISN_PRJ
		{
			get { return (long)_values[(int)Fld.ISN_PRJ]; }
			set { SetVal((int)Fld.ISN_PRJ, value); }
		}

		/// <summary>
		/// Причина возврата проекта
		/// </summary>
		public string REASON
		{
			get { return (string)_values[(int)Fld.REASON]; }
			set { SetVal((int)Fld.REASON, value); }
		}

		/// <summary>
		/// Дата возврата проекта
		/// </summary>
		public DateTime? RETURN_DATE
		{
			get { return (DateTime?)_values[(int)Fld.RETURN_DATE]; }
			set { SetVal((int)Fld.RETURN_DATE, value); }
		}

		/// <summary>
		/// The private setter is empty, so assigning INS_WHO inside the class does nothing. The
		/// value comes only from the stored row.
		/// </summary>
		public long? INS_WHO
		{
			get { return (long?)_values[(int)Fld.INS_WHO]; }
			private set { }
		}

		/// <summary>
		/// As with INS_WHO, the setter discards the value, so INS_DATE is read-only in practice.
		/// </summary>
		public DateTime? INS_DATE
		{
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
			private set { }
		}

		/// <summary>
		/// These indices must line up with the PRJ_RETURN column positions in _values.
		/// </summary>
		private enum Fld
		{
			ISN_PRJ_RETURN = 2,
			ISN_PRJ = 3,
			REASON = 4,
			RETURN_DATE = 5,
			INS_WHO = 6,
			INS_DATE = 7,
		}
	}
}

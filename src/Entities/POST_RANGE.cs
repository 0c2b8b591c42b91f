using System;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в POST_RANGE
	/// </summary>
	[Serializable]
	public class POST_RANGE_Ref : EntityLongRef< POST_RANGE_Entity >
	{
		/// <summary>
		/// Numeric key of one range of registration numbers for a department.
		/// </summary>
		public POST_RANGE_Ref(long ISN_POST_RANGE) : base(ISN_POST_RANGE) {}

		/// <summary>
		/// Искусстуенный ключ
		/// </summary>
		public long ISN_POST_RANGE { get { return Value; } }
	}
	/// <summary>
	/// Диапазоны учетных, исходящих номеров для подразделений
	/// </summary>
	[Serializable]
	public class POST_RANGE_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в POST_RANGE
		/// </summary>
		public override EntityBaseRef Ref { get { return new POST_RANGE_Ref(ISN_POST_RANGE); } }
		
		/// <summary>
		/// Ranges have no owner record, even though each one names a department in DUE_DEP.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return null; } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read. MIN_NUMBER, MAX_NUMBER and CURR_NUMBER are all nullable, so a range may
		/// lack bounds or a current value.
		/// </summary>
		private enum Fld
		{
			/// <summary>Диапазоны учетных, исходящих номеров для подразделений</summary>
			ISN_POST_RANGE = 2,
			/// <summary>Ссылка на подразделение в DEPARTMENT</summary>
			DUE_DEP = 3,
			/// <summary>Индекс</summary>
			POST_INDEX = 4,
			/// <summary>серия</summary>
			SERIAL = 5,
			/// <summary>Минимальный номер в серии</summary>
			MIN_NUMBER = 6,
			/// <summary>Максимальный номер в серии</summary>
			MAX_NUMBER = 7,
			/// <summary>Текущий номер</summary>
			CURR_NUMBER = 8,
			/// <summary>Вес</summary>
			WEIGHT = 9,
			/// <summary>заблокирован (да/нет)</summary>
			BLOCKED = 10,
			/// <summary>Дата начала действия индекса и диапазона</summary>
			FIRST_DATE = 11,
		}

		/// <summary>
		/// Искусстуенный ключ<br">
		/// Занимаемая позиция: 2<br />
		/// Искусстуенный ключ
		/// </summary>
		public long ISN_POST_RANGE { get { return (long)_values[ 2 ]; } set { SetVal( (int)Fld.ISN_POST_RANGE, value ); } }

		/// <summary>Ссылка на подразделение в DEPARTMENT</summary>
		public string DUE_DEP { get { return (string)_values[ 3 ]; } set { SetVal( (int)Fld.DUE_DEP, value ); } }

		/// <summary>Индекс</summary>
		public string POST_INDEX { get { return (string)_values[ 4 ]; } set { SetVal( (int)Fld.POST_INDEX, value ); } }

		/// <summary>серия</summary>
		public int? SERIAL { get { return (int?)_values[ 5 ]; } set { SetVal( (int)Fld.SERIAL, value ); } }

		/// <summary>Минимальный номер в серии</summary>
		public int? MIN_NUMBER { get { return (int?)_values[ 6 ]; } set { SetVal( (int)Fld.MIN_NUMBER, value ); } }

		/// <summary>Максимальный номер в серии</summary>
		public int? MAX_NUMBER { get { return (int?)_values[ 7 ]; } set { SetVal( (int)Fld.MAX_NUMBER, value ); } }

		/// <summary>Текущий номер</summary>
		public int? CURR_NUMBER { get { return (int?)_values[ 8 ]; } set { SetVal( (int)Fld.CURR_NUMBER, value ); } }

		/// <summary>Вес</summary>
		public long? WEIGHT { get { return (long?)_values[ 9 ]; } set { SetVal( (int)Fld.WEIGHT, value ); } }

		/// <summary>заблокирован (да/нет)</summary>
		public int BLOCKED { get { return (int)_values[ 10 ]; } set { SetVal( (int)Fld.BLOCKED, value ); } }

		/// <summary>Дата начала действия индекса и диапазона</summary>
		public DateTime? FIRST_DATE { get { return (DateTime?)_values[ 11 ]; } set { SetVal( (int)Fld.FIRST_DATE, value ); } }
		
		
		/// <summary>
		/// Always built, even when DUE_DEP is null, unlike the null-checked references in other
		/// entities.
		/// </summary>
		public DEPARTMENT_Ref DUE_DEP_Ref { get { return new DEPARTMENT_Ref(DUE_DEP); } }
	}
}

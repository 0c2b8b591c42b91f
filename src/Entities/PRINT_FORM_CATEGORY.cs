using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PRINT_FORM_CATEGORY
	/// </summary>
	[Serializable]
	public class PRINT_FORM_CATEGORY_Ref : EntityBaseRef
	{
		/// <summary>
		/// Keeps the int key under the name PRINT_FORM_CATEGORY_ID in the base reference store; the
		/// getter casts it back to int.
		/// </summary>
		public PRINT_FORM_CATEGORY_Ref(int PRINT_FORM_CATEGORY_ID) { this["PRINT_FORM_CATEGORY_ID"] = PRINT_FORM_CATEGORY_ID; }

		/// <summary>
		/// кэш записи категории формуляра
		/// </summary>
		public int PRINT_FORM_CATEGORY_ID { get { return (int)this["PRINT_FORM_CATEGORY_ID"]; } }
	}
	/// <summary>
	/// Категории формуляров
	/// </summary>
	[Serializable]
	public class PRINT_FORM_CATEGORY_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в PRINT_FORM_CATEGORY
		/// </summary>
		public override EntityBaseRef Ref { get { return new PRINT_FORM_CATEGORY_Ref(PRINT_FORM_CATEGORY_ID); } }
		
		/// <summary>
		/// Categories have no owner record.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return null; } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read.
		/// </summary>
		private enum Fld
		{
			/// <summary>кэш записи категории формуляра</summary>
			PRINT_FORM_CATEGORY_ID = 2,
			/// <summary>Название категории</summary>
			NAME = 3,
			/// <summary>Тип получаемых данных (AR- из реквизитов, XML- получаемых через оболочку)</summary>
			DATA_TYPE = 4,
			/// <summary>Флаг "категория является списком" (1-да, 0 - нет)</summary>
			LIST_FLAG = 5,
			/// <summary>Вес</summary>
			WEIGHT = 6,
			/// <summary>Примечание</summary>
			NOTE = 7,
		}

		/// <summary>
		/// кэш записи категории формуляра<br">
		/// Занимаемая позиция: 2<br />
		/// кэш записи категории формуляра
		/// </summary>
		public int PRINT_FORM_CATEGORY_ID { get { return (int)_values[ 2 ]; } set { SetVal( (int)Fld.PRINT_FORM_CATEGORY_ID, value ); } }

		/// <summary>Название категории</summary>
		public string NAME { get { return (string)_values[ 3 ]; } set { SetVal( (int)Fld.NAME, value ); } }

		/// <summary>Тип получаемых данных (AR- из реквизитов, XML- получаемых через оболочку)</summary>
		public string DATA_TYPE { get { return (string)_values[ 4 ]; } set { SetVal( (int)Fld.DATA_TYPE, value ); } }

		/// <summary>Флаг "категория является списком" (1-да, 0 - нет)</summary>
		public int LIST_FLAG { get { return (int)_values[ 5 ]; } set { SetVal( (int)Fld.LIST_FLAG, value ); } }

		/// <summary>Вес</summary>
		public long WEIGHT { get { return (long)_values[ 6 ]; } set { SetVal( (int)Fld.WEIGHT, value ); } }

		/// <summary>Примечание</summary>
		public string NOTE { get { return (string)_values[ 7 ]; } set { SetVal( (int)Fld.NOTE, value ); } }
	}
}

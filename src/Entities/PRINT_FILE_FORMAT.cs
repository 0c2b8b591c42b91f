using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PRINT_FILE_FORMAT
	/// </summary>
	[Serializable]
	public class PRINT_FILE_FORMAT_Ref : EntityBaseRef
	{
		/// <summary>
		/// Keeps the int key under the name PRINT_FILE_FORMAT_ID in the base reference store; the
		/// getter casts it back to int.
		/// </summary>
		public PRINT_FILE_FORMAT_Ref(int PRINT_FILE_FORMAT_ID) { this["PRINT_FILE_FORMAT_ID"] = PRINT_FILE_FORMAT_ID; }

		/// <summary>
		/// кэш записи в форматах вывода
		/// </summary>
		public int PRINT_FILE_FORMAT_ID { get { return (int)this["PRINT_FILE_FORMAT_ID"]; } }
	}
	/// <summary>
	/// Форматы выходных файлов
	/// </summary>
	[Serializable]
	public class PRINT_FILE_FORMAT_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в PRINT_FILE_FORMAT
		/// </summary>
		public override EntityBaseRef Ref { get { return new PRINT_FILE_FORMAT_Ref(PRINT_FILE_FORMAT_ID); } }
		/// <summary>
		/// Always built from the non-nullable PRINT_FORM_ID of the template this format belongs to.
		/// </summary>
		public PRINT_FORM_Ref PRINT_FORM_Ref { get { return new PRINT_FORM_Ref(PRINT_FORM_ID); } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read.
		/// </summary>
		private enum Fld
		{
			/// <summary>кэш записи в форматах вывода</summary>
			PRINT_FILE_FORMAT_ID = 2,
			/// <summary>ссылка на формуляр</summary>
			PRINT_FORM_ID = 3,
			/// <summary>формат файла</summary>
			FORMAT = 4,
			/// <summary>Вес</summary>
			WEIGHT = 5,
			/// <summary>Использовать по умолчанию при выполнении alias-команд</summary>
			IS_DEFAULT = 6,
		}

		/// <summary>
		/// кэш записи в форматах вывода<br">
		/// Занимаемая позиция: 2<br />
		/// кэш записи в форматах вывода
		/// </summary>
		public int PRINT_FILE_FORMAT_ID { get { return (int)_values[ 2 ]; } set { SetVal( (int)Fld.PRINT_FILE_FORMAT_ID, value ); } }

		/// <summary>ссылка на формуляр</summary>
		public int PRINT_FORM_ID { get { return (int)_values[ 3 ]; } set { SetVal( (int)Fld.PRINT_FORM_ID, value ); } }

		/// <summary>формат файла</summary>
		public int FORMAT { get { return (int)_values[ 4 ]; } set { SetVal( (int)Fld.FORMAT, value ); } }

		/// <summary>Вес</summary>
		public long WEIGHT { get { return (long)_values[ 5 ]; } set { SetVal( (int)Fld.WEIGHT, value ); } }

		/// <summary>Использовать по умолчанию при выполнении alias-команд</summary>
		public int IS_DEFAULT { get { return (int)_values[ 6 ]; } set { SetVal( (int)Fld.IS_DEFAULT, value ); } }
		
		
		/// <summary>
		/// A format belongs to its print template, so the template is the owner record.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return PRINT_FORM_Ref; } }
	}
}

using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PRINT_FORM
	/// </summary>
	[Serializable]
	public class PRINT_FORM_Ref : EntityLongRef< PRINT_FORM_Entity >
	{
		/// <summary>
		/// Numeric key of a print template.
		/// </summary>
		public PRINT_FORM_Ref(long ID) : base(ID) {}

		/// <summary>
		/// кэш записи в формах вывода
		/// </summary>
		public long ID { get { return Value; } }
	}
	/// <summary>
	/// Формы вывода
	/// </summary>
	[Serializable]
	public class PRINT_FORM_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в PRINT_FORM
		/// </summary>
		public override EntityBaseRef Ref { get { return new PRINT_FORM_Ref(ID); } }
		/// <summary>
		/// Always built from the non-nullable category id; the category key is an int while the
		/// template key is a long.
		/// </summary>
		public PRINT_FORM_CATEGORY_Ref PRINT_FORM_CATEGORY_Ref { get { return new PRINT_FORM_CATEGORY_Ref(PRINT_FORM_CATEGORY_ID); } }
		
		/// <summary>
		/// Templates have no owner record, even though each one names a category.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return null; } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read. The format list at 14 is read by name, not by slot.
		/// </summary>
		private enum Fld
		{
			/// <summary>кэш записи в формах вывода</summary>
			ID = 2,
			/// <summary>Имя формуляра (название файла без расширения)</summary>
			NAME = 3,
			/// <summary>Имя формуляра в интерфейсе</summary>
			UI_NAME = 4,
			/// <summary>Описание</summary>
			DESCRIPTION = 5,
			/// <summary>Вид формуляра: карточка, опись, печать на бланках, этикетка</summary>
			KIND = 6,
			/// <summary>кэш записи категории формуляра</summary>
			PRINT_FORM_CATEGORY_ID = 7,
			/// <summary>Признак удаления (удалена- 1; не удалена- 0)</summary>
			IS_DELETED = 8,
			/// <summary>Использовать по умолчанию при выполнении alias-команд</summary>
			IS_DEFAULT = 9,
			/// <summary>Формуляр защищен</summary>
			IS_PROTECTED = 10,
			/// <summary>Порядок сортировки в списке формуляров</summary>
			WEIGHT = 11,
			/// <summary>Расширение файла в архиве, содержащее текст шаблона (.xsl .doc .rtf)</summary>
			TEMPLATE_FILE_EXTENSION = 12,
			/// <summary>Время последней модификации файла шаблона</summary>
			TEMPLATE_FILE_TIMESTAMP = 13,
			/// <summary>Список форматов</summary>
			PRINT_FILE_FORMAT_List = 14,
		}

		/// <summary>
		/// кэш записи в формах вывода<br">
		/// Занимаемая позиция: 2<br />
		/// кэш записи в формах вывода
		/// </summary>
		public long ID { get { return (long)_values[ 2 ]; } set { SetVal( (int)Fld.ID, value ); } }

		/// <summary>Имя формуляра (название файла без расширения)</summary>
		public string NAME { get { return (string)_values[ 3 ]; } set { SetVal( (int)Fld.NAME, value ); } }

		/// <summary>Имя формуляра в интерфейсе</summary>
		public string UI_NAME { get { return (string)_values[ 4 ]; } set { SetVal( (int)Fld.UI_NAME, value ); } }

		/// <summary>Описание</summary>
		public string DESCRIPTION { get { return (string)_values[ 5 ]; } set { SetVal( (int)Fld.DESCRIPTION, value ); } }

		/// <summary>Вид формуляра: карточка, опись, печать на бланках, этикетка</summary>
		public int KIND { get { return (int)_values[ 6 ]; } set { SetVal( (int)Fld.KIND, value ); } }

		/// <summary>кэш записи категории формуляра</summary>
		public int PRINT_FORM_CATEGORY_ID { get { return (int)_values[ 7 ]; } set { SetVal( (int)Fld.PRINT_FORM_CATEGORY_ID, value ); } }

		/// <summary>Признак удаления (удалена- 1; не удалена- 0)</summary>
		public int IS_DELETED { get { return (int)_values[ 8 ]; } set { SetVal( (int)Fld.IS_DELETED, value ); } }

		/// <summary>Использовать по умолчанию при выполнении alias-команд</summary>
		public int IS_DEFAULT { get { return (int)_values[ 9 ]; } set { SetVal( (int)Fld.IS_DEFAULT, value ); } }

		/// <summary>Формуляр защищен</summary>
		public int IS_PROTECTED { get { return (int)_values[ 10 ]; } set { SetVal( (int)Fld.IS_PROTECTED, value ); } }

		/// <summary>Порядок сортировки в списке формуляров</summary>
		public long WEIGHT { get { return (long)_values[ 11 ]; } set { SetVal( (int)Fld.WEIGHT, value ); } }

		/// <summary>Расширение файла в архиве, содержащее текст шаблона (.xsl .doc .rtf)</summary>
		public string TEMPLATE_FILE_EXTENSION { get { return (string)_values[ 12 ]; } set { SetVal( (int)Fld.TEMPLATE_FILE_EXTENSION, value ); } }

		/// <summary>Время последней модификации файла шаблона</summary>
		public DateTime TEMPLATE_FILE_TIMESTAMP { get { return (DateTime)_values[ 13 ]; } set { SetVal( (int)Fld.TEMPLATE_FILE_TIMESTAMP, value ); } }

		/// <summary>Список форматов</summary>
		public List<PRINT_FILE_FORMAT_Entity> PRINT_FILE_FORMAT_List { get { return (List<PRINT_FILE_FORMAT_Entity>)this[ "PRINT_FILE_FORMAT_List" ]; } }
	}
}

using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Структура составного ключа для ссылки сущности
	/// </summary>
	[Serializable]
	public class PROT_FILE_SSCAN_Ref : CompositePKEntityBaseRef
	{
		/// <summary>
		/// Конструктор ссылки
		/// </summary>
		/// <param name="ISN_PROT">Уникальный номер записи в таблице. Стрима сканов.</param>
		/// <param name="NUM_PP">Номер по порядку</param>
		public PROT_FILE_SSCAN_Ref(long ISN_PROT, int NUM_PP)
		{
			// The key parts are stored by column name. A key built here is equal to one parsed
			// from a string only when the names and types match.
			this["ISN_PROT"] = ISN_PROT;
			this["NUM_PP"] = NUM_PP;
		}

		public long ISN_PROT
		{
			// The casts expect the types set in the constructor, long and int. A string-built key
			// whose parts hold other types would fail here.
			get { return (long) this["ISN_PROT"]; }
		}

		public int NUM_PP
		{
			get { return (int) this["NUM_PP"]; }
		}

		/// <summary>
		/// Конструктор ссылки
		/// </summary>
		/// <param name="compositePrimaryKey">Строковое представление составного ключа "EntityName:[ISN_PROT=100;NUM_PP=1]"</param>
		public PROT_FILE_SSCAN_Ref(string compositePrimaryKey)
			: base(compositePrimaryKey)
		{
		}

		/// <summary>
		/// Загрузить сущность
		/// </summary>
		public PROT_FILE_SSCAN_Entity Entity
		{
			// Each access runs a new load through the base class, so keep the result rather than
			// reading the property again.
			get { return base.LoadEntity<PROT_FILE_SSCAN_Entity>(); }
		}
	}

	/// <summary>
	/// Восстановленая секция таблицы: PROT_FILE_SSCAN - Ссылки на сканированные файлы образов документа
	/// </summary>
	[Serializable]
	public class PROT_FILE_SSCAN_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			// Identity is the pair of scan stream and sequence number, so two rows with the same
			// ISN_PROT differ only by NUM_PP.
			get { return new PROT_FILE_SSCAN_Ref(this.ISN_PROT, this.NUM_PP); }
		}

		/// <summary>
		/// Ссылка на владельца секции
		/// </summary>
		public PROT_STREAM_SCAN_Ref PROT_STREAM_SCAN_Ref
		{
			get { return new PROT_STREAM_SCAN_Ref(this.ISN_PROT); }
		}

		/// <summary>
		/// Владелец
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			// The owner is the scan stream with the same ISN_PROT, so every file row belongs to
			// exactly one stream.
			get { return this.PROT_STREAM_SCAN_Ref; }
		}

		/// <summary>
		/// Уникальный номер записи в таблице. Стрима сканов.
		/// </summary>
		public long ISN_PROT
		{
			get { return (long) _values[(int) Fld.ISN_PROT]; }
			set { SetVal((int) Fld.ISN_PROT, value); }
		}

		/// <summary>
		/// Номер по порядку
		/// </summary>
		public int NUM_PP
		{
			// Part of the key and non-nullable, so the int cast throws if the slot is empty.
			get { return (int) _values[(int) Fld.NUM_PP]; }
			set { SetVal((int) Fld.NUM_PP, value); }
		}

		/// <summary>
		/// Номер сканирования
		/// </summary>
		public int? SCAN_NUM
		{
			get { return (int?) _values[(int) Fld.SCAN_NUM]; }
			set { SetVal((int) Fld.SCAN_NUM, value); }
		}

		/// <summary>
		/// Имя файла
		/// </summary>
		public string NAME_FILE
		{
			get { return (string) _values[(int) Fld.NAME_FILE]; }
			set { SetVal((int) Fld.NAME_FILE, value); }
		}

		/// <summary>
		/// Статус секции.
		/// </summary>
		/// <remarks>
		/// Если 0, то структура секции не менялась и выполнить ее печать можно без вызова анализатора.
		/// Если 1, то это признак того, что структура секции изменена, поэтому будет выполнятья анализ секции перед печатью
		/// и будет сформировано окончательное представление для печати
		/// </remarks>
		public int? STATUS_FILE
		{
			get { return (int?) _values[(int) Fld.STATUS_FILE]; }
			set { SetVal((int) Fld.STATUS_FILE, value); }
		}

		/// <summary>
		/// Общее число проанализированных страниц в секции. 
		/// </summary>
		public int? CNT_LIST_FILE
		{
			get { return (int?) _values[(int) Fld.CNT_LIST_FILE]; }
			set { SetVal((int) Fld.CNT_LIST_FILE, value); }
		}

		/// <summary>
		/// Дата удаления документа с указанной версии. 
		/// </summary>
		public DateTime? DATE_DEL
		{
			get { return (DateTime?) _values[(int) Fld.DATE_DEL]; }
			set { SetVal((int) Fld.DATE_DEL, value); }
		}

		/// <summary>
		/// Удаливший документ с указанной версии.
		/// </summary>
		public long? ISN_DEL
		{
			get { return (long?) _values[(int) Fld.ISN_DEL]; }
			set { SetVal((int) Fld.ISN_DEL, value); }
		}

		/// <summary>
		/// The indices follow the PROT_FILE_SSCAN column order starting at 2.
		/// </summary>
		private enum Fld
		{
			ISN_PROT = 2,
			NUM_PP = 3,
			SCAN_NUM = 4,
			NAME_FILE = 5,
			STATUS_FILE = 6,
			CNT_LIST_FILE = 7,
			DATE_DEL = 8,
			ISN_DEL = 9,
		}
	}
}

using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Протокол обработки входящего XML-файла"
	/// </summary>
	[Serializable]
	public class EKI_PROT_Ref : EntityLongRef<EKI_PROT_Entity>
	{
		public EKI_PROT_Ref(long ISN_PROT)
			: base(ISN_PROT)
		{
		}
		public long ISN_PROT
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Класс-сущность "Таблица протокола обработки входящего XML-файла"
	/// </summary>
	[Serializable]
	public class EKI_PROT_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			// Built from ISN_PROT on every read.
			get { return new EKI_PROT_Ref(ISN_PROT); }
		}

		public EKI_FILE_Ref FILE_IMPORT_Ref
		{
			// Both file references are nullable, so a protocol row may exist without the input
			// file or without the result file.
			get { return ISN_FILE_IMPORT == null ? null : new EKI_FILE_Ref((long)ISN_FILE_IMPORT); }
		}
		public EKI_FILE_Ref FILE_PROT_Ref
		{
			get { return ISN_FILE_PROT == null ? null : new EKI_FILE_Ref((long)ISN_FILE_PROT); }
		}

		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		private enum Fld
		{
			/// <summary>
			/// Slots 2 to 9; CADRE_KIND is nullable here, unlike on the link table, so rows that
			/// fail before a unit is identified can still be logged.
			/// </summary>
			ISN_PROT = 2,
			ISN_FILE_IMPORT,
			ISN_FILE_PROT,
			PROCESSING_TIME,
			CADRE_KIND,
			CADRE_CODE,
			RESULT_CODE,
			RESULT_TEXT,
		}
		/// <summary>
		/// Ключ записи.
		/// </summary>
		public long ISN_PROT
		{
			get { return (long)_values[(int)Fld.ISN_PROT]; }
			set { SetVal((int)Fld.ISN_PROT, value); }
		}
		/// <summary>
		/// Ссылка на контейнер с входящим XML-файлом. 
		/// </summary>
		public long? ISN_FILE_IMPORT
		{
			get { return (long?)_values[(int)Fld.ISN_FILE_IMPORT]; }
			set { SetVal((int)Fld.ISN_FILE_IMPORT, value); }
		}
		/// <summary>
		/// Ссылка на контейнер с выходным XML-файлом. 
		/// </summary>
		public long? ISN_FILE_PROT
		{
			get { return (long?)_values[(int)Fld.ISN_FILE_PROT]; }
			set { SetVal((int)Fld.ISN_FILE_PROT, value); }
		}
		/// <summary>
		/// Время выполнения запроса
		/// </summary>
		public DateTime PROCESSING_TIME
		{
			get { return (DateTime)_values[(int)Fld.PROCESSING_TIME]; }
			set { SetVal((int)Fld.PROCESSING_TIME, value); }
		}
		/// <summary>
		/// Где "Департамент" - ссылка на запись ORGANIZ_CL, где "Отдел"- ссылка на запись DEPARTMENT, где "Штатная единица" - на запись POST_CL.
		/// </summary>
		public int? CADRE_KIND
		{
			get { return (int?)_values[(int)Fld.CADRE_KIND]; }
			set { SetVal((int)Fld.CADRE_KIND, value); }
		}
		/// <summary>
		/// Код департамента,отдела или должности
		/// </summary>
		public string CADRE_CODE
		{
			get { return (string)_values[(int)Fld.CADRE_CODE]; }
			set { SetVal((int)Fld.CADRE_CODE, value); }
		}
		/// <summary>
		/// Код ошибки (вида) который приводит к ошибочному входному XML-файлу или 0, если ошибки нет.
		/// </summary>
		public int RESULT_CODE
		{
			get { return (int)_values[(int)Fld.RESULT_CODE]; }
			set { SetVal((int)Fld.RESULT_CODE, value); }
		}
		/// <summary>
		/// Текст ошибки, дополняющей код RESULT_CODE
		/// </summary>
		public string RESULT_TEXT
		{
			get { return (string)_values[(int)Fld.RESULT_TEXT]; }
			set { SetVal((int)Fld.RESULT_TEXT, value); }
		}

		public EKI_RESULT_DESC_Ref RESULT_DESC_Ref
		{
			// Always built, including for code 0, so the description table is expected to hold a
			// row for success as well.
			get { return new EKI_RESULT_DESC_Ref(RESULT_CODE); }
		}

		public EKI_PROT_Entity()
		{
		}
	}
}

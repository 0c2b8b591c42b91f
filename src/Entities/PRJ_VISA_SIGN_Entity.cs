using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PRJ_VISA_SIGN - справочник карточек согласования проекта
	/// </summary>
	[Serializable]
	public class PRJ_VISA_SIGN_Ref : EntityLongRef<PRJ_VISA_SIGN_Entity>
	{
		public PRJ_VISA_SIGN_Ref(long ISN_PRJ_VISA_SIGN)
			: base(ISN_PRJ_VISA_SIGN)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PRJ_VISA_SIGN
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PRJ_VISA_SIGN - справочник карточек согласования проекта
	/// </summary>
	[Serializable]
	public class PRJ_VISA_SIGN_Entity : EntityBase
	{
		#region Reference

		public override EntityBaseRef Ref
		{
			get { return new PRJ_VISA_SIGN_Ref(this.ISN_PRJ_VISA_SIGN); }
		}

		/// <summary>
		/// Ссылка на "Регистрационно-контрольная карточка проекта"
		/// </summary>
		public PRJ_RC_Ref PRJ_Ref
		{
			get { return new PRJ_RC_Ref(this.ISN_PRJ); }
		}

		/// <summary>
		/// PERSON_Ref and PERSON_PARENT_Ref return null when their code is null, and otherwise wrap
		/// the department code as is.
		/// </summary>
		public DEPARTMENT_Ref PERSON_Ref
		{
			get { return this.DUE_PERSON != null ? new DEPARTMENT_Ref(this.DUE_PERSON) : null; }
		}

		public DEPARTMENT_Ref PERSON_PARENT_Ref
		{
			get { return this.DUE_PERSON_PARENT != null ? new DEPARTMENT_Ref(this.DUE_PERSON_PARENT) : null; }
		}

		/// <summary>
		/// Ссылка на "Классификатор видов согласований"
		/// </summary>
		public VISA_TYPE_CL_Ref VISA_TYPE_Ref
		{
			// The long cast runs only after the null check, so a missing visa type gives a null
			// reference.
			get { return (this.ISN_VISA_TYPE != null) ? new VISA_TYPE_CL_Ref((long)this.ISN_VISA_TYPE) : null; }
		}

		#endregion Reference

		public override EntityBaseRef OwnerRef
		{
			get { return this.PRJ_Ref; }
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PRJ_VISA_SIGN
		{
			get { return (long)_values[(int)Fld.ISN_PRJ_VISA_SIGN]; }
			set { SetVal((int)Fld.ISN_PRJ_VISA_SIGN, value); }
		}

		/// <summary>
		/// ISN проекта документа (владелец)
		/// </summary>
		public long ISN_PRJ
		{
			get { return (long)_values[(int)Fld.ISN_PRJ]; }
			set { SetVal((int)Fld.ISN_PRJ, value); }
		}

		/// <summary>
		/// Тип согласования
		/// </summary>
		/// <remarks>
		/// Тип согласования или подписания. Сюда заносятся строковые константы, 
		/// определяющие тип согласования или подписания. Доступные сейчас варианты: «Согласование», «Подписание»
		/// </remarks>
		public int KIND
		{
			// The value is stored and read as an int even though the remarks speak of string
			// constants.
			get { return (int)_values[(int)Fld.KIND]; }
			set { SetVal((int)Fld.KIND, value); }
		}

		/// <summary>
		/// Тип согласования. Виза или собственно согласование?
		/// </summary>
		public int? SIGN_TYPE
		{
			get { return (int?)_values[(int)Fld.SIGN_TYPE]; }
			set { SetVal((int)Fld.SIGN_TYPE, value); }
		}

		/// <summary>
		/// Отчетная дата выполнения. 
		/// </summary>
		public DateTime? REP_DATE
		{
			get { return (DateTime?)_values[(int)Fld.REP_DATE]; }
			set { SetVal((int)Fld.REP_DATE, value); }
		}

		/// <summary>
		/// Должностное лицо, для которого создано данное согласование.
		/// </summary>
		public string DUE_PERSON
		{
			get { return (string)_values[(int)Fld.DUE_PERSON]; }
			set { SetVal((int)Fld.DUE_PERSON, value); }
		}

		
		/// <summary>
		/// Кем создано данное согласование.
		/// </summary>
		public string DUE_PERSON_PARENT
		{
			get { return (string)_values[(int)Fld.DUE_PERSON_PARENT]; }
			set { SetVal((int)Fld.DUE_PERSON_PARENT, value); }
		}

		/// <summary>
		/// Параллельное согластование. Согласование, дающее согласующемуся возможность выполнить это согласование одновременно с другими согласующими, к которым он попадает в маршрут движения проекта
		/// </summary>
		public int WAIT_FLAG
		{
			// Not nullable, so the unboxing cast throws if the row holds null in this column. The
			// same applies to TERM_FLAG, RESERVE_FOLDER_FLAG and ALLOW_FILE_CHANGE.
			get { return (int)_values[(int)Fld.WAIT_FLAG]; }
			set { SetVal((int)Fld.WAIT_FLAG, value); }
		}

		/// <summary>
		/// Вес карточки 
		/// </summary>
		public long? WEIGHT_SND
		{
			get { return (long?)_values[(int)Fld.WEIGHT_SND]; }
			set { SetVal((int)Fld.WEIGHT_SND, value); }
		}

		/// <summary>
		/// Крайний срок завершения согласования 
		/// </summary>
		public int? TERM
		{
			get { return (int?)_values[(int)Fld.TERM]; }
			set { SetVal((int)Fld.TERM, value); }
		}

		public int TERM_FLAG
		{
			get { return (int)_values[(int)Fld.TERM_FLAG]; }
			set { SetVal((int)Fld.TERM_FLAG, value); }
		}

		/// <summary>
		/// Дата выполнения согласования, вычисленная через дату контроля и срок контроля 
		/// </summary>
		public DateTime? TERM_DATE
		{
			get { return (DateTime?)_values[(int)Fld.TERM_DATE]; }
			set { SetVal((int)Fld.TERM_DATE, value); }
		}

		/// <summary>
		/// Ссылка на вид согласования
		/// </summary>
		public long? ISN_VISA_TYPE
		{
			get { return (long?)_values[(int)Fld.ISN_VISA_TYPE]; }
			set { SetVal((int)Fld.ISN_VISA_TYPE, value); }
		}

		/// <summary>
		/// Дата отсылки по согласованию в секретариат 
		/// </summary>
		public DateTime? RECEIVE_DATE
		{
			get { return (DateTime?)_values[(int)Fld.RECEIVE_DATE]; }
			set { SetVal((int)Fld.RECEIVE_DATE, value); }
		}

		/// <summary>
		/// Текст редакторского согласования 
		/// </summary>
		public string REP_TEXT
		{
			get { return (string)_values[(int)Fld.REP_TEXT]; }
			set { SetVal((int)Fld.REP_TEXT, value); }
		}

		/// <summary>
		/// не разрешено вкладывать файлы в резервные папки
		/// </summary>
		public int RESERVE_FOLDER_FLAG
		{
			get { return (int)_values[(int)Fld.RESERVE_FOLDER_FLAG]; }
			set { SetVal((int)Fld.RESERVE_FOLDER_FLAG, value); }
		}

		/// <summary>
		/// Примечание
		/// </summary>
		public string NOTE
		{
			get { return (string)_values[(int)Fld.NOTE]; }
			set { SetVal((int)Fld.NOTE, value); }
		}

		/// <summary>
		/// Вес ссылки или порядковый № визы 
		/// </summary>
		public long? WEIGHT
		{
			get { return (long?)_values[(int)Fld.WEIGHT]; }
			set { SetVal((int)Fld.WEIGHT, value); }
		}

		/// <summary>
		/// Дата записи 
		/// </summary>
		public DateTime? INS_DATE
		{
			// The insert and update audit fields have getters only, so they are filled from the
			// stored row and never set here.
			get { return (DateTime?)_values[(int)Fld.INS_DATE]; }
		}

		/// <summary>
		/// Пользователь, выполнивший запись 
		/// </summary>
		public long? INS_WHO
		{
			get { return (long?)_values[(int)Fld.INS_WHO]; }
		}

		/// <summary>
		/// Дата последней операции записи в строку 
		/// </summary>
		public DateTime? UPD_DATE
		{
			get { return (DateTime?)_values[(int)Fld.UPD_DATE]; }
		}

		/// <summary>
		/// Код пользователя последней операции записи в строку
		/// </summary>
		public long? UPD_WHO
		{
			get { return (long?)_values[(int)Fld.UPD_WHO]; }
		}

		/// <summary>
		/// Пояснение к причине протестовать визу. 
		/// </summary>
		public string PROT_COMMENT
		{
			get { return (string)_values[(int)Fld.PROT_COMMENT]; }
			set { SetVal((int)Fld.PROT_COMMENT, value); }
		}

		public int ALLOW_FILE_CHANGE
		{
			get { return (int)_values[(int)Fld.ALLOW_FILE_CHANGE]; }
			set { SetVal((int)Fld.ALLOW_FILE_CHANGE, value); }
		}

		/// <summary>
		/// Вид примечания
		/// </summary>
		/// <remarks>Тип примечания. 
		/// Когда текст примечания создается не пользователем, а программно,
		/// сюда заносится признак соответствующего типа.
		/// 1 - Автоматическая отправка по согласованию. Это примечание автоматически создается вместе с автоматическим выполнением задач MSO для согласований.
		/// 2 - Проставлен признак контрольности. Это примечание автоматически создается вместе с установлением признака контрольности.
		/// 3 - Снят признак контрольности. Аналогично с предыдущим - примечание создается автоматически в момент снятия признака контрольности</remarks>
		public int? SYS_NOTE
		{
			get { return (int?)_values[(int)Fld.SYS_NOTE]; }
			set { SetVal((int)Fld.SYS_NOTE, value); }
		}

		/// <summary>
		/// The slot numbers follow the column order of PRJ_VISA_SIGN from index 2 onward, and must
		/// be renumbered together if a column is added.
		/// </summary>
		private enum Fld
		{
			ISN_PRJ_VISA_SIGN = 2,
			ISN_PRJ = 3,
			KIND = 4,
			SIGN_TYPE = 5,
			REP_DATE = 6,
			DUE_PERSON = 7,
			DUE_PERSON_PARENT = 8,
			WAIT_FLAG = 9,
			WEIGHT_SND = 10,
			TERM = 11,
			TERM_FLAG = 12,
			TERM_DATE = 13,
			ISN_VISA_TYPE = 14,
			RECEIVE_DATE = 15,
			REP_TEXT = 16,
			RESERVE_FOLDER_FLAG = 17,
			NOTE = 18,
			WEIGHT = 19,
			INS_DATE = 20,
			INS_WHO = 21,
			UPD_DATE = 22,
			UPD_WHO = 23,
			PROT_COMMENT = 24,
			ALLOW_FILE_CHANGE = 25,
			SYS_NOTE = 26,
		}
	}
}

/*
 * Lookup table of EKI result codes and their descriptions. The ref keys a row by an int stored
 * under the name RESULT_CODE in the EntityBaseRef indexer, and the entity rebuilds that ref from
 * its RESULT_CODE column. EKI_PROT_Entity's RESULT_DESC_Ref builds the same ref from its own
 * RESULT_CODE, which is how a protocol row reaches its description. The public constants give
 * names to the code values.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Таблица описаний кодов ошибок ЕКИ"
	/// </summary>
	[Serializable]
	public class EKI_RESULT_DESC_Ref : EntityBaseRef
	{
		/// <summary>
		/// The indexer name must match the one the RESULT_CODE getter reads. With a mismatch, that
		/// getter would unbox null into int and throw.
		/// </summary>
		public EKI_RESULT_DESC_Ref(int RESULT_CODE)
		{
			this["RESULT_CODE"] = RESULT_CODE;
		}
		public int RESULT_CODE
		{
			get { return (int)(this["RESULT_CODE"]); }
		}

	}

	/// <summary>
	/// Класс-сущность "Таблица описаний кодов ошибок ЕКИ"
	/// </summary>
	[Serializable]
	public class EKI_RESULT_DESC_Entity : EntityBase
	{
		#region Список всех возможных кодов ошибок

		/// <summary>
		/// These values are what RESULT_CODE holds in protocol rows, so renumbering one makes
		/// stored rows resolve to a different description. Every code from 1 to 22 has a name, and
		/// 0 is CODE_OK.
		/// </summary>
		public const int CODE_SYSTEM_ERROR_ON_FILE = 1;
		public const int CODE_INVALID_XML_OR_SCHEMA = 2;
		public const int CODE_DELO_DB_CLOSED = 3;

		public const int CODE_NO_LINK_FOR_OFF_DELETE = 4;
		public const int CODE_LINK_ALREADY_EXISTS = 5;
		public const int CODE_NO_PARENT_DEP_FOR_DEP_CREATE = 6;
		public const int CODE_NO_PARENT_DEP_FOR_OFF_CREATE = 7;
		public const int CODE_NO_LINK_FOR_DEP_EDIT = 8;
		public const int CODE_NO_LINK_FOR_OFF_EDIT = 9;

		public const int CODE_DEP_DATE_OPEN_LT_PARENT_DATE_OPEN = 10;
		public const int CODE_DEP_DATE_CLOSE_GT_PARENT_DATE_CLOSE = 11;
		public const int CODE_DEP_DATE_OPEN_GT_DATE_CLOSE = 12;

		public const int CODE_OFF_DATE_OPEN_LT_PARENT_DATE_OPEN = 13;
		public const int CODE_OFF_DATE_CLOSE_GT_PARENT_DATE_CLOSE = 14;
		public const int CODE_OFF_DATE_OPEN_GT_DATE_CLOSE = 15;

		public const int CODE_DEP_TERM_VIOLATE_CHILD_TERM = 16;
		public const int CODE_CHILD_DEP_EXIST_FOR_DEP_DELETE = 17;
		public const int CODE_DEP_CLOSE_DATE_LT_TODAY = 18;

		public const int CODE_OFF_CLOSE_DATE_LT_TODAY = 19;
		public const int CODE_INVALID_POST_NAME = 20;

		public const int CODE_DEP_DELETE_NOT_ALLOWED = 21;

		public const int CODE_INVALID_FILE_SIZE = 22;

		/// <summary>
		/// Zero means no error, which matches the EKI_PROT_Entity comment on RESULT_CODE.
		/// </summary>
		public const int CODE_OK = 0;

		#endregion

		public override EntityBaseRef Ref
		{
			get { return new EKI_RESULT_DESC_Ref(RESULT_CODE); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		/// <summary>
		/// RESULT_CODE is slot 2 and DESCRIPTION is slot 3 of the inherited _values array.
		/// </summary>
		private enum Fld
		{
			RESULT_CODE = 2,
			DESCRIPTION,
		}
		/// <summary>
		/// Код ошибки
		/// </summary>
		public int RESULT_CODE
		{
			get { return (int)_values[(int)Fld.RESULT_CODE]; }
			set { SetVal((int)Fld.RESULT_CODE, value); }
		}
		/// <summary>
		/// Описание ошибки
		/// </summary>
		public string DESCRIPTION
		{
			get { return (string)_values[(int)Fld.DESCRIPTION]; }
			set { SetVal((int)Fld.DESCRIPTION, value); }
		}

		public EKI_RESULT_DESC_Entity()
		{
		}
	}
}

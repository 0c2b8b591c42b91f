using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PRJ_DEFAULT
	/// </summary>
	[Serializable]
	public class PRJ_DEFAULT_Ref : EntityStringRef< PRJ_DEFAULT_Entity >
	{
		/// <summary>
		/// Keyed by a string id, not a number.
		/// </summary>
		public PRJ_DEFAULT_Ref(string DEFAULT_ID) : base(DEFAULT_ID) {}

		/// <summary>
		/// идентификатор эл.
		/// </summary>
		public string DEFAULT_ID { get { return Value; } }
	}
	/// <summary>
	/// цБ#протокола
	/// </summary>
	[Serializable]
	public class PRJ_DEFAULT_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в PRJ_DEFAULT
		/// </summary>
		public override EntityBaseRef Ref { get { return new PRJ_DEFAULT_Ref(DEFAULT_ID); } }
		
		/// <summary>
		/// Default definitions have no owner record.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return null; } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read.
		/// </summary>
		private enum Fld
		{
			/// <summary>цБ#протокола</summary>
			DEFAULT_ID = 2,
			/// <summary>идентификатор (1- организация, 2 - проект)</summary>
			DEFAULT_TYPE = 3,
			/// <summary>название параметра</summary>
			DESCRIPTION = 4,
			/// <summary>Указатель на раздел (если заполнен)</summary>
			CLASSIF_ID = 5,
		}

		/// <summary>
		/// идентификатор эл.<br">
		/// Занимаемая позиция: 2<br />
		/// цБ#протокола
		/// </summary>
		public string DEFAULT_ID { get { return (string)_values[ 2 ]; } set { SetVal( (int)Fld.DEFAULT_ID, value ); } }

		/// <summary>идентификатор (1- организация, 2 - проект)</summary>
		public string DEFAULT_TYPE { get { return (string)_values[ 3 ]; } set { SetVal( (int)Fld.DEFAULT_TYPE, value ); } }

		/// <summary>название параметра</summary>
		public string DESCRIPTION { get { return (string)_values[ 4 ]; } set { SetVal( (int)Fld.DESCRIPTION, value ); } }

		/// <summary>Указатель на раздел (если заполнен)</summary>
		public int? CLASSIF_ID { get { return (int?)_values[ 5 ]; } set { SetVal( (int)Fld.CLASSIF_ID, value ); } }
	}
}

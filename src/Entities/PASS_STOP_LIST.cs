using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PASS_STOP_LIST
	/// </summary>
	[Serializable]
	public class PASS_STOP_LIST_Ref : EntityLongRef< PASS_STOP_LIST_Entity >
	{
		/// <summary>
		/// Numeric key of one word excluded from full-text search.
		/// </summary>
		public PASS_STOP_LIST_Ref(long ISN_PASS_STOP_LIST) : base(ISN_PASS_STOP_LIST) {}

		/// <summary>
		/// кэш записи слова
		/// </summary>
		public long ISN_PASS_STOP_LIST { get { return Value; } }
	}
	/// <summary>
	/// Список слов, не индексируемых при полнотекстном поиске
	/// </summary>
	[Serializable]
	public class PASS_STOP_LIST_Entity : EntityBase
	{

		/// <summary>
		/// Ссылка на запись в PASS_STOP_LIST
		/// </summary>
		public override EntityBaseRef Ref { get { return new PASS_STOP_LIST_Ref(ISN_PASS_STOP_LIST); } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read.
		/// </summary>
		private enum Fld
		{
			/// <summary>кэш записи слова</summary>
			ISN_PASS_STOP_LIST = 2,
			/// <summary>Не индексируемое слово</summary>
			CLASSIF_NAME = 3,
		}

		/// <summary>
		/// кэш записи слова<br">
		/// Занимаемая позиция: 2<br />
		/// кэш записи в PASS_STOP_LIST
		/// </summary>
		public long ISN_PASS_STOP_LIST { get { return (long)_values[ 2 ]; } set { SetVal( (int)Fld.ISN_PASS_STOP_LIST, value ); } }

		/// <summary>Не индексируемое слово</summary>
		public string CLASSIF_NAME { get { return (string)_values[ 3 ]; } set { SetVal( (int)Fld.CLASSIF_NAME, value ); } }
		
		
		/// <summary>
		/// Stop words belong to the system parameters record, which takes no key value.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return new SYS_PARMS_Ref(); } }
	}
}

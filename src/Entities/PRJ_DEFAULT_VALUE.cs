using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PRJ_DEFAULT_VALUE
	/// </summary>
	[Serializable]
	public class PRJ_DEFAULT_VALUE_Ref : CompositePKEntityBaseRef
	{
		/// <summary>
		/// The key has two parts, DUE and DEFAULT_ID, kept by name; both are needed to find one
		/// value.
		/// </summary>
		public PRJ_DEFAULT_VALUE_Ref(string DUE, string DEFAULT_ID) { this["DUE"] = DUE; this["DEFAULT_ID"] = DEFAULT_ID; }

		/// <summary>
		/// ссылка на выбранную запись из списка документов
		/// </summary>
		public string DUE { get { return (string)this["DUE"]; } }

		/// <summary>
		/// идентификатор эл.
		/// </summary>
		public string DEFAULT_ID { get { return (string)this["DEFAULT_ID"]; } }

		/// <summary>
		/// Builds the reference from a single string holding the whole composite key; the base
		/// class parses it.
		/// </summary>
		public PRJ_DEFAULT_VALUE_Ref(string compositePrimaryKey) : base(compositePrimaryKey) {}
		/// <summary>
		/// Loads the record on every read; no copy is kept in this reference.
		/// </summary>
		public PRJ_DEFAULT_VALUE_Entity Entity { get{ return LoadEntity<PRJ_DEFAULT_VALUE_Entity>(); } }
	}
	/// <summary>
	/// цБ#протокола Значения по умолчанию
	/// </summary>
	[Serializable]
	public class PRJ_DEFAULT_VALUE_Entity : CompositePKEntityBase
	{

		/// <summary>
		/// Ссылка на запись в PRJ_DEFAULT_VALUE
		/// </summary>
		public override EntityBaseRef Ref { get { return new PRJ_DEFAULT_VALUE_Ref(DUE, DEFAULT_ID); } }
		/// <summary>
		/// Null when DUE is unset, and then OwnerRef is null as well.
		/// </summary>
		public DOCGROUP_CL_Ref DOCGROUP_CL_Ref { get { if (DUE != null) return new DOCGROUP_CL_Ref(DUE); else return null; } }
		/// <summary>
		/// Always built, even when DEFAULT_ID is null.
		/// </summary>
		public PRJ_DEFAULT_Ref DEFAULT_Ref { get { return new PRJ_DEFAULT_Ref(DEFAULT_ID); } }
				
		/// <summary>
		/// A default value belongs to the document group named by DUE.
		/// </summary>
		public override EntityBaseRef OwnerRef { get { return DOCGROUP_CL_Ref; } }

		/// <summary>
		/// Values are slot positions in the value array and must stay equal to the indices the
		/// getters read.
		/// </summary>
		private enum Fld
		{
			/// <summary>цБ#протокола Значения по умолчанию</summary>
			DUE = 2,
			/// <summary>идентификатор эл.</summary>
			DEFAULT_ID = 3,
			/// <summary>Группа</summary>
			ISN_DOCGROUP = 4,
			/// <summary>Значение</summary>
			VALUE = 5,
		}

		/// <summary>
		/// цБ#протокола Значения по умолчанию<br">
		/// Занимаемая позиция: 2<br />
		/// ссылка на выбранную запись из списка документов
		/// </summary>
		public string DUE { get { return (string)_values[ 2 ]; } set { SetVal( (int)Fld.DUE, value ); } }

		/// <summary>
		/// цБ#протокола Значения по умолчанию<br">
		/// Занимаемая позиция: 3<br />
		/// идентификатор эл.
		/// </summary>
		public string DEFAULT_ID { get { return (string)_values[ 3 ]; } set { SetVal( (int)Fld.DEFAULT_ID, value ); } }

		/// <summary>Группа</summary>
		public long ISN_DOCGROUP { get { return (long)_values[ 4 ]; } }

		/// <summary>Значение</summary>
		public string VALUE { get { return (string)_values[ 5 ]; } set { SetVal( (int)Fld.VALUE, value ); } }
	}
}

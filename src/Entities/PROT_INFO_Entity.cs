using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PROT_INFO - содержит дополнительные текстовые поля справочника "Эл. протоколы" PROT_STREAM_SCAN.
	/// </summary>
	[Serializable]
	public class PROT_INFO_Ref : EntityLongRef<PROT_INFO_Entity>
	{
		public PROT_INFO_Ref(long ISN_PROT_INFO)
			: base(ISN_PROT_INFO)
		{
		}

		public long ISN_PROT_INFO
		{
			get { return Value; }
		}
	}

	/// <summary>
	/// Сущность таблицы PROT_INFO - содержит дополнительные текстовые поля справочника "Эл. протоколы" PROT_STREAM_SCAN.
	/// </summary>
	[Serializable]
	public class PROT_INFO_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new PROT_INFO_Ref(this.ISN_PROT_INFO); }
		}

		/// <summary>
		/// Ссылка на TEXT - значение поля, которое содержит длинный текст. Текст вызова функции
		/// </summary>
		public long ISN_PROT_INFO
		{
			// The key is non-nullable, and unboxing throws if it is not loaded.
			get { return (long)_values[(int)Fld.ISN_PROT_INFO]; }
			set { SetVal((int)Fld.ISN_PROT_INFO, value); }
		}

		/// <summary>
		/// Тело функции
		/// </summary>
		public string INFO
		{
			get { return (string)_values[(int)Fld.INFO]; }
			set { SetVal((int)Fld.INFO, value); }
		}

		/// <summary>
		/// The record names itself as its own owner, so code that walks owners upward stops here
		/// rather than reaching a parent.
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
		    get { return this.Ref; }
		}

		/// <summary>
		/// Only two columns are mapped, at slots 2 and 3.
		/// </summary>
		private enum Fld
		{
			ISN_PROT_INFO = 2,
			INFO = 3,
		}
	}
}

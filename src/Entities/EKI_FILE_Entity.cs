/*
 * Reference and entity for the file archive. ISN_FILE, FILE_KIND and FILE_NAME sit in slots 2 to 4
 * of the inherited _values array through Fld. CONTENTS is reached by its column name through the
 * base indexer and the string overload of SetVal. EKI_PROT_Entity links here through its
 * ISN_FILE_IMPORT and ISN_FILE_PROT columns.
 */
using System;
using System.Data.Common;
using Briraria.Delo.Common;
using Briraria.Platform.Fdulz.Abstractions;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы "Таблица архива файлов"
	/// </summary>
	[Serializable]
	public class EKI_FILE_Ref : EntityLongRef<EKI_FILE_Entity>
	{
		public EKI_FILE_Ref(long ISN_FILE)
			: base(ISN_FILE)
		{
		}
		public long ISN_FILE
		{
			get { return Value; }
		}

	}

	/// <summary>
	/// Класс-сущность "Таблица архива файлов"
	/// </summary>
	[Serializable]
	public class EKI_FILE_Entity : EntityBase
	{
		public override EntityBaseRef Ref
		{
			get { return new EKI_FILE_Ref(ISN_FILE); }
		}
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		private enum Fld
		{
			ISN_FILE = 2,
			FILE_KIND,
			FILE_NAME,
		}
		public long ISN_FILE
		{
			get { return (long)_values[(int)Fld.ISN_FILE]; }
			set { SetVal((int)Fld.ISN_FILE, value); }
		}
		public int FILE_KIND
		{
			get { return (int)_values[(int)Fld.FILE_KIND]; }
			set { SetVal((int)Fld.FILE_KIND, value); }
		}
		public string FILE_NAME
		{
			get { return (string)_values[(int)Fld.FILE_NAME]; }
			set { SetVal((int)Fld.FILE_NAME, value); }
		}
		/// <summary>
		/// CONTENTS is not in Fld, so no slot number is reserved for it. If the indexer returns
		/// null, the byte[] cast gives null, and any other non-byte-array value throws
		/// InvalidCastException.
		/// </summary>
		public byte[] CONTENTS
		{
			get { return (byte[])this["CONTENTS"]; }
			set { SetVal("CONTENTS", value); }
		}

		public EKI_FILE_Entity()
		{
		}
	}
}

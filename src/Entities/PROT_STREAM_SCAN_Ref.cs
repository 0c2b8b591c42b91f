using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ссылка на запись таблицы PROT_STREAM_SCAN - Справочник сканированных версий с электронными подписями
	/// </summary>
	[Serializable]
	public class PROT_STREAM_SCAN_Ref : EntityLongRef<PROT_STREAM_SCAN_Entity>
	{
		/// <summary>
		/// The stream key ISN_PROT is also the first part of the key of each PROT_FILE_SSCAN row in
		/// that stream.
		/// </summary>
		public PROT_STREAM_SCAN_Ref(long ISN_PROT)
			: base(ISN_PROT)
		{
		}

		/// <summary>
		/// Уникальный номер записи в таблице
		/// </summary>
		public long ISN_PROT
		{
			get { return Value; }
		}
	}
}

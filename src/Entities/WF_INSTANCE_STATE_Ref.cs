using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Key is the byte array STATE_ID. There is no Entity accessor here, unlike WF_INSTANCE_Ref.
	/// </summary>
	[Serializable]
	public class WF_INSTANCE_STATE_Ref : EntityBaseRef
	{
		/// <summary>
		/// Конструктор ссылки на состояние экземпляра процесса
		/// </summary>
		/// <param name="STATE_ID"></param>
		public WF_INSTANCE_STATE_Ref(Byte[] STATE_ID)
		{
			this["STATE_ID"] = STATE_ID;
		}
		/// <summary>
		/// :ENG:State identification
		/// </summary>
		public Byte[] STATE_ID { get { return (Byte[])this["STATE_ID"]; } }
	}
}

using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Identifies a host by ISN_SERVICE. Entity calls LoadEntity on every read.
	/// </summary>
	[Serializable]
	public class WF_SERVICE_Ref : EntityBaseRef
	{
		/// <summary>
		/// Конструктор ссылки на WF Service Host
		/// </summary>
		/// <param name="ISN_SERVICE"></param>
		public WF_SERVICE_Ref(Int32 ISN_SERVICE)
		{
			this["ISN_SERVICE"] = ISN_SERVICE;
		}
		/// <summary>
		/// :ENG:Accessor for related entity
		/// </summary>
		public WF_SERVICE_Entity Entity { get { return this.LoadEntity<WF_SERVICE_Entity>(); } }
		/// <summary>
		/// :ENG:Host identification
		/// </summary>
		public Int32 ISN_SERVICE { get { return (Int32)this["ISN_SERVICE"]; } }
	}
}

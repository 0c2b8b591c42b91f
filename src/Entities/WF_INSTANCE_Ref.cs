using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Identifies an instance by ISN_INSTANCE. Entity calls LoadEntity on every read rather than
	/// holding the row.
	/// </summary>
	[Serializable]
	public class WF_INSTANCE_Ref : EntityBaseRef
	{
		/// <summary>
		/// Конструктор ссылки на WF - экземпляр процесса
		/// </summary>
		/// <param name="ISN_INSTANCE"></param>
		public WF_INSTANCE_Ref(Int32 ISN_INSTANCE)
		{
			this["ISN_INSTANCE"] = ISN_INSTANCE;
		}
		/// <summary>
		/// :ENG:Accessor for related entity
		/// </summary>
		public WF_INSTANCE_Entity Entity { get { return this.LoadEntity<WF_INSTANCE_Entity>(); } }
		/// <summary>
		/// :ENG:Instance identification
		/// </summary>
		public Int32 ISN_INSTANCE { get { return (Int32)this["ISN_INSTANCE"]; } }
	}
}

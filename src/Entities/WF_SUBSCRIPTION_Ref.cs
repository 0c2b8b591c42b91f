using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Two-part key. WF_SUBSCRIPTION_EVENT_Entity.OwnerRef builds the same pair, so both must carry
	/// identical ISN_INSTANCE and SUBSCRIPTION_ID values.
	/// </summary>
	[Serializable]
	public class WF_SUBSCRIPTION_Ref : EntityBaseRef
	{
		/// <summary>
		/// Конструктор ссылки на подписку
		/// </summary>
		/// <param name="ISN_INSTANCE"></param>
		/// <param name="SUBSCRIPTION_ID"></param>
		public WF_SUBSCRIPTION_Ref(Int32 ISN_INSTANCE, String SUBSCRIPTION_ID)
		{
			this["ISN_INSTANCE"] = ISN_INSTANCE;
			this["SUBSCRIPTION_ID"] = SUBSCRIPTION_ID;
		}
		/// <summary>
		/// :ENG:Reference to instance
		/// </summary>
		public Int32 ISN_INSTANCE { get { return (Int32)this["ISN_INSTANCE"]; } }
		/// <summary>
		/// :ENG:Subscription identification
		/// </summary>
		public String SUBSCRIPTION_ID { get { return (String)this["SUBSCRIPTION_ID"]; } }
	}
}

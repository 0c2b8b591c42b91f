using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Three-part key. Its first two parts, ISN_INSTANCE and SUBSCRIPTION_ID, are also the key of
	/// the owning WF_SUBSCRIPTION_Ref.
	/// </summary>
	[Serializable]
	public class WF_SUBSCRIPTION_EVENT_Ref : EntityBaseRef
	{
		/// <summary>
		/// Конструктор ссылки на событие подписки
		/// </summary>
		/// <param name="ISN_INSTANCE"></param>
		/// <param name="SUBSCRIPTION_ID"></param>
		/// <param name="ISN_EVENT"></param>
		public WF_SUBSCRIPTION_EVENT_Ref(Int32 ISN_INSTANCE, String SUBSCRIPTION_ID, Int32 ISN_EVENT)
		{
			this["ISN_INSTANCE"] = ISN_INSTANCE;
			this["SUBSCRIPTION_ID"] = SUBSCRIPTION_ID;
			this["ISN_EVENT"] = ISN_EVENT;
		}
		/// <summary>
		/// :ENG:Reference to instance
		/// </summary>
		public Int32 ISN_INSTANCE { get { return (Int32)this["ISN_INSTANCE"]; } }
		/// <summary>
		/// :ENG:Subscription identification
		/// </summary>
		public String SUBSCRIPTION_ID { get { return (String)this["SUBSCRIPTION_ID"]; } }
		/// <summary>
		/// :ENG:Event identification
		/// </summary>
		public Int32 ISN_EVENT { get { return (Int32)this["ISN_EVENT"]; } }
	}

	/// <summary>
	/// Event row owned by a subscription. Unlike its owner, KIND_EVENT here is a non-nullable
	/// Int32.
	/// </summary>
	[Serializable]
	public class WF_SUBSCRIPTION_EVENT_Entity : EntityBase
	{
		/// <summary>
		/// :ENG:Reference to current entity
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new WF_SUBSCRIPTION_EVENT_Ref(ISN_INSTANCE, SUBSCRIPTION_ID, ISN_EVENT); }
		}
		/// <summary>
		/// :ENG:Reference to related entity
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			// Rebuilt from this row's first two key fields, so changing either one points the
			// event at another subscription.
			get { return new WF_SUBSCRIPTION_Ref(ISN_INSTANCE, SUBSCRIPTION_ID); }
		}
		/// <summary>
		/// Built from DUE_DOCGROUP on each read, whatever that value is.
		/// </summary>
		public DOCGROUP_CL_Ref DOCGROUP_Ref { get { return new DOCGROUP_CL_Ref(DUE_DOCGROUP); } }

		/// <summary>
		/// :ENG:Reference to instance
		/// </summary>
		public Int32 ISN_INSTANCE
		{
			get { return (Int32)this["ISN_INSTANCE"]; }
			set { this.SetVal("ISN_INSTANCE", value); }
		}
		/// <summary>
		/// :ENG:Subscription identification
		/// </summary>
		public String SUBSCRIPTION_ID
		{
			get { return (String)this["SUBSCRIPTION_ID"]; }
			set { this.SetVal("SUBSCRIPTION_ID", value); }
		}
		/// <summary>
		/// :ENG:Event identification
		/// </summary>
		public Int32 ISN_EVENT
		{
			get { return (Int32)this["ISN_EVENT"]; }
			set { this.SetVal("ISN_EVENT", value); }
		}
		/// <summary>
		/// :ENG:Kind of event
		/// </summary>
		public Int32 KIND_EVENT
		{
			get { return (Int32)this["KIND_EVENT"]; }
			set { this.SetVal("KIND_EVENT", value); }
		}
		/// <summary>
		/// :ENG:Kind of object
		/// </summary>
		public Int32 KIND_OBJECT
		{
			get { return (Int32)this["KIND_OBJECT"]; }
			set { this.SetVal("KIND_OBJECT", value); }
		}
		/// <summary>
		/// :ENG:Identification of object
		/// </summary>
		public String OBJECT_ID
		{
			get { return (String)this["OBJECT_ID"]; }
			set { this.SetVal("OBJECT_ID", value); }
		}
		/// <summary>
		/// :ENG:Identification of document group
		/// </summary>
		public String DUE_DOCGROUP
		{
			get { return (String)this["DUE_DOCGROUP"]; }
			set { this.SetVal("DUE_DOCGROUP", value); }
		}
		/// <summary>
		/// :ENG:Flags
		/// </summary>
		public String FLAGS
		{
			// Named FLAGS here but FLAG on the subscription.
			get { return (String)this["FLAGS"]; }
			set { this.SetVal("FLAGS", value); }
		}
	}
}

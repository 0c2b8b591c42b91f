using System;
using Briraria.Delo.Common;
using System.Collections.Generic;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Subscription row keyed by ISN_INSTANCE and SUBSCRIPTION_ID. It owns its
	/// WF_SUBSCRIPTION_EVENT_Entity rows and has no owner itself.
	/// </summary>
	[Serializable]
	public class WF_SUBSCRIPTION_Entity : EntityBase
	{
		/// <summary>
		/// :ENG:Reference to current entity
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new WF_SUBSCRIPTION_Ref(ISN_INSTANCE, SUBSCRIPTION_ID); }
		}
		/// <summary>
		/// :ENG:Reference to related entity
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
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
		/// :ENG:Kind of event
		/// </summary>
		public Nullable<Int32> KIND_EVENT
		{
			get { return (Nullable<Int32>)this["KIND_EVENT"]; }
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
		/// :ENG:Flag
		/// </summary>
		public String FLAG
		{
			get { return (String)this["FLAG"]; }
			set { this.SetVal("FLAG", value); }
		}
		/// <summary>
		/// :ENG:State
		/// </summary>
		public WF_SUBSCRIPTION_STATE STATE
		{
			get { return (WF_SUBSCRIPTION_STATE)this["STATE"]; }
			// Stored as Int32, not as the enum the way STATE on WF_INSTANCE_Entity is. The getter
			// casts it back to the enum.
			set { this.SetVal("STATE", (Int32)value); }
		}
		/// <summary>
		/// :ENG:Identification of last sent event
		/// </summary>
		public Nullable<Int32> ISN_LAST_SENT_EVENT
		{
			get { return (Nullable<Int32>)this["ISN_LAST_SENT_EVENT"]; }
			set { this.SetVal("ISN_LAST_SENT_EVENT", value); }
		}
		/// <summary>
		/// No setter: callers can only work with the list the entity already holds. The cast throws
		/// if another type is stored under this name.
		/// </summary>
		public List<WF_SUBSCRIPTION_EVENT_Entity> WF_SUBSCRIPTION_EVENT_List
		{
			get { return (List<WF_SUBSCRIPTION_EVENT_Entity>)this["WF_SUBSCRIPTION_EVENT_List"]; }
		}
	}
}

using System;
using Briraria.Delo.Common;
using System.Workflow.Runtime;
using System.Workflow.Activities;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Saved state keyed by the byte array STATE_ID, not by ISN_INSTANCE. ISN_INSTANCE only links
	/// back through WF_INSTANCE_Ref.
	/// </summary>
	[Serializable]
	public class WF_INSTANCE_STATE_Entity : EntityBase
	{
		/// <summary>
		/// :ENG:Reference to current entity
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new WF_INSTANCE_STATE_Ref(STATE_ID); }
		}
		/// <summary>
		/// :ENG:Reference to related entity
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		public WF_INSTANCE_Ref WF_INSTANCE_Ref { get { return new WF_INSTANCE_Ref(ISN_INSTANCE); } }

		/// <summary>
		/// :ENG:Instance identification
		/// </summary>
		public Int32 ISN_INSTANCE
		{
			get { return (Int32)this["ISN_INSTANCE"]; }
			set { this.SetVal("ISN_INSTANCE", value); }
		}
		/// <summary>
		/// :ENG:State identification
		/// </summary>
		public Byte[] STATE_ID
		{
			get { return (Byte[])this["STATE_ID"]; }
			set { this.SetVal("STATE_ID", value); }
		}
		/// <summary>
		/// :ENG:Is scope state?
		/// </summary>
		public Int32 IS_SCOPE_STATE
		{
			// IS_SCOPE_STATE and IS_BLOCKED are Int32 flags, not bool.
			get { return (Int32)this["IS_SCOPE_STATE"]; }
			set { this.SetVal("IS_SCOPE_STATE", value); }
		}
		/// <summary>
		/// :ENG:Status identification of state
		/// </summary>
		public WorkflowStatus STATUS
		{
			// WorkflowStatus comes from System.Workflow.Runtime, so this entity needs that
			// assembly.
			get { return (WorkflowStatus)this["STATUS"]; }
			set { this.SetVal("STATUS", value); }
		}
		/// <summary>
		/// :ENG:Exception message
		/// </summary>
		public String ERR_MESSAGE
		{
			get { return (String)this["ERR_MESSAGE"]; }
			set { this.SetVal("ERR_MESSAGE", value); }
		}
		/// <summary>
		/// :ENG:Is blocked?
		/// </summary>
		public Int32 IS_BLOCKED
		{
			get { return (Int32)this["IS_BLOCKED"]; }
			set { this.SetVal("IS_BLOCKED", value); }
		}
		/// <summary>
		/// :ENG:Next timer date/time value
		/// </summary>
		public Nullable<DateTime> NEXT_TIMER
		{
			get { return (Nullable<DateTime>)this["NEXT_TIMER"]; }
			set { this.SetVal("NEXT_TIMER", value); }
		}
		/// <summary>
		/// :ENG:Serialized state
		/// </summary>
		public Byte[] STATE_DATA
		{
			get { return (Byte[])this["STATE_DATA"]; }
			set { this.SetVal("STATE_DATA", value); }
		}
	}
}

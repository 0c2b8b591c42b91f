using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Workflow instance row keyed by ISN_INSTANCE alone. It has no owner, so OwnerRef is null.
	/// </summary>
	[Serializable]
	public class WF_INSTANCE_Entity : EntityBase
	{
		/// <summary>
		/// :ENG:Reference to current entity
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new WF_INSTANCE_Ref(ISN_INSTANCE); }
		}
		/// <summary>
		/// :ENG:Reference to related entity
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
		}
		/// <summary>
		/// Both references are built anew on each read from the current key field, so a reference
		/// taken earlier does not follow later changes to that field.
		/// </summary>
		public WF_PROCESS_TYPE_Ref WF_PROCESS_TYPE_Ref { get { return new WF_PROCESS_TYPE_Ref(ISN_PROCESS_TYPE); } }
		public WF_SERVICE_Ref SERVICE_Ref { get { return new WF_SERVICE_Ref(ISN_SERVICE); } }

		/// <summary>
		/// :ENG:Instance identification
		/// </summary>
		public Int32 ISN_INSTANCE
		{
			// Unboxing to Int32 throws if the stored value is null. Nullable fields such as
			// KIND_OBJECT and INS_WHO use Nullable casts instead.
			get { return (Int32)this["ISN_INSTANCE"]; }
			set { this.SetVal("ISN_INSTANCE", value); }
		}
		/// <summary>
		/// :ENG:Host identification
		/// </summary>
		public Int32 ISN_SERVICE
		{
			get { return (Int32)this["ISN_SERVICE"]; }
			set { this.SetVal("ISN_SERVICE", value); }
		}
		/// <summary>
		/// :ENG:Host binary identification
		/// </summary>
		public Byte[] INSTANCE_ID
		{
			get { return (Byte[])this["INSTANCE_ID"]; }
			set { this.SetVal("INSTANCE_ID", value); }
		}
		/// <summary>
		/// :ENG:Process type identification
		/// </summary>
		public Int32 ISN_PROCESS_TYPE
		{
			get { return (Int32)this["ISN_PROCESS_TYPE"]; }
			set { this.SetVal("ISN_PROCESS_TYPE", value); }
		}
		/// <summary>
		/// :ENG:Kind of object
		/// </summary>
		public Nullable<Int32> KIND_OBJECT
		{
			get { return (Nullable<Int32>)this["KIND_OBJECT"]; }
			set { this.SetVal("KIND_OBJECT", value); }
		}
		/// <summary>
		/// :ENG:Object identification
		/// </summary>
		public String OBJECT_ID
		{
			get { return (String)this["OBJECT_ID"]; }
			set { this.SetVal("OBJECT_ID", value); }
		}
		/// <summary>
		/// :ENG:State
		/// </summary>
		public WF_INSTANCE_STATE STATE
		{
			// STATE and REQUESTED_ACTION store the enum value itself, not an Int32.
			get { return (WF_INSTANCE_STATE)this["STATE"]; }
			set { this.SetVal("STATE", value); }
		}
		/// <summary>
		/// :ENG:Exception message
		/// </summary>
		public String MESSAGE
		{
			get { return (String)this["MESSAGE"]; }
			set { this.SetVal("MESSAGE", value); }
		}
		/// <summary>
		/// :ENG:Requested action (0 - no action, 1 - Stop, 2 - Terminate)
		/// </summary>
		public WF_INSTANCE_ACTION REQUESTED_ACTION
		{
			get { return (WF_INSTANCE_ACTION)this["REQUESTED_ACTION"]; }
			set { this.SetVal("REQUESTED_ACTION", value); }
		}
		/// <summary>
		/// :ENG:Delete when complete?
		/// </summary>
		public Int32 DELETE_COMPLETED
		{
			get { return (Int32)this["DELETE_COMPLETED"]; }
			set { this.SetVal("DELETE_COMPLETED", value); }
		}
		/// <summary>
		/// :ENG:Parameters as XML
		/// </summary>
		public String PARAMS
		{
			get { return (String)this["PARAMS"]; }
			set { this.SetVal("PARAMS", value); }
		}
		public Nullable<Int32> INS_WHO
		{
			get { return (Nullable<Int32>)this["INS_WHO"]; }
			set { this.SetVal("INS_WHO", value); }
		}
	}
}

using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Service host row keyed by ISN_SERVICE. WF_INSTANCE_Entity points here through its own
	/// ISN_SERVICE.
	/// </summary>
	[Serializable]
	public class WF_SERVICE_Entity : EntityBase
	{
		/// <summary>
		/// :ENG:Reference to current entity
		/// </summary>
		public override EntityBaseRef Ref
		{
			get { return new WF_SERVICE_Ref(ISN_SERVICE); }
		}
		/// <summary>
		/// :ENG:Reference to related entity
		/// </summary>
		public override EntityBaseRef OwnerRef
		{
			get { return null; }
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
		/// :ENG:Display Name
		/// </summary>
		public String DISPLAY_NAME
		{
			get { return (String)this["DISPLAY_NAME"]; }
			set { this.SetVal("DISPLAY_NAME", value); }
		}
		/// <summary>
		/// :ENG:State of Host
		/// </summary>
		public WF_SERVICE_STATE STATE
		{
			get { return (WF_SERVICE_STATE)this["STATE"]; }
			set { this.SetVal("STATE", value); }
		}
		/// <summary>
		/// :ENG:Enabled to start?
		/// </summary>
		public Int32 ENABLED
		{
			// ENABLED is an Int32 flag. SERVICE_HOST and the nullable SERVICE_PORT may both be
			// null.
			get { return (Int32)this["ENABLED"]; }
			set { this.SetVal("ENABLED", value); }
		}
		/// <summary>
		/// :ENG:Host name of service
		/// </summary>
		public String SERVICE_HOST
		{
			get { return (String)this["SERVICE_HOST"]; }
			set { this.SetVal("SERVICE_HOST", value); }
		}
		/// <summary>
		/// :ENG:Port number of service
		/// </summary>
		public Nullable<Int32> SERVICE_PORT
		{
			get { return (Nullable<Int32>)this["SERVICE_PORT"]; }
			set { this.SetVal("SERVICE_PORT", value); }
		}
	}
}

/*
 * Save rule carrying USER_CL options: password flag and value, and DontAdjustTechDue.
 */
using Briraria.Delo;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public class USER_CL_TRule : SaveRule
	{
		public bool SetPassword { get; set; }

		public string NewPassword { get; set; }

		public bool DontAdjustTechDue { get; set; }
	}
}

/*
 * Save rule subtype holding two boolean options, ClearCabinet and MoveCabinet.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities {
	public class DepartmentCabinet_TRule : SaveRule {
		public bool ClearCabinet { get; set; }
		public bool MoveCabinet { get; set; }
	}
}

/*
 * Extends ClassifCascade_TRule with one boolean option, CascadeUpdate_Dates.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities {
	public class DepartmentCascade_TRule : ClassifCascade_TRule {
		public bool CascadeUpdate_Dates { get; set; }
	}
}

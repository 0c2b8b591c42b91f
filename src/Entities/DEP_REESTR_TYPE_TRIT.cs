/*
 * Save-time rule for DEP_REESTR_TYPE entities; it adds nothing to its Delo96ApiTRIT base.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

class DEP_REESTR_TYPE_TRIT : Delo96ApiTRIT {
	public DEP_REESTR_TYPE_TRIT(DEP_REESTR_TYPE_Entity entity, DEP_REESTR_TYPE_Entity original) : base(entity, original) {
	}

}

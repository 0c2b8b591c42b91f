/*
 * Business-logic wrapper for notification system parameter entities, with no rules of its own.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	internal class NTFY_SYSTEM_PARAMS_TRIT : Delo96ApiTRIT
	{
        public NTFY_SYSTEM_PARAMS_TRIT(NTFY_SYSTEM_PARAMS_Entity entity, NTFY_SYSTEM_PARAMS_Entity original)
			: base(entity, original)
		{ }
	}
}

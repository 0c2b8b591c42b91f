/*
 * Passes a WAPI_SESSION entity and its original to Delo96ApiTRIT, adding no rules.
 */
using Briraria.Delo;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	internal class WAPI_SESSION_TRIT : Delo96ApiTRIT
	{
		public WAPI_SESSION_TRIT(WAPI_SESSION_Entity entity, WAPI_SESSION_Entity original)
			: base(entity, original) { }
	}
}

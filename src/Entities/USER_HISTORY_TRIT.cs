/*
 * Passes a USER_HISTORY entity and its original to Delo96ApiTRIT, adding no rules.
 */
using Briraria.Delo;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public class USER_HISTORY_TRIT : Delo96ApiTRIT
	{
		public USER_HISTORY_TRIT(USER_HISTORY_Entity entity, USER_HISTORY_Entity original)
			: base(entity, original) { }
	}
}

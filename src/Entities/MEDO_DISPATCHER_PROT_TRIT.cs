/*
 * Business-logic wrapper for dispatcher protocol entities, adding no rules beyond its base class.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public class MEDO_DISPATCHER_PROT_TRIT : Delo96ApiTRIT
	{
        public MEDO_DISPATCHER_PROT_TRIT(MEDO_DISPATCHER_PROT_Entity entity, MEDO_DISPATCHER_PROT_Entity original)
			: base(entity, original)
		{ }
	}
}

/*
 * Pairs the entity with its original for the base class's save handling and adds no checks of its
 * own.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	internal class CITIZEN_NORMALIZED_TRIT : Delo96ApiTRIT
	{
		public CITIZEN_NORMALIZED_TRIT(CITIZEN_NORMALIZED_Entity entity, CITIZEN_NORMALIZED_Entity original)
		  : base((EntityBase)entity, (EntityBase)original)
		{
		}
	}
}

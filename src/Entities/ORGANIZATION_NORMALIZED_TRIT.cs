/*
 * Business-logic wrapper for normalized organization entities, adding no rules beyond its base
 * class.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    internal class ORGANIZATION_NORMALIZED_TRIT : Delo96ApiTRIT
    {
        public ORGANIZATION_NORMALIZED_TRIT(ORGANIZATION_NORMALIZED_Entity entity, ORGANIZATION_NORMALIZED_Entity original)
            : base(entity, original)
        { }
    }
}

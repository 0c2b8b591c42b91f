/*
 * Binds CUSTOM_STORAGE_ID entities to the shared Delo96ApiTRIT save handling without adding any
 * logic.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;
internal class CUSTOM_STORAGE_ID_TRIT : Delo96ApiTRIT
{
    public CUSTOM_STORAGE_ID_TRIT(CUSTOM_STORAGE_ID_Entity entity, CUSTOM_STORAGE_ID_Entity original) : base(entity, original) { }
}

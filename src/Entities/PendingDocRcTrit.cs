using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

// Placeholder until Entities/DOC_RC_TRIT*.cs join the build (they belong to another area): the
// resolution rules look for this TRIT among the items of a save. It saves its card the default
// way. Delete this file when DOC_RC_TRIT.cs is brought in.

internal class DOC_RC_TRIT : Delo96ApiTRIT
{
	public DOC_RC_TRIT(DOC_RC_Entity entity, DOC_RC_Entity original) : base(entity, original)
	{
	}
}

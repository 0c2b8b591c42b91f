using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

// Placeholder until Entities/PRJ_RC_TRIT.cs and Entities/RESOLUTION_TRIT.cs join the build (they
// belong to another area): the DOC_RC rules look for these TRITs among the items of a save. Each
// saves its entity the default way. Delete this file when those two files are brought in.

internal class PRJ_RC_TRIT : Delo96ApiTRIT
{
	public PRJ_RC_TRIT(PRJ_RC_Entity entity, PRJ_RC_Entity original) : base(entity, original)
	{
	}
}

internal class RESOLUTION_TRIT : Delo96ApiTRIT
{
	public RESOLUTION_TRIT(RESOLUTION_Entity entity, RESOLUTION_Entity original) : base(entity, original)
	{
	}

	public RESOLUTION_Entity Res { get { return (RESOLUTION_Entity)Entity; } }
}

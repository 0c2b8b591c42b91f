/*
 * Save logic for REF_UFOLDER_Entity: KIND_DOC is required, and for kinds 1 to 3 Save looks up the
 * DOC_RC_Entity by ISN_REF_DOC and copies its KIND_DOC before the base save.
 */
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

internal class REF_UFOLDER_TRIT : Delo96ApiTRIT
{
	public REF_UFOLDER_TRIT(REF_UFOLDER_Entity entity, REF_UFOLDER_Entity original)
		: base(entity, original)
	{
	}

	public override void BeforeSave()
	{
		base.BeforeSave();
		EntityTRIT.ValidateValueRequired(((EntityBase)Entity)["KIND_DOC"], "Вид элемента папки", (string)null, new object[0]);
	}

	public override void Save()
	{
		REF_UFOLDER_Entity _REF_UFOLDER_ETITY = (REF_UFOLDER_Entity)Entity;
		// Other kinds skip the lookup, and when no document is found KIND_DOC stays as given.
		switch ((int)Entity["KIND_DOC"])
		{
		case 1:
		case 2:
		case 3:
		{
			Query<DOC_RC_Entity> qEntity = new Query<DOC_RC_Entity>(LoadMode.ReadOnly);
			qEntity.SetCriterion((DOC_RC_Entity doc) => doc.ISN_DOC, _REF_UFOLDER_ETITY.ISN_REF_DOC);
			DOC_RC_Entity docEntity = EntityHelper.Search(qEntity).FirstOrDefault();
			if (docEntity != null && docEntity.KIND_DOC != _REF_UFOLDER_ETITY.KIND_DOC)
			{
				_REF_UFOLDER_ETITY.KIND_DOC = docEntity.KIND_DOC;
			}
			break;
		}
		}
		base.Save();
	}
}

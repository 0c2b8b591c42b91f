/*
 * Creates EKI_LINK entities that tie a cadre code to its parent code, each with a temporary ISN
 * from Changes.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class EKI_LINK_Helper : TypedHelper<EKI_LINK_Entity>
	{
		public EKI_LINK_Helper() :
			base()
		{
		}

		public EKI_LINK_Helper(RequestContextBase context) :
			base(context)
		{
		}

		public EKI_LINK_Entity Create(string code, string parentCode, DEPARTMENT_Entity dep)
		{
			Entity = EntityUpdateHelper.CreateEmpty<EKI_LINK_Entity>();
			Entity.ISN_LINK = Changes.CreateTempISN();
			Entity.CADRE_PARENT_CODE = parentCode;
			Entity.CADRE_CODE = code;
			// The kind and the department DUE are copied from the department, and this overload
			// also puts the entity into Changes.
			Entity.CADRE_KIND = dep.IS_NODE;
			Entity.DUE_DEP = dep.DUE;
			Changes.Put(Entity);
			return Entity;
		}

		public EKI_LINK_Entity Create(string code, string parentCode, int cadreKind)
		{
			Entity = EntityUpdateHelper.CreateEmpty<EKI_LINK_Entity>();
			Entity.ISN_LINK = Changes.CreateTempISN();
			Entity.CADRE_PARENT_CODE = parentCode;
			Entity.CADRE_CODE = code;
			Entity.CADRE_KIND = cadreKind;
			// Unlike the department overload, this one returns the entity without calling
			// Changes.Put and leaves DUE_DEP unset.
			return Entity;
		}

	}
}

/*
 * Creates new department records under a parent node and builds a length-capped display name from
 * a department. Create fills the new entity's tree and link fields from the parent, registers it
 * with Changes, and also keeps it in the helper's Entity property.
 */
using System;
using System.Linq;
using System.Security.Authentication;
using System.Text;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class DEPARTMENT_Helper : TypedHelper<DEPARTMENT_Entity>
    {
        public DEPARTMENT_Helper() : base() { }
        public DEPARTMENT_Helper(RequestContextBase context) : base(context) { }

        /// <summary>
        /// The parent must already have its ISN_NODE and DUE set, because the child's identity and
        /// path are built from them.
        /// </summary>
        public DEPARTMENT_Entity Create(DEPARTMENT_Entity parent, int is_node)
        {
            Entity = EntityUpdateHelper.CreateEmpty<DEPARTMENT_Entity>();

            Entity.ISN_NODE = Changes.CreateISN("SEQ_CLASSIF");
            // The child's DUE is the parent's DUE followed by a segment built from the newly
            // issued ISN, so the ISN must be assigned first.
            Entity.DUE = parent.DUE + ClassifTree.CreateDue(Entity.ISN_NODE);
            Entity.IS_NODE = is_node;
            Entity.ISN_HIGH_NODE = parent.ISN_NODE;
            Entity.DEPARTMENT_DUE = parent.DEPARTMENT_DUE;
            Entity.POST_H = 0;
            Entity.CARD_FLAG = 0;


            Changes.Put(Entity);
            return Entity;
        }


        public static string OfficialClassifName(DEPARTMENT_Entity department)
        {
            StringBuilder name = new StringBuilder(department.SURNAME).Append(" - ").Append(department.DUTY);
            // The name is "SURNAME - DUTY" cut to at most 254 characters, so a 300-character
            // result returns only its first 254; a null part contributes nothing, giving " - "
            // when both are null.
            return name.ToString(0, Math.Min(name.Length, 254));
        }
    }
}

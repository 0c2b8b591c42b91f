/*
 * Describes a rule classifier entry, keyed by ISN_LCLASSIF, with a kind, a document group, a
 * department and two configuration texts. The typed columns use Fld slots starting at 8, while the
 * two configuration strings are fetched by name. The group and department ids are turned into
 * references on demand.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_RULE_Ref : EntityLongRef<SEV_RULE_Entity>
    {
        public SEV_RULE_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SEV_RULE_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref
        {
            get { return new SEV_RULE_Ref(ISN_LCLASSIF); }
        }
        /// <summary>
        /// Returns null when no document group is set, so callers must null-check before following
        /// it.
        /// </summary>
        public DOCGROUP_CL_Ref DOCGROUP_Ref
        {
            get
            {
                if (DUE_DOCGROUP == null)
                    return null;
                return new DOCGROUP_CL_Ref(DUE_DOCGROUP);
            }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        public int RULE_KIND
        {
            get { return (int)_values[(int)Fld.RULE_KIND]; }
            set { SetVal((int)Fld.RULE_KIND, value); }
        }

        public string DUE_DOCGROUP
        {
            get { return (string)_values[(int)Fld.DUE_DOCGROUP]; }
            set { SetVal((int)Fld.DUE_DOCGROUP, value); }
        }

        public string DUE_DEP
        {
            get { return (string)_values[(int)Fld.DUE_DEP]; }
            set { SetVal((int)Fld.DUE_DEP, value); }
        }
        /// <summary>
        /// Unlike DOCGROUP_Ref, this has no null guard: a reference is built from DUE_DEP whatever
        /// it holds.
        /// </summary>
        public DEPARTMENT_Ref DEPARTMENT_Ref
        {
            get
            {
                return new DEPARTMENT_Ref(DUE_DEP);
            }
        }

        /// <summary>
        /// FILTER_CONFIG and SCRIPT_CONFIG go through the name indexer and have no Fld entry.
        /// </summary>
        public string FILTER_CONFIG
        {
            get { return (string)this["FILTER_CONFIG"]; }
            set { SetVal("FILTER_CONFIG", value); }
        }

        public string SCRIPT_CONFIG
        {
            get { return (string)this["SCRIPT_CONFIG"]; }
            set { SetVal("SCRIPT_CONFIG", value); }
        }

        /// <summary>
        /// Numbering starts at 8, as in the other classifier entities here, so indices below 8 are
        /// not touched by this class.
        /// </summary>
        private enum Fld
        {
            RULE_KIND = 8,
            DUE_DOCGROUP = 9,
            DUE_DEP = 10,
        }
    }
}

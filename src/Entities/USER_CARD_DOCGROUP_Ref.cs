/*
 * Identifies one document-group permission row of a user card by four parts: user, card department
 * `DUE_CARD`, document group `DUE` and function number. These rows are what
 * `USERCARD_Entity.GetRight` scans when it matches `DUE` prefixes for a right. The reference
 * stores each part by name and can load its entity.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class USER_CARD_DOCGROUP_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// All four parts are needed; `DUE_CARD` and `DUE` are separate values.
        /// </summary>
        public USER_CARD_DOCGROUP_Ref(Int64 ISN_LCLASSIF, String DUE_CARD, String DUE, Int32 FUNC_NUM)
        {
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
            this["DUE_CARD"] = DUE_CARD;
            this["DUE"] = DUE;
            this["FUNC_NUM"] = FUNC_NUM;
        }

        public long ISN_LCLASSIF
        {
            get { return (long)this["ISN_LCLASSIF"]; }
        }

        public string DUE_CARD
        {
            get { return (string)this["DUE_CARD"]; }
        }

        public string DUE
        {
            get { return (string)this["DUE"]; }
        }

        public int FUNC_NUM
        {
            get { return (int)this["FUNC_NUM"]; }
        }

        /// <summary>
        /// Takes the whole key as one string, parsed by the base class.
        /// </summary>
        public USER_CARD_DOCGROUP_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        public USER_CARD_DOCGROUP_Entity Entity
        {
            // Loads the row again on each read.
            get { return LoadEntity<USER_CARD_DOCGROUP_Entity>(); }
        }
    }
}

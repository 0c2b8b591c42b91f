/*
 * Describes one participant classifier entry and a typed reference to it keyed by ISN_LCLASSIF.
 * Stored columns live in the inherited _values slots addressed by Fld, starting at 8. The
 * participant links out to a channel, an organization and a list of participant-rule entities,
 * each reached through its own property.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class SEV_PARTICIPANT_Ref : EntityLongRef<SEV_PARTICIPANT_Entity>
    {
        public SEV_PARTICIPANT_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF)
        {
        }

        public long ISN_LCLASSIF
        {
            get { return Value; }
        }
    }

    [Serializable]
    public class SEV_PARTICIPANT_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref
        {
            get { return new SEV_PARTICIPANT_Ref(ISN_LCLASSIF); }
        }
        /// <summary>
        /// Always builds a reference from ISN_CHANNEL. That is a non-nullable long, so reading it
        /// with an empty slot throws during the unboxing.
        /// </summary>
        public SEV_CHANNEL_Ref CHANNEL_Ref
        {
            get
            {
                return new SEV_CHANNEL_Ref(ISN_CHANNEL);
            }
        }
        /// <summary>
        /// Unlike CHANNEL_Ref, this guards against a missing organization. A null DUE_ORGANIZ
        /// yields null, and any non-null value is wrapped unchanged.
        /// </summary>
        public ORGANIZ_CL_Ref ORGANIZ_Ref
        {
            get
            {
                if (DUE_ORGANIZ == null)
                    return null;
                return new ORGANIZ_CL_Ref(DUE_ORGANIZ);
            }
        }
        public override EntityBaseRef OwnerRef
        {
            get { return null; }
        }

        public string DUE_ORGANIZ
        {
            get { return (string)_values[(int)Fld.DUE_ORGANIZ]; }
            set { SetVal((int)Fld.DUE_ORGANIZ, value); }
        }

        public long ISN_CHANNEL
        {
            get { return (long)_values[(int)Fld.ISN_CHANNEL]; }
            set { SetVal((int)Fld.ISN_CHANNEL, value); }
        }

        public string ADDRESS
        {
            get { return (string)_values[(int)Fld.ADDRESS]; }
            set { SetVal((int)Fld.ADDRESS, value); }
        }

        public int CRYPT
        {
            get { return (int)_values[(int)Fld.CRYPT]; }
            set { SetVal((int)Fld.CRYPT, value); }
        }

        /// <summary>
        /// Read by name through the indexer rather than through a _values slot. The cast fails at
        /// run time if the stored object is not a List of rule entities, and there is no setter
        /// here.
        /// </summary>
        public List<SEV_PARTICIPANT_RULE_Entity> SEV_PARTICIPANT_RULE_List
        {
            get { return (List<SEV_PARTICIPANT_RULE_Entity>)this["SEV_PARTICIPANT_RULE_List"]; }
        }

        private enum Fld
        {
            DUE_ORGANIZ = 8,
            ISN_CHANNEL = 9,
            ADDRESS = 10,
            CRYPT = 11,
            SEV_PARTICIPANT_RULE_List = 12,
        }
    }
}

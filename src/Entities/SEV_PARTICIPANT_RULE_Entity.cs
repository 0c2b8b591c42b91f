/*
 * Pairs a participant with a rule and gives that pairing an order number, keyed by the two ids
 * together. The reference class stores both ids under named keys of its composite base. The entity
 * rebuilds such a reference from its own ISN_PARTICIPANT and ISN_RULE slots and names the
 * participant as its owner.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
	public class SEV_PARTICIPANT_RULE_Ref : CompositePKEntityBaseRef
	{
		/// <summary>
		/// Both parts of the key are set here. The getters below unbox these named entries to long,
		/// so they rely on the entries having been filled.
		/// </summary>
		public SEV_PARTICIPANT_RULE_Ref(long ISN_PARTICIPANT, long ISN_RULE)
		{
			this["ISN_PARTICIPANT"] = ISN_PARTICIPANT;
			this["ISN_RULE"] = ISN_RULE;
		}

		public long ISN_PARTICIPANT
		{
			get { return (long)this["ISN_PARTICIPANT"]; }
		}

		public long ISN_RULE
		{
			get { return (long)this["ISN_RULE"]; }
		}

		/// <summary>
		/// Builds the reference from a single key string handed to the base. ISN_PARTICIPANT and
		/// ISN_RULE then read whatever the base placed under those names.
		/// </summary>
		public SEV_PARTICIPANT_RULE_Ref(string compositePrimaryKey) : base(compositePrimaryKey)
		{
		}

		/// <summary>
		/// Calls LoadEntity on each read rather than holding a result in this class.
		/// </summary>
		public SEV_PARTICIPANT_RULE_Entity Entity
		{
			get { return LoadEntity<SEV_PARTICIPANT_RULE_Entity>(); }
		}
	}

    [Serializable]
	public class SEV_PARTICIPANT_RULE_Entity : CompositePKEntityBase
	{
        public override EntityBaseRef Ref
        {
            get { return new SEV_PARTICIPANT_RULE_Ref(ISN_PARTICIPANT, ISN_RULE); }
        }
		public SEV_PARTICIPANT_Ref PARTICIPANT_Ref 
		{
		    get
		    {
		        return new SEV_PARTICIPANT_Ref(ISN_PARTICIPANT);
		    }
		}
		public SEV_RULE_Ref RULE_Ref
		{
		    get
		    {
		        return new SEV_RULE_Ref(ISN_RULE);
		    }
		}
        /// <summary>
        /// The owner is the participant half of the key. For example, participant 7 with rule 3 is
        /// owned by the participant reference for 7.
        /// </summary>
        public override EntityBaseRef OwnerRef
        {
            get { return PARTICIPANT_Ref; }
        }

        public long ISN_PARTICIPANT
		{
			get { return (long)_values[(int)Fld.ISN_PARTICIPANT]; }
			set { SetVal((int)Fld.ISN_PARTICIPANT, value); }
		}

		public long ISN_RULE
		{
			get { return (long)_values[(int)Fld.ISN_RULE]; }
			set { SetVal((int)Fld.ISN_RULE, value); }
		}


		public int ORDERNUM
		{
			get { return (int)_values[(int)Fld.ORDERNUM]; }
			set { SetVal((int)Fld.ORDERNUM, value); }
		}

		private enum Fld
		{
			ISN_PARTICIPANT = 2,
			ISN_RULE = 3,
			ORDERNUM = 4,
		}
	}
}

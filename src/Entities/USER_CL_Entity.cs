/*
 * Represents a user record of the classifier. Scalar columns such as department codes, type,
 * rights strings and password flags live in the inherited _values array at the Fld indices. Child
 * collections such as security levels, departments, cards, parameters and certificates are fetched
 * by name through the string indexer and cast to typed lists. Two lazily created helpers, Parms
 * and Rights, wrap the parameter list and the whole entity for quick checks, and IsFolderAvailable
 * walks the cards and their cabinets. The user has no owner and is addressed by ISN_LCLASSIF
 * through USER_CL_Ref.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// User
	/// </summary>
    [Serializable]
	public class USER_CL_Entity : ClassifEntity
	{
		#region Internal fields

		/// <summary>
		/// Indices into _values for this class's columns; the list members are named here too, but
		/// the list properties below look them up by string name rather than by these numbers.
		/// </summary>
		private enum Fld: int {DUE_DEP = 8, TECH_DUE_DEP = 9, ID_CERTIFICATE = 10, SURNAME_PATRON = 11, USERTYPE = 12, ORACLE_ID = 13, AV_SYSTEMS = 14, ADM_SYSTEMS = 15, DELO_RIGHTS = 16, STREAM_SCAN_RIGHTS = 17, ARCHIVE_RIGTHS = 18, TECH_RIGHTS = 19, NOTE2 = 20, PASSWORD_DATE = 21, IS_SECUR_ADM = 22, IS_PASSWORD = 23, LOGIN_ATTEMPTS = 24, UNRESTRICTED_ACCESS = 25, USERSECUR_List = 26, USER_FILESECUR_List = 27, USERDEP_List = 28, USER_TECH_List = 29, USER_REQUEST_List = 30, NTFY_USER_EMAIL_List = 31, USERCARD_List = 32, USER_PARMS_List = 33, USER_CERTIFICATE_List = 34, USER_VIEW_List = 35, USER_RIGHT_DOCGROUP_List = 36, USER_DOCGROUP_ACCESS_List = 37, USER_ORGANIZ_List = 38, STTEXT_CONTROL_List = 39, USER_EDIT_ORG_TYPE_List = 40, USER_AUTH_EXTERNAL_ID_List = 41, USER_SRCH_GROUP_List = 42}

		#endregion Internal fields
        
        public override Briraria.Delo.Common.EntityBaseRef Ref
        {
            get
            {
                // The key is the classifier number inherited from ClassifEntity.
                return new USER_CL_Ref(this.ISN_LCLASSIF);
            }
        }
        public DEPARTMENT_Ref DEP_Ref
        {
            get
            {
                // Both department refs return null when their code is null, so callers must check
                // before use.
                return this.DUE_DEP != null ? new DEPARTMENT_Ref(this.DUE_DEP) : null;
            }
        }
        public DEPARTMENT_Ref TECH_DEP_Ref
        {
            get
            {
                return this.TECH_DUE_DEP != null ? new DEPARTMENT_Ref(TECH_DUE_DEP) : null;
            }
        }


        public override EntityBaseRef OwnerRef
        {
            // A user is a top-level record with no owner.
            get { return null; }
        }

		public String DUE_DEP
		{
			get { return (String)_values[(int)Fld.DUE_DEP]; }
			set { SetVal((int)Fld.DUE_DEP, value); }
		}

		public String TECH_DUE_DEP
		{
			get { return (String)_values[(int)Fld.TECH_DUE_DEP]; }
			set { SetVal((int)Fld.TECH_DUE_DEP, value); }
		}

		public String ID_CERTIFICATE
		{
			// No setter: this class exposes no way to assign the certificate identifier.
			get { return (String)_values[(int)Fld.ID_CERTIFICATE]; }
		}

		public String SURNAME_PATRON
		{
			get { return (String)_values[(int)Fld.SURNAME_PATRON]; }
			set { SetVal((int)Fld.SURNAME_PATRON, value); }
		}

		public Int32 USERTYPE
		{
			get { return (Int32)_values[(int)Fld.USERTYPE]; }
			set { SetVal((int)Fld.USERTYPE, value); }
		}

		public String ORACLE_ID
		{
			get { return (String)_values[(int)Fld.ORACLE_ID]; }
			set { SetVal((int)Fld.ORACLE_ID, value); }
		}

		public String AV_SYSTEMS
		{
			get { return (String)_values[(int)Fld.AV_SYSTEMS]; }
			set { SetVal((int)Fld.AV_SYSTEMS, value); }
		}

		public String ADM_SYSTEMS
		{
			get { return (String)_values[(int)Fld.ADM_SYSTEMS]; }
			set { SetVal((int)Fld.ADM_SYSTEMS, value); }
		}

		public String DELO_RIGHTS
		{
			get { return (String)_values[(int)Fld.DELO_RIGHTS]; }
			set { SetVal((int)Fld.DELO_RIGHTS, value); }
		}

		public String STREAM_SCAN_RIGHTS
		{
			get { return (String)_values[(int)Fld.STREAM_SCAN_RIGHTS]; }
			set { SetVal((int)Fld.STREAM_SCAN_RIGHTS, value); }
		}

		public String ARCHIVE_RIGTHS
		{
			get { return (String)_values[(int)Fld.ARCHIVE_RIGTHS]; }
			set { SetVal((int)Fld.ARCHIVE_RIGTHS, value); }
		}

		public String TECH_RIGHTS
		{
			get { return (String)_values[(int)Fld.TECH_RIGHTS]; }
			set { SetVal((int)Fld.TECH_RIGHTS, value); }
		}

		public String NOTE2
		{
			get { return (String)_values[(int)Fld.NOTE2]; }
			set { SetVal((int)Fld.NOTE2, value); }
		}

		public DateTime? PASSWORD_DATE
		{
			// Nullable, so an empty slot reads as null rather than throwing.
			get { return (DateTime?)_values[(int)Fld.PASSWORD_DATE]; }
			set { SetVal((int)Fld.PASSWORD_DATE, value); }
		}

		public Int32 IS_SECUR_ADM
		{
			// Int32 flags like this one throw on a null slot, since null cannot unbox to a value
			// type.
			get { return (Int32)_values[(int)Fld.IS_SECUR_ADM]; }
			set { SetVal((int)Fld.IS_SECUR_ADM, value); }
		}

		public Int32 IS_PASSWORD
		{
			get { return (Int32)_values[(int)Fld.IS_PASSWORD]; }
			set { SetVal((int)Fld.IS_PASSWORD, value); }
		}

		public Int32 LOGIN_ATTEMPTS
		{
			get { return (Int32)_values[(int)Fld.LOGIN_ATTEMPTS]; }
			set { SetVal((int)Fld.LOGIN_ATTEMPTS, value); }
		}

		public Int32 UNRESTRICTED_ACCESS
		{ 
			get { return (Int32)_values[(int)Fld.UNRESTRICTED_ACCESS]; } 
			set { SetVal((int)Fld.UNRESTRICTED_ACCESS, value); }
		}

		/// <summary>
		/// Each list is looked up by its exact name in the indexer and cast. A null entry comes
		/// back as null, and the cast fails if the stored object is not a List of that entity type.
		/// </summary>
		public List<USERSECUR_Entity> USERSECUR_List { get { return (List<USERSECUR_Entity>)this["USERSECUR_List"]; } }

		public List<USER_FILESECUR_Entity> USER_FILESECUR_List { get { return (List<USER_FILESECUR_Entity>)this["USER_FILESECUR_List"]; } }

		public List<USERDEP_Entity> USERDEP_List { get { return (List<USERDEP_Entity>)this["USERDEP_List"]; } }

		public List<USER_TECH_Entity> USER_TECH_List { get { return (List<USER_TECH_Entity>)this["USER_TECH_List"]; } }

		public List<USER_REQUEST_Entity> USER_REQUEST_List { get { return (List<USER_REQUEST_Entity>)this["USER_REQUEST_List"]; } }

        public List<NTFY_USER_EMAIL_Entity> NTFY_USER_EMAIL_List { get { return (List<NTFY_USER_EMAIL_Entity>)this["NTFY_USER_EMAIL_List"]; } }

		public List<USERCARD_Entity> USERCARD_List { get { return (List<USERCARD_Entity>)this["USERCARD_List"]; } }

		public List<USER_PARMS_Entity> USER_PARMS_List { get { return (List<USER_PARMS_Entity>)this["USER_PARMS_List"]; } }

		public List<USER_CERTIFICATE_Entity> USER_CERTIFICATE_List { get { return (List<USER_CERTIFICATE_Entity>)this["USER_CERTIFICATE_List"]; } }

		public List<USER_VIEW_Entity> USER_VIEW_List { get { return (List<USER_VIEW_Entity>)this["USER_VIEW_List"]; } }

		public List<USER_RIGHT_DOCGROUP_Entity> USER_RIGHT_DOCGROUP_List { get { return (List<USER_RIGHT_DOCGROUP_Entity>)this["USER_RIGHT_DOCGROUP_List"]; } }

		public List<USER_DOCGROUP_ACCESS_Entity> USER_DOCGROUP_ACCESS_List { get { return (List<USER_DOCGROUP_ACCESS_Entity>)this["USER_DOCGROUP_ACCESS_List"]; } }

		public List<USER_ORGANIZ_Entity> USER_ORGANIZ_List { get { return (List<USER_ORGANIZ_Entity>)this["USER_ORGANIZ_List"]; } }

		public List<STTEXT_CONTROL_Entity> STTEXT_CONTROL_List { get { return (List<STTEXT_CONTROL_Entity>)this["STTEXT_CONTROL_List"]; } }
        
        public List<USER_AUTH_EXTERNAL_ID_Entity> USER_AUTH_EXTERNAL_ID_List { get { return (List<USER_AUTH_EXTERNAL_ID_Entity>)this["USER_AUTH_EXTERNAL_ID_List"]; } }

        public List<USER_SRCH_GROUP_Entity> USER_SRCH_GROUP_List { get { return (List<USER_SRCH_GROUP_Entity>)this["USER_SRCH_GROUP_List"]; } }

        /// <summary>
        /// Mirrors the user number: a user with ISN_LCLASSIF 3615 reports WEIGHT 3615. Assigning
        /// WEIGHT = 10 is silently dropped, so it still reads 3615.
        /// </summary>
        public override long? WEIGHT
        {
            get { return this.ISN_LCLASSIF; }
            set {  }
        }
		
		// Ручное присваивание значений в WEIGHT чтобы не грузить запросами и не менять из-за этого интерфейс.

        public List<USER_EDIT_ORG_TYPE_Entity> USER_EDIT_ORG_TYPE_List { get { return (List<USER_EDIT_ORG_TYPE_Entity>)this["USER_EDIT_ORG_TYPE_List"]; } }

		/// <summary>
		/// Like the lists above, resolved by name through the indexer.
		/// </summary>
		public List<BPM_USER_PROCESS_TYPE_Entity> BPM_USER_PROCESS_TYPE_List { get { return (List<BPM_USER_PROCESS_TYPE_Entity>)this["BPM_USER_PROCESS_TYPE_List"]; } }

		public List<UFOLDER_Entity> UFOLDER_List { get { return (List<UFOLDER_Entity>)this["UFOLDER_List"]; } }

        /// <summary>
        /// Возможность считать настройки пользователя из кеша «на лету» (без явного ReadValues())
        /// </summary>
        public USER_PARMS_Helper Parms
        {
            get
            {
                // Built once, on the first read, from the current USER_PARMS_List and reused
                // afterwards.
                if (_parmsHelper == null)
                    _parmsHelper = new USER_PARMS_Helper(this.USER_PARMS_List);

                return _parmsHelper;
            }
        }
        /// <summary>
        /// Excluded from serialization, so a deserialized copy starts with null and rebuilds the
        /// helper on its next Parms read.
        /// </summary>
        [NonSerialized]
        private USER_PARMS_Helper _parmsHelper = null;

		 
        /// <summary>
        /// Возможность быстро проверить права пользователя «на лету» (без явного ReadValues())
        /// </summary>
        public USER_Rights_Helper Rights
        {
            get
            {
                // Same lazy pattern as Parms, but the helper receives the whole entity rather than
                // one list.
                if (_rightsHelper == null)
                    _rightsHelper = new USER_Rights_Helper(this);

                return _rightsHelper;
            }
        }
        /// <summary>
        /// Also not serialized; rebuilt on the first Rights read after deserialization.
        /// </summary>
        [NonSerialized]
        private USER_Rights_Helper _rightsHelper = null;
        
        //костыль, по другому не знаю как реализовать проверку доступа к разделу ИАТЗ       
        public Boolean IsFolderAvailable(Int64 isn_cabinet, Int32 folderKind)
        {
            // True when at least one card has a cabinet with this ISN_CABINET whose
            // IsFolderAvailable accepts folderKind. With no cards, or no matching cabinet, the
            // result is false.
            return USERCARD_List.Exists(c => c.USER_CABINET_List.Exists(cab => cab.ISN_CABINET == isn_cabinet && cab.IsFolderAvailable(folderKind)));
        }

		#region Predefined constants

		/// <summary>
		/// Admin: without login
		/// </summary>
		public const Int32 USERTYPE_NoLogin = -1;

		/// <summary>
		/// V8 Windows, V82
		/// </summary>
		public const Int32 USERTYPE_V8Hex = 0;

		/// <summary>
		/// V8 Windows, V77
		/// </summary>
		public const Int32 USERTYPE_V8OS = 1;

		/// <summary>
		/// V8 Windows Native
		/// </summary>
		public const Int32 USERTYPE_V8Native = 2;

		/// <summary>
		/// V82 Internet
		/// </summary>
		public const Int32 USERTYPE_V19Web = 3;

		/// <summary>
		/// V8 Windows , V77+V82
		/// </summary>
		public const Int32 USERTYPE_V20OSWeb = 4;

        /// <summary>
        /// Values stored in IS_PASSWORD, from 0 to 2.
        /// </summary>
        public const Int32 IS_PASSWORD_None = 0;
        public const Int32 IS_PASSWORD_ChangedByAdmin = 1;
        public const Int32 IS_PASSWORD_ChangedByHimself = 2;
        

		#endregion Predefined constants
	} //USER_CL_Entity

	#region References to the Entity

	/// <summary>
	/// User
	/// </summary>
    [Serializable]
	public class USER_CL_Ref : EntityLongRef<USER_CL_Entity> 
	{
		/// <summary>
		/// Wraps the user number as the single long key, read back through ISN_LCLASSIF.
		/// </summary>
		public USER_CL_Ref(Int64 ISN_LCLASSIF) : base(ISN_LCLASSIF)
		{
		}
		
		public Int64 ISN_LCLASSIF {get { return this.Value; }}
	}

	#endregion References to the Entity
}

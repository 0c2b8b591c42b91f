/*
 * Define the entity for a file attached to a record, the signature and department-access rows
 * beneath it, and a version container that groups files. Each entity keeps its column values in
 * the base class's _values array. It reads a value with a cast from the slot whose index is the
 * matching Fld member and writes it through SetVal; a few extra values and the child lists are
 * reached by name through the base indexer instead. Ref builds the entity's own key reference, and
 * OwnerRef steps one level up: a signature or access row points to its file, a file points to the
 * record chosen by KIND_DOC, and a version has no owner.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	[System.Serializable]
	public partial class REF_FILE_Entity: EntityBase
	{
		/// <summary>
		/// Each member's numeric value is its slot in _values, counting from 2 and rising by one in
		/// declaration order, so ISN_REF_DOC is 3 and KIND_DOC is 4. Inserting or reordering a
		/// member shifts every later property onto a different column. The two list members are
		/// read by name through the indexer below rather than as slots.
		/// </summary>
		enum Fld { ISN_REF_FILE=2,ISN_REF_DOC,KIND_DOC,CATEGORY,ISN_USER_LOCK,ISN_USER_EDIT,SECURLEVEL,NAME,FILESIZE,DESCRIPTION,LOCK_FLAG,SCAN_NUM,EDS_CNT,GR_STORAGE,ORDERNUM,INS_DATE,UPD_DATE,INS_WHO,UPD_WHO,DONTDEL_FLAG,ISN_USER_DONTDEL,IS_HIDDEN,APPLY_EDS,SEND_ENABLED,ISN_FILELINK,UPD_CONTENT_DATE,ACCESS_MODE,ISN_FILE_TYPE,TAG,ISN_REF_FILE_BATCH,ISN_OBJECT,REF_FILE_TYPE,VERSION_NUM,VERSION_NOTE,ISN_FILE_CATEGORY,LOCK_DATE,IS_CURRENT,PAGES_CNT,PAGE_SIZE,REF_FILE_EDS_List,REF_FILE_ACCESS_List };
		/// <summary>
		/// The key reference is rebuilt from ISN_REF_FILE on every read, so it reflects any later
		/// change to the id.
		/// </summary>
		public override REF_FILE_Ref Ref { get { return new REF_FILE_Ref(ISN_REF_FILE); } }
		// Принятые константы
		/// <summary> Картотечный или простой </summary> //@31
		public const int ACCESS_MODE_КартотечныйИлиПростой = 1;
		/// <summary> Фигуранты и список ДЛ </summary> //@82
		public const int ACCESS_MODE_ФигурантыИСписокДЛ = 2;
		/// <summary> Список ДЛ </summary> //@32
		public const int ACCESS_MODE_СписокДЛ = 3;
		/// <summary> Строгий: фигуранты и список ДЛ </summary> //@237
		public const int ACCESS_MODE_Строгий_ФигурантыИСписокДЛ = 4;
		/// <summary> Строгий: список ДЛ </summary> //@238
		public const int ACCESS_MODE_Строгий_СписокДЛ = 5;
		public const int FILE_TYPE_MAIN = 1;
		public const int FILE_TYPE_PORTION = 2;
		public const int FILE_TYPE_DRAFT = 3;
		public const string FILE_TAG_ANNEX = "#сборка";
        public const string FILE_TAG_DO_NOT_COPY = "#не_копировать";
		/// <summary>
		/// Returns null when no locking user is stored, so callers must check before dereferencing;
		/// the editing-user and file-type references below follow the same pattern.
		/// </summary>
		public USER_CL_Ref USER_LOCK_Ref { get { return this.ISN_USER_LOCK.HasValue ? new USER_CL_Ref(this.ISN_USER_LOCK.Value) : null; } }
		public USER_CL_Ref USER_EDIT_Ref { get { return this.ISN_USER_EDIT.HasValue ? new USER_CL_Ref(this.ISN_USER_EDIT.Value) : null; } }
		public FILE_TYPE_CL_Ref FILE_TYPE_CL_Ref { get { return this.ISN_FILE_TYPE.HasValue ? new FILE_TYPE_CL_Ref(this.ISN_FILE_TYPE.Value) : null; } }
		public long ISN_REF_FILE
		{
			// Unboxing needs the slot to hold exactly a boxed long, and a null slot throws here;
			// nullable getters such as ISN_USER_LOCK return null for the same case.
			get{ return (long) this._values[(int)Fld.ISN_REF_FILE]; }
			set{this.SetVal((int)Fld.ISN_REF_FILE,value);}
		}
		public long ISN_REF_DOC
		{
			get{ return (long) this._values[(int)Fld.ISN_REF_DOC]; }
			set{this.SetVal((int)Fld.ISN_REF_DOC,value);}
		}
		public KIND_DOC KIND_DOC
		{
			get{ return (KIND_DOC) this._values[(int)Fld.KIND_DOC]; }
			set{this.SetVal((int)Fld.KIND_DOC,value);}
		}
		public string CATEGORY
		{
			get{ return (string) this._values[(int)Fld.CATEGORY]; }
			set{this.SetVal((int)Fld.CATEGORY,value);}
		}
		public long? ISN_USER_LOCK
		{
			get{ return (long?) this._values[(int)Fld.ISN_USER_LOCK]; }
			set{this.SetVal((int)Fld.ISN_USER_LOCK,value);}
		}
		/// <summary>
		/// There is no setter, so the editing user cannot be assigned through this class, and the
		/// same holds for GR_STORAGE, the insert and update stamps and UPD_CONTENT_DATE; their
		/// values are written through the base class.
		/// </summary>
		public long? ISN_USER_EDIT
		{
			get{ return (long?) this._values[(int)Fld.ISN_USER_EDIT]; }
		}
		public long? SECURLEVEL
		{
			get{ return (long?) this._values[(int)Fld.SECURLEVEL]; }
			set{this.SetVal((int)Fld.SECURLEVEL,value);}
		}
		public string NAME
		{
			get{ return (string) this._values[(int)Fld.NAME]; }
			set{this.SetVal((int)Fld.NAME,value);}
		}
		public int? FILESIZE
		{
			get{ return (int?) this._values[(int)Fld.FILESIZE]; }
			set{this.SetVal((int)Fld.FILESIZE,value);}
		}
		public string DESCRIPTION
		{
			get{ return (string) this._values[(int)Fld.DESCRIPTION]; }
			set{this.SetVal((int)Fld.DESCRIPTION,value);}
		}
		public int LOCK_FLAG
		{
			get{ return (int) this._values[(int)Fld.LOCK_FLAG]; }
			set{this.SetVal((int)Fld.LOCK_FLAG,value);}
		}
		public int? SCAN_NUM
		{
			get{ return (int?) this._values[(int)Fld.SCAN_NUM]; }
			set{this.SetVal((int)Fld.SCAN_NUM,value);}
		}
		public int EDS_CNT
		{
			get{ return (int) this._values[(int)Fld.EDS_CNT]; }
			set{this.SetVal((int)Fld.EDS_CNT,value);}
		}
		public int GR_STORAGE
		{
			get{ return (int) this._values[(int)Fld.GR_STORAGE]; }
		}
		public int? ORDERNUM
		{
			get{ return (int?) this._values[(int)Fld.ORDERNUM]; }
			set{this.SetVal((int)Fld.ORDERNUM,value);}
		}
		public System.DateTime? INS_DATE
		{
			get{ return (System.DateTime?) this._values[(int)Fld.INS_DATE]; }
		}
		public System.DateTime? UPD_DATE
		{
			get{ return (System.DateTime?) this._values[(int)Fld.UPD_DATE]; }
		}
		public long? INS_WHO
		{
			get{ return (long?) this._values[(int)Fld.INS_WHO]; }
		}
		public long? UPD_WHO
		{
			get{ return (long?) this._values[(int)Fld.UPD_WHO]; }
		}
		public int DONTDEL_FLAG
		{
			get{ return (int) this._values[(int)Fld.DONTDEL_FLAG]; }
			set{this.SetVal((int)Fld.DONTDEL_FLAG,value);}
		}
		public long? ISN_USER_DONTDEL
		{
			get{ return (long?) this._values[(int)Fld.ISN_USER_DONTDEL]; }
			set{this.SetVal((int)Fld.ISN_USER_DONTDEL,value);}
		}
		public int? IS_HIDDEN
		{
			get{ return (int?) this._values[(int)Fld.IS_HIDDEN]; }
			set{this.SetVal((int)Fld.IS_HIDDEN,value);}
		}
		public int? APPLY_EDS
		{
			get{ return (int?) this._values[(int)Fld.APPLY_EDS]; }
			set{this.SetVal((int)Fld.APPLY_EDS,value);}
		}
		public int? SEND_ENABLED
		{
			get{ return (int?) this._values[(int)Fld.SEND_ENABLED]; }
			set{this.SetVal((int)Fld.SEND_ENABLED,value);}
		}
		public long? ISN_FILELINK
		{
			get{ return (long?) this._values[(int)Fld.ISN_FILELINK]; }
			set{this.SetVal((int)Fld.ISN_FILELINK,value);}
		}
		public System.DateTime? UPD_CONTENT_DATE
		{
			get{ return (System.DateTime?) this._values[(int)Fld.UPD_CONTENT_DATE]; }
		}
		public int? ACCESS_MODE
		{
			get{ return (int?) this._values[(int)Fld.ACCESS_MODE]; }
			set{this.SetVal((int)Fld.ACCESS_MODE,value);}
		}
		public long? ISN_FILE_TYPE
		{
			get{ return (long?) this._values[(int)Fld.ISN_FILE_TYPE]; }
			set{this.SetVal((int)Fld.ISN_FILE_TYPE,value);}
		}
		public string TAG
		{
			get{ return (string) this._values[(int)Fld.TAG]; }
			set{this.SetVal((int)Fld.TAG,value);}
		}
		public long ISN_REF_FILE_BATCH
		{
			get{ return (long) this._values[(int)Fld.ISN_REF_FILE_BATCH]; }
			set{this.SetVal((int)Fld.ISN_REF_FILE_BATCH,value);}
		}
		public long ISN_OBJECT
		{
			get{ return (long) this._values[(int)Fld.ISN_OBJECT]; }
			set{this.SetVal((int)Fld.ISN_OBJECT,value);}
		}
		public int REF_FILE_TYPE
		{
			get{ return (int) this._values[(int)Fld.REF_FILE_TYPE]; }
			set{this.SetVal((int)Fld.REF_FILE_TYPE,value);}
		}
		public int VERSION_NUM
		{
			get{ return (int) this._values[(int)Fld.VERSION_NUM]; }
			set{this.SetVal((int)Fld.VERSION_NUM,value);}
		}
		public string VERSION_NOTE
		{
			get{ return (string) this._values[(int)Fld.VERSION_NOTE]; }
			set{this.SetVal((int)Fld.VERSION_NOTE,value);}
		}
		public long? ISN_FILE_CATEGORY
		{
			get{ return (long?) this._values[(int)Fld.ISN_FILE_CATEGORY]; }
			set{this.SetVal((int)Fld.ISN_FILE_CATEGORY,value);}
		}
		public System.DateTime? LOCK_DATE
		{
			get{ return (System.DateTime?) this._values[(int)Fld.LOCK_DATE]; }
			set{this.SetVal((int)Fld.LOCK_DATE,value);}
		}
		public int IS_CURRENT
		{
			get{ return (int) this._values[(int)Fld.IS_CURRENT]; }
			set{this.SetVal((int)Fld.IS_CURRENT,value);}
		}
		public int? PAGES_CNT
		{
			get{ return (int?) this._values[(int)Fld.PAGES_CNT]; }
			set{this.SetVal((int)Fld.PAGES_CNT,value);}
		}
		public int? PAGE_SIZE
		{
			get{ return (int?) this._values[(int)Fld.PAGE_SIZE]; }
			set{this.SetVal((int)Fld.PAGE_SIZE,value);}
		}
		/// <summary>
		/// The list is fetched by name from the base indexer, so the cast requires the stored
		/// object to be a List of exactly this element type; this getter makes no copy of it.
		/// </summary>
		public List<REF_FILE_EDS_Entity> REF_FILE_EDS_List { get { return (List<REF_FILE_EDS_Entity>)this[Fld.REF_FILE_EDS_List.ToString()]; } }
		public List<REF_FILE_ACCESS_Entity> REF_FILE_ACCESS_List { get { return (List<REF_FILE_ACCESS_Entity>)this[Fld.REF_FILE_ACCESS_List.ToString()]; } }
		/// <summary>
		/// Picks the owner's reference type from KIND_DOC and always keys it with ISN_REF_DOC. For
		/// example, KIND_DOC.RESOLUTION with ISN_REF_DOC 500 yields RESOLUTION_Ref(500), while DOC,
		/// OUT and INP all share DOC_RC_Ref. Any kind not listed throws rather than returning null.
		/// </summary>
		public override EntityBaseRef OwnerRef 
		{ 
			get 
			{
				switch ((KIND_DOC)this["KIND_DOC"])
				{
					case KIND_DOC.DOC:
					case KIND_DOC.OUT:
					case KIND_DOC.INP:
						return new DOC_RC_Ref(this.ISN_REF_DOC); 
					case KIND_DOC.RESOLUTION:
						return new RESOLUTION_Ref(this.ISN_REF_DOC);
					case KIND_DOC.PRJ:
						return new PRJ_RC_Ref(this.ISN_REF_DOC);
					case KIND_DOC.TEMP:
						return new TEMP_RC_Ref(this.ISN_REF_DOC);
					case KIND_DOC.BUF_EMAIL:
						return new BUF_MESSAGE_Ref(this.ISN_REF_DOC);
					case KIND_DOC.USERAUDIT:
						return new USER_AUDIT_Ref(this.ISN_REF_DOC);
					case KIND_DOC.MEETING:
						// The meeting reference type is looked up by entity name and constructed
						// through the factory at run time, so this case depends on "MTG_MEETING"
						// being known to EntitiesFactory.
						return CtorFactory.Create<EntityBaseRef>(EntitiesFactory.GetRefType("MTG_MEETING"), ISN_REF_DOC);
                    // The version container is keyed by the same number the file stores in
                    // ISN_REF_DOC, matching the constructor parameter of REF_FILE_VERSION_Ref.
                    case KIND_DOC.REF_FILE_VERSION:
                        return new REF_FILE_VERSION_Ref(this.ISN_REF_DOC);
					default:
						throw AppTrace.Err("Не поддерживаемое значение поля KIND_DOC = {0}", KIND_DOC);
				}
			}
		}
        
        /// <summary>
        /// Narrows OwnerRef with as, giving null when the owner is of another kind; it still throws
        /// for an unsupported KIND_DOC because OwnerRef is evaluated first. RESOLUTION_Ref and
        /// PRJ_Ref below work the same way, so a file with KIND_DOC.PRJ gives null here and a
        /// PRJ_RC_Ref from PRJ_Ref.
        /// </summary>
        public DOC_RC_Ref DOC_Ref
        {
            get{ return this.OwnerRef as DOC_RC_Ref; }
        }

        public RESOLUTION_Ref RESOLUTION_Ref
        {
            get{ return this.OwnerRef as RESOLUTION_Ref; }
        }

        public PRJ_RC_Ref PRJ_Ref
        {
            get{ return this.OwnerRef as PRJ_RC_Ref; }
        }

		/// <summary>
		/// Builds a classifier reference for a stored level unless that level is the NoAccess or
		/// Staff member of SECURITY_CL_. A null level or either of those two values gives null, so
		/// neither value is looked up as a classifier entry.
		/// </summary>
		public SECURITY_CL_Ref SECURITY_CL_Ref { get { return this.SECURLEVEL.HasValue && this.SECURLEVEL.Value != (long)SECURITY_CL_.NoAccess && this.SECURLEVEL.Value != (long)SECURITY_CL_.Staff ? new SECURITY_CL_Ref(this.SECURLEVEL.Value) : null; } }
		/// <summary>
		/// PATH has no Fld slot and is stored by name; its setter is internal, so only code in this
		/// assembly can assign it.
		/// </summary>
		public string PATH { get { return (string) this["PATH"]; } internal set { this.SetVal("PATH", value); } }

		#region Категории

		public static string ResHardCopyCategory { get { return "EDS Hard Copy"; } }

		/// <summary>
		/// Uses ordinal, case-sensitive string equality with the fixed category text, so a
		/// differently cased category or a null CATEGORY gives false.
		/// </summary>
		public bool IsResHardCopy { get { return this.CATEGORY == ResHardCopyCategory; } }

		#endregion
	}

    /// <summary>
    /// Связи вида файл - ЭЦП
    /// </summary>
    [Serializable]
    public class REF_FILE_EDS_Ref : EntityLongRef<REF_FILE_EDS_Entity>
    {
        /// <summary>
        /// The reference wraps the signature row id as its long Value, and ISN_REF_FILE_EDS reads
        /// it back.
        /// </summary>
        public REF_FILE_EDS_Ref(long ISN_REF_FILE_EDS) : base(ISN_REF_FILE_EDS) { }
        public long ISN_REF_FILE_EDS { get { return Value; } }
    }
    
    /// <summary>
    /// Связи вида файл - ЭЦП
    /// </summary>
    [Serializable]
    public class REF_FILE_EDS_Entity : EntityBase
    {
        /// <summary>
        /// Slots again start at 2 in declaration order, so ISN_REF_FILE is 3 and SIGN_TEXT is 9;
        /// adding a member anywhere but the end shifts the columns after it.
        /// </summary>
        enum Fld { ISN_REF_FILE_EDS=2,ISN_REF_FILE,CERTIFICATE_OWNER,SIGNING_DATE,ISN_USER,ISN_SIGN_KIND,DUE_PERSON,SIGN_TEXT,EDS_HASH_STATUS,EDS_CERT_STATUS,EDS_STATUS_TIME,MIPA_DIGEST_ID,MIPA_VALIDITY,MIPA_AUTHORITY,MIPA_AUTHORITY_CHECKER,MIPA_AUTHORITY_TIME };
        public override EntityBaseRef Ref { get { return new REF_FILE_EDS_Ref(ISN_REF_FILE_EDS); } }
		//Ссылки
        public REF_FILE_Ref REF_FILE_Ref { get { return new REF_FILE_Ref(ISN_REF_FILE); } }
        /// <summary>
        /// Each optional reference here is null when its id is missing. PERSON_Ref tests DUE_PERSON
        /// only for null, so an empty string still produces a DEPARTMENT_Ref.
        /// </summary>
        public USER_CL_Ref USER_Ref { get { return this.ISN_USER.HasValue?new USER_CL_Ref(this.ISN_USER.Value):null; } }
        public SIGN_KIND_CL_Ref SIGN_KIND_Ref { get { return this.ISN_SIGN_KIND.HasValue?new SIGN_KIND_CL_Ref(this.ISN_SIGN_KIND.Value):null; } }
        public DEPARTMENT_Ref PERSON_Ref { get { return this.DUE_PERSON!=null?new DEPARTMENT_Ref(this.DUE_PERSON):null; } }
        public MIPA_DIGEST_Ref MIPA_DIGEST_Ref { get { return this.MIPA_DIGEST_ID.HasValue?new MIPA_DIGEST_Ref(this.MIPA_DIGEST_ID.Value):null; } }
        /// <summary>
        /// A signature row's owner is its file, built from ISN_REF_FILE.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return this.REF_FILE_Ref; } }
		//Свойства
        public long ISN_REF_FILE_EDS { get{ return (long) this._values[(int)Fld.ISN_REF_FILE_EDS]; } set{this.SetVal((int)Fld.ISN_REF_FILE_EDS,value);} }
        public long ISN_REF_FILE { get{ return (long) this._values[(int)Fld.ISN_REF_FILE]; } set{this.SetVal((int)Fld.ISN_REF_FILE,value);} }
        public string CERTIFICATE_OWNER { get{ return (string) this._values[(int)Fld.CERTIFICATE_OWNER]; } set{this.SetVal((int)Fld.CERTIFICATE_OWNER,value);} }
        public DateTime? SIGNING_DATE { get{ return (DateTime?) this._values[(int)Fld.SIGNING_DATE]; } set{this.SetVal((int)Fld.SIGNING_DATE,value);} }
        public long? ISN_USER { get{ return (long?) this._values[(int)Fld.ISN_USER]; } set{this.SetVal((int)Fld.ISN_USER,value);} }
        public long? ISN_SIGN_KIND { get{ return (long?) this._values[(int)Fld.ISN_SIGN_KIND]; } set{this.SetVal((int)Fld.ISN_SIGN_KIND,value);} }
        public string DUE_PERSON { get{ return (string) this._values[(int)Fld.DUE_PERSON]; } set{this.SetVal((int)Fld.DUE_PERSON,value);} }
        public string SIGN_TEXT { get{ return (string) this._values[(int)Fld.SIGN_TEXT]; } set{this.SetVal((int)Fld.SIGN_TEXT,value);} }
        public int? EDS_HASH_STATUS { get{ return (int?) this._values[(int)Fld.EDS_HASH_STATUS]; } set{this.SetVal((int)Fld.EDS_HASH_STATUS,value);} }
        public string EDS_CERT_STATUS { get{ return (string) this._values[(int)Fld.EDS_CERT_STATUS]; } set{this.SetVal((int)Fld.EDS_CERT_STATUS,value);} }
        public DateTime? EDS_STATUS_TIME { get{ return (DateTime?) this._values[(int)Fld.EDS_STATUS_TIME]; } set{this.SetVal((int)Fld.EDS_STATUS_TIME,value);} }
        public long? MIPA_DIGEST_ID { get { return (long?) this._values[(int)Fld.MIPA_DIGEST_ID]; } set { this.SetVal((int)Fld.MIPA_DIGEST_ID, value); } }
        public int? MIPA_VALIDITY { get{ return (int?) this._values[(int)Fld.MIPA_VALIDITY]; } set{this.SetVal((int)Fld.MIPA_VALIDITY,value);} }//Проверка подлинности электронных подписей
        public int? MIPA_AUTHORITY { get{ return (int?) this._values[(int)Fld.MIPA_AUTHORITY]; } set{this.SetVal((int)Fld.MIPA_AUTHORITY,value);} }//Установление полномочий создателя электронных подписей
        public long? MIPA_AUTHORITY_CHECKER { get { return (long?)this._values[(int)Fld.MIPA_AUTHORITY_CHECKER]; } set { this.SetVal((int)Fld.MIPA_AUTHORITY_CHECKER, value); } }
        public DateTime? MIPA_AUTHORITY_TIME { get { return (DateTime?)this._values[(int)Fld.MIPA_AUTHORITY_TIME]; } set { this.SetVal((int)Fld.MIPA_AUTHORITY_TIME, value); } }
        /// <summary>Соответствует null 18.09.2012 из-за того, что только что считанный объект, заполняющийся через рефлексию, 
        /// внезапно получался с ID_CERTIFIDATE == null (при этом перемещая объект в конструктор мы получаем правильное заполнение поля (с 0==0));
        /// и мучительно теряется время из-за этого казуса. </summary>
        public string ID_CERTIFICATE { get { return (string) this["ID_CERTIFICATE"]; } set { this.SetVal("ID_CERTIFICATE", value == null ? "-1" : value); } }

		#region Сокращения/Автосвойства

		/// <summary>
		/// Treats the MIPA_AUTHORITY_CHECKER id as a user id and gives null when none is stored.
		/// </summary>
		public USER_CL_Ref MIPA_AUTHORITY_CHECKER_USER_Ref { get { return this.MIPA_AUTHORITY_CHECKER.HasValue ? new USER_CL_Ref(this.MIPA_AUTHORITY_CHECKER.Value) : null; } }

		#endregion
    }

    /// <summary>
    /// Доступ к файлу
    /// </summary>
    [Serializable]
    public class REF_FILE_ACCESS_Ref : EntityLongRef<REF_FILE_ACCESS_Entity>
    {
        public REF_FILE_ACCESS_Ref(long ISN_REF_FILE_ACCESS) : base(ISN_REF_FILE_ACCESS) { }
        public long ISN_REF_FILE_ACCESS { get { return Value; } }
    }
    
    /// <summary>
    /// Доступ к файлу
    /// </summary>
    [Serializable]
    public class REF_FILE_ACCESS_Entity : EntityBase
    {
        /// <summary>
        /// There are three columns: the row id in slot 2, its file in slot 3 and the department
        /// code DUE_DEP in slot 4.
        /// </summary>
        enum Fld { ISN_REF_FILE_ACCESS=2,ISN_REF_FILE,DUE_DEP };
        public override EntityBaseRef Ref { get { return new REF_FILE_ACCESS_Ref(ISN_REF_FILE_ACCESS); } }
		
		//Ссылки
        public REF_FILE_Ref REF_FILE_Ref { get { return new REF_FILE_Ref(ISN_REF_FILE); } }
		/// <summary>
		/// Returns null only when DUE_DEP is null; the owner below is always the parent file.
		/// </summary>
		public DEPARTMENT_Ref DEP_Ref { get { return this.DUE_DEP != null ? new DEPARTMENT_Ref(this.DUE_DEP) : null; } }
        public override EntityBaseRef OwnerRef { get { return this.REF_FILE_Ref; } }

		//Поля
		public long ISN_REF_FILE_ACCESS { get { return (long)this._values[(int)Fld.ISN_REF_FILE_ACCESS]; } set { this.SetVal((int)Fld.ISN_REF_FILE_ACCESS, value); } }
		public long ISN_REF_FILE { get { return (long)this._values[(int)Fld.ISN_REF_FILE]; } set { this.SetVal((int)Fld.ISN_REF_FILE, value); } }
		public string DUE_DEP { get { return (string)this._values[(int)Fld.DUE_DEP]; } set { this.SetVal((int)Fld.DUE_DEP, value); } }
    }

    /// <summary>
    /// Версия документа
    /// </summary>
    [Serializable]
    public class REF_FILE_VERSION_Ref : EntityLongRef<REF_FILE_VERSION_Entity>
    {
        /// <summary>
        /// The key is named ISN_REF_DOC because a version is identified by the number a file stores
        /// in its own ISN_REF_DOC when its KIND_DOC is REF_FILE_VERSION.
        /// </summary>
        public REF_FILE_VERSION_Ref(long ISN_REF_DOC) : base(ISN_REF_DOC) { }
        public long ISN_REF_DOC { get { return Value; } }
    }

    /// <summary>
    /// Версия документа
    /// </summary>
    [Serializable]
    public class REF_FILE_VERSION_Entity : EntityBase
    {
        /// <summary>
        /// REF_FILE_List is not used as a column slot; it is read by name through the indexer as
        /// the files grouped under this version.
        /// </summary>
        enum Fld { ISN_REF_DOC = 2, REF_FILE_List };
        public override EntityBaseRef Ref { get { return new REF_FILE_VERSION_Ref(ISN_REF_DOC); } }
		//Ссылки
		public List<REF_FILE_Entity> REF_FILE_List { get { return (List<REF_FILE_Entity>)this[Fld.REF_FILE_List.ToString()]; } }
        /// <summary>
        /// A version is the top of its ownership chain, so OwnerRef returns null instead of a
        /// parent reference.
        /// </summary>
        public override EntityBaseRef OwnerRef { get { return null; } }
        public long ISN_REF_DOC { get { return (long)this._values[(int)Fld.ISN_REF_DOC]; } set { this.SetVal((int)Fld.ISN_REF_DOC, value); } }
    }
}

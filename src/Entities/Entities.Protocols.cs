/*
 * Exposes two stored records as typed properties over a positional value array. Each getter casts
 * one slot of _values by a fixed index, and each setter passes the matching Fld enum value to
 * SetVal, so enum numbers and getter indices must stay aligned. Both Fld enums start at 2, so
 * ISN_PROT reads slot 2 and EHD_DOCTYPE reads slot 26. Refs are rebuilt from key fields on every
 * read rather than stored. READ_PROT_Ref keeps its three-part key in named entries, and
 * READ_PROT_Entity turns its TABLE_ID letter into one of four typed refs.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities {
    /// <summary>
    /// Строка описи документа
    /// </summary>
    [Serializable]
    public class PROT_STREAM_SCAN_Entity : EntityBase {
        public override EntityBaseRef Ref {
            // A new ref is built from ISN_PROT on every read, so it follows any later change to
            // that key.
            get { return new PROT_STREAM_SCAN_Ref(ISN_PROT); }
        }

        /// <summary>
        /// Исходящий документ
        /// </summary>
        public DOC_RC_Ref DOC_RC_Ref {
            // This and DOC_Ref below both wrap ISN_RC, so they yield refs with the same key.
            get { return new DOC_RC_Ref(ISN_RC); }
        }

        public override EntityBaseRef OwnerRef {
            get {
                // Null means no owning entity is reported for this record.
                return null;
            }
        }

        public long ISN_PROT
        {
            // Unboxing to a non-nullable long throws if the slot holds null or a value boxed as
            // another numeric type, so slot 2 must hold a boxed Int64.
            get { return (long)((Object[])_values)[2]; }
            set { SetVal((int)Fld.ISN_PROT, value); }
        }
        public long ISN_RC
        {
            get { return (long)((Object[])_values)[3]; }
            set { SetVal((int)Fld.ISN_RC, value); }
        }
        /// <summary>
        /// KIND_RC has only a getter and cannot be set through this class. Fld still reserves 4 for
        /// it, so later members keep their numbers.
        /// </summary>
        public Int32 KIND_RC
        {
            get { return (Int32)((Object[])_values)[4]; }
        }
        public System.DateTime DATE_PRINT
        {
            get { return (System.DateTime)((Object[])_values)[5]; }
            set { SetVal((int)Fld.DATE_PRINT, value); }
        }
        public long ISN_USER_BARCODE
        {
            get { return (long)((Object[])_values)[6]; }
            set { SetVal((int)Fld.ISN_USER_BARCODE, value); }
        }
        /// <summary>
        /// A nullable cast returns null for an empty slot instead of throwing, unlike the
        /// non-nullable fields above.
        /// </summary>
        public DateTime? DATE_SCAN
        {
            get { return (DateTime?)((Object[])_values)[7]; }
            set { SetVal((int)Fld.DATE_SCAN, value); }
        }
        public Int64? ISN_USER_SCAN
        {
            get { return (Int64?)((Object[])_values)[8]; }
            set { SetVal((int)Fld.ISN_USER_SCAN, value); }
        }
        public Int32? CNT_LIST
        {
            get { return (Int32?)((Object[])_values)[9]; }
            set { SetVal((int)Fld.CNT_LIST, value); }
        }
        public Int32? CNT_SC_T
        {
            get { return (Int32?)((Object[])_values)[10]; }
            set { SetVal((int)Fld.CNT_SC_T, value); }
        }
        public Int32? CNT_SC_G
        {
            get { return (Int32?)((Object[])_values)[11]; }
            set { SetVal((int)Fld.CNT_SC_G, value); }
        }
        public Int32? CNT_READY_T
        {
            get { return (Int32?)((Object[])_values)[12]; }
            set { SetVal((int)Fld.CNT_READY_T, value); }
        }
        public Int32? CNT_READY_G
        {
            get { return (Int32?)((Object[])_values)[13]; }
            set { SetVal((int)Fld.CNT_READY_G, value); }
        }
        public Int32? CNT_DEL_T
        {
            get { return (Int32?)((Object[])_values)[14]; }
            set { SetVal((int)Fld.CNT_DEL_T, value); }
        }
        public Int32? CNT_DEL_G
        {
            get { return (Int32?)((Object[])_values)[15]; }
            set { SetVal((int)Fld.CNT_DEL_G, value); }
        }
        public Int32? CNT_ATT_T
        {
            get { return (Int32?)((Object[])_values)[16]; }
            set { SetVal((int)Fld.CNT_ATT_T, value); }
        }
        public Int32? CNT_ATT_G
        {
            get { return (Int32?)((Object[])_values)[17]; }
            set { SetVal((int)Fld.CNT_ATT_G, value); }
        }
        public Int32? CNT_NATT_T
        {
            get { return (Int32?)((Object[])_values)[18]; }
            set { SetVal((int)Fld.CNT_NATT_T, value); }
        }
        public Int32? CNT_NATT_G
        {
            get { return (Int32?)((Object[])_values)[19]; }
            set { SetVal((int)Fld.CNT_NATT_G, value); }
        }
        public Int32? CNT_SAVE_NATT_T
        {
            get { return (Int32?)((Object[])_values)[20]; }
            set { SetVal((int)Fld.CNT_SAVE_NATT_T, value); }
        }
        public Int32? CNT_SAVE_NATT_G
        {
            get { return (Int32?)((Object[])_values)[21]; }
            set { SetVal((int)Fld.CNT_SAVE_NATT_G, value); }
        }
        /// <summary>
        /// CLOSE_PROT is a non-nullable int, so its slot must be filled before this getter is read.
        /// </summary>
        public int CLOSE_PROT
        {
            get { return (int)((Object[])_values)[22]; }
            set { SetVal((int)Fld.CLOSE_PROT, value); }
        }
        public Int32? LOCK_FLAG
        {
            get { return (Int32?)((Object[])_values)[23]; }
            set { SetVal((int)Fld.LOCK_FLAG, value); }
        }
        public string NOTE
        {
            get { return (string)((Object[])_values)[24]; }
            set { SetVal((int)Fld.NOTE, value); }
        }
        public DateTime? DATE_WRITE_DB
        {
            get { return (DateTime?)((Object[])_values)[25]; }
            set { SetVal((int)Fld.DATE_WRITE_DB, value); }
        }
        public string EHD_DOCTYPE
        {
            get { return (string)((Object[])_values)[26]; }
            set { SetVal((int)Fld.EHD_DOCTYPE, value); }
        }
        
        /// <summary>
        /// The child list is fetched by name through the indexer rather than by slot number. The
        /// cast yields null if that entry is null.
        /// </summary>
        public List<PROT_FILE_SSCAN_Entity> PROT_FILE_SSCAN_List
        {
            get
            {
                return (List<PROT_FILE_SSCAN_Entity>)this["PROT_FILE_SSCAN_List"];
            }
        }
        /// <summary>
        ///  Ref сущности документа-опись 
        /// </summary>
        public DOC_RC_Ref DOC_Ref { get { return new DOC_RC_Ref(ISN_RC); } }

        /// <summary>
        /// Members number upward from 2 in declaration order, matching the getter indices:
        /// ISN_PROT=2 through EHD_DOCTYPE=26, then PROT_FILE_SSCAN_List=27, which no getter here
        /// reads by index. Inserting a member shifts every later value and breaks that match with
        /// the hard-coded indices.
        /// </summary>
        private enum Fld : int { ISN_PROT = 2, ISN_RC, KIND_RC, DATE_PRINT, ISN_USER_BARCODE, DATE_SCAN, ISN_USER_SCAN, CNT_LIST, CNT_SC_T, CNT_SC_G, CNT_READY_T, CNT_READY_G, CNT_DEL_T, CNT_DEL_G, CNT_ATT_T, CNT_ATT_G, CNT_NATT_T, CNT_NATT_G, CNT_SAVE_NATT_T, CNT_SAVE_NATT_G, CLOSE_PROT, LOCK_FLAG, NOTE, DATE_WRITE_DB, EHD_DOCTYPE,
        PROT_FILE_SSCAN_List };
    }

    /// <summary>
    /// Ссылка на сущность читающего субъекта или структурного подразделения, для которой указан признак "Необходимо с документом ознакомиться"
    /// </summary>
    [Serializable]
    public class READ_PROT_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Key parts are stored under names and unboxed here, so REF_ISN and USER_ISN must hold
        /// Int64 values, including when the key came from the string constructor, or the cast
        /// throws.
        /// </summary>
        public long REF_ISN
        {
            get { return (Int64)this["REF_ISN"]; }
        }
        public long USER_ISN
        {
            get { return (Int64)this["USER_ISN"]; }
        }
        public string TABLE_ID
        {
            get { return (String)this["TABLE_ID"]; }
        }
        /// <summary>
        /// The names written here must be the same strings the getters above read back. A mismatch
        /// leaves the getters reading an entry that was never set.
        /// </summary>
        public READ_PROT_Ref(Int64 REF_ISN, Int64 USER_ISN, String TABLE_ID)
        {
            this["REF_ISN"] = REF_ISN;
            this["USER_ISN"] = USER_ISN;
            this["TABLE_ID"] = TABLE_ID;
        }
        /// <summary>
        /// Splitting the single composite key string into its parts is left to the base class.
        /// </summary>
        public READ_PROT_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey) { }
        /// <summary>
        /// Each read calls LoadEntity again, because the property keeps no copy of its own.
        /// </summary>
        public READ_PROT_Entity Entity
        {
            get { return LoadEntity<READ_PROT_Entity>(); }
        }
    }

    /// <summary>
    /// Ссылка на сущность читающего субъекта или структурного подразделения, для которой указан признак "Необходимо с документом ознакомиться"
    /// </summary>
    [Serializable]
    public class READ_PROT_Entity : EntityBase {
        public override EntityBaseRef Ref {
            // The key is rebuilt from the three field values, in the same order as the constructor
            // parameters.
            get { return new READ_PROT_Ref(REF_ISN, USER_ISN, TABLE_ID); }
        }

        public override EntityBaseRef OwnerRef {
            get {
                return null;
            }
        }
#region <Entity Fields>

        /// <summary>
        /// Ключ карточки документа/поручения/проекта поручения/ответа
        /// </summary>
        public Int64 REF_ISN
        {
            get { return (Int64)((Object[])_values)[2]; }
            set { SetVal((int)Fld.REF_ISN, value); }
        }
        /// <summary>
        /// ISN читающего субъекта или структурного подразделения, для которого устанавливается признак необходимости ознакомления
        /// </summary>
        public Int64 USER_ISN
        {
            get { return (Int64)((Object[])_values)[3]; }
            set { SetVal((int)Fld.USER_ISN, value); }
        }
        /// <summary>
        /// Тип объекта: D - документ, R - поручение, P - проект поручения, Y - ответ
        /// </summary>
        public String TABLE_ID
        {
            get { return (String)((Object[])_values)[4]; }
            set { SetVal((int)Fld.TABLE_ID, value); }
        }
        /// <summary>
        /// Время установки признака необходимости ознакомления с объектом
        /// </summary>
        public DateTime? TIME_STAMP
        {
            // TIME_STAMP has no setter, so it can only be read here.
            get { return (DateTime?)((Object[])_values)[5]; }
        }

        /// <summary>
        /// Ref связанного поля ObjectRef
        /// </summary>
        public EntityBaseRef ObjectRef { 
            get {
                // Dispatches on the TABLE_ID letter with a case-sensitive match. For example, "D"
                // with REF_ISN 10 gives DOC_RC_Ref(10), and "R" gives RESOLUTION_Ref(10). The
                // value is read through the named indexer and ToString, so a null entry throws
                // before any case is chosen.
                switch (this["TABLE_ID"].ToString())
                {
                    case "D": return new DOC_RC_Ref(REF_ISN);
                    case "R": return new RESOLUTION_Ref(REF_ISN);
                    case "P": return new PRJ_RC_Ref(REF_ISN);
                    case "Y": return new REPLY_Ref(REF_ISN);
                    // Any other value, such as "d" or "X", raises the error from AppTrace.Err with
                    // the value in the message. The typed accessors below then throw as well
                    // instead of returning null.
                    default: throw AppTrace.Err("Не поддерживаемое значение поля TABLE_ID = {0}", this["TABLE_ID"].ToString());
                }
            } 
        }

        /// <summary>
        /// Документ, для которого установили признак "Необходимо с документом ознакомиться"
        /// </summary>
        public DOC_RC_Ref DOC_Ref { get { return ObjectRef as DOC_RC_Ref; } }

        /// <summary>
        /// Поручение, для которого установили признак "Необходимо с документом ознакомиться"
        /// </summary>
        public RESOLUTION_Ref RESOLUTION_Ref { get { return ObjectRef as RESOLUTION_Ref; } }

        /// <summary>
        /// Проект ответа, для которого установили признак "Необходимо с документом ознакомиться"
        /// </summary>
        public PRJ_RC_Ref PRJ_Ref { get { return ObjectRef as PRJ_RC_Ref; } }

        /// <summary>
        /// Ответ, для которого установили признак "Необходимо с документом ознакомиться"
        /// </summary>
        public REPLY_Ref REPLY_Ref { get { return ObjectRef as REPLY_Ref; } }

        /// <summary>
        /// Values 2 to 5 must match the indices read by the getters above.
        /// </summary>
        private enum Fld : int { REF_ISN = 2, USER_ISN, TABLE_ID, TIME_STAMP }
#endregion
    }
}

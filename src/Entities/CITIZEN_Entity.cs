/*
 * Represents a citizen classifier entry with name, address, document, contact and audit fields,
 * keyed by ISN_CITIZEN. Scalar properties unbox from the _values slot array at the indexes given
 * by Fld and write through SetVal, while the child collections are read by name through the string
 * indexer. The ClassifEntity members ISN_LCLASSIF and CLASSIF_NAME are redirected onto ISN_CITIZEN
 * and CITIZEN_SURNAME, so generic classifier code and this class share those slots.
 */
using System;
using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CITIZEN_Ref : EntityLongRef<CITIZEN_Entity>
    {
        public CITIZEN_Ref(long ISN_CITIZEN)
            : base(ISN_CITIZEN)
        {
        }

        public long ISN_CITIZEN => base.Value;
    }

    [Serializable]
    public class CITIZEN_Entity : ClassifEntity
    {
        public override EntityBaseRef Ref => new CITIZEN_Ref(ISN_CITIZEN);
        /// <summary>
        /// Returns null when no address category is set; otherwise it casts the nullable value to
        /// long and builds a new reference on each read.
        /// </summary>
        public ADDR_CATEGORY_CL_Ref ADDR_CATEGORY_Ref => ISN_ADDR_CATEGORY == null ? null : new ADDR_CATEGORY_CL_Ref((long)ISN_ADDR_CATEGORY);

        public override EntityBaseRef OwnerRef => null;

        /// <summary>
        /// Non-nullable: unboxing a null slot throws, and Ref and ISN_LCLASSIF read through this
        /// getter, so they throw too.
        /// </summary>
        public long ISN_CITIZEN { get => (long)_values[(int)Fld.ISN_CITIZEN]; set => SetVal((int)Fld.ISN_CITIZEN, value); }
        public string CITIZEN_SURNAME_SEARCH { get => (string)_values[(int)Fld.CITIZEN_SURNAME_SEARCH]; set => SetVal((int)Fld.CITIZEN_SURNAME_SEARCH, value); }
        public string CITIZEN_CITY_SEARCH { get => (string)_values[(int)Fld.CITIZEN_CITY_SEARCH]; set => SetVal((int)Fld.CITIZEN_CITY_SEARCH, value); }
        public string CITIZEN_SURNAME { get => (string)_values[(int)Fld.CITIZEN_SURNAME]; set => SetVal((int)Fld.CITIZEN_SURNAME, value); }
        public string CITIZEN_ADDR { get => (string)_values[(int)Fld.CITIZEN_ADDR]; set => SetVal((int)Fld.CITIZEN_ADDR, value); }
        /// <summary>
        /// Read-only here, like INS_DATE, UPD_DATE, INS_WHO and UPD_WHO below, because this class
        /// gives them no setter.
        /// </summary>
        public long? ISN_REGION => (long?)_values[(int)Fld.ISN_REGION];
        public long? ISN_ADDR_CATEGORY { get => (long?)_values[(int)Fld.ISN_ADDR_CATEGORY]; set => SetVal((int)Fld.ISN_ADDR_CATEGORY, value); }
        public string CITIZEN_CITY { get => (string)_values[(int)Fld.CITIZEN_CITY]; set => SetVal((int)Fld.CITIZEN_CITY, value); }
        public string DUE_REGION { get => (string)_values[(int)Fld.DUE_REGION]; set => SetVal((int)Fld.DUE_REGION, value); }
        public string ZIPCODE { get => (string)_values[(int)Fld.ZIPCODE]; set => SetVal((int)Fld.ZIPCODE, value); }
        public string PHONE { get => (string)_values[(int)Fld.PHONE]; set => SetVal((int)Fld.PHONE, value); }
        public int? SEX { get => (int?)_values[(int)Fld.SEX]; set => SetVal((int)Fld.SEX, value); }
        public string N_PASPORT { get => (string)_values[(int)Fld.N_PASPORT]; set => SetVal((int)Fld.N_PASPORT, value); }
        public string SERIES { get => (string)_values[(int)Fld.SERIES]; set => SetVal((int)Fld.SERIES, value); }
        public string GIVEN { get => (string)_values[(int)Fld.GIVEN]; set => SetVal((int)Fld.GIVEN, value); }
        public string INN { get => (string)_values[(int)Fld.INN]; set => SetVal((int)Fld.INN, value); }
        public string SNILS { get => (string)_values[(int)Fld.SNILS]; set => SetVal((int)Fld.SNILS, value); }
        /// <summary>
        /// NEW is a non-nullable int, so unlike the nullable flags around it, the getter throws if
        /// the slot holds null or a boxed value of another type.
        /// </summary>
        public int NEW { get => (int)_values[(int)Fld.NEW]; set => SetVal((int)Fld.NEW, value); }
        public string E_MAIL { get => (string)_values[(int)Fld.E_MAIL]; set => SetVal((int)Fld.E_MAIL, value); }
        public int? EDS_FLAG { get => (int?)_values[(int)Fld.EDS_FLAG]; set => SetVal((int)Fld.EDS_FLAG, value); }
        public int? ENCRYPT_FLAG { get => (int?)_values[(int)Fld.ENCRYPT_FLAG]; set => SetVal((int)Fld.ENCRYPT_FLAG, value); }
        public string ID_CERTIFICATE { get => (string)_values[(int)Fld.ID_CERTIFICATE]; set => SetVal((int)Fld.ID_CERTIFICATE, value); }
        public int? MAIL_FORMAT { get => (int?)_values[(int)Fld.MAIL_FORMAT]; set => SetVal((int)Fld.MAIL_FORMAT, value); }
        public DateTime? INS_DATE => (DateTime?)_values[(int)Fld.INS_DATE];
        public DateTime? UPD_DATE => (DateTime?)_values[(int)Fld.UPD_DATE];
        public long? INS_WHO => (long?)_values[(int)Fld.INS_WHO];
        public long? UPD_WHO => (long?)_values[(int)Fld.UPD_WHO];
        public string SURNAME { get => (string)_values[(int)Fld.SURNAME]; set => SetVal((int)Fld.SURNAME, value); }
        public string NAME { get => (string)_values[(int)Fld.NAME]; set => SetVal((int)Fld.NAME, value); }
        public string PATRON { get => (string)_values[(int)Fld.PATRON]; set => SetVal((int)Fld.PATRON, value); }
        public DateTime? BIRTH_DATE { get => (DateTime?)_values[(int)Fld.BIRTH_DATE]; set => SetVal((int)Fld.BIRTH_DATE, value); }

        /// <summary>
        /// Результирующий набор объектов CITIZEN_STATUS.
        /// </summary>
        public List<CITIZEN_STATUS_Entity> CITIZEN_STATUS_List => (List<CITIZEN_STATUS_Entity>)this["CITIZEN_STATUS_List"];
        /// <summary>
        /// Результирующий набор объектов ADDRESS.
        /// </summary>
        public List<ADDRESS_Entity> ADDRESS_List => (List<ADDRESS_Entity>)this["ADDRESS_List"];
        /// <summary>
        /// Результирующий набор объектов AR_CITIZEN_VALUE.
        /// </summary>
        public List<AR_CITIZEN_VALUE_Entity> AR_CITIZEN_VALUE_List => (List<AR_CITIZEN_VALUE_Entity>)this["AR_CITIZEN_VALUE_List"];
        /// <summary>
        /// Результирующий набор объектов CITIZEN_EMAIL.
        /// </summary>
        public List<CITIZEN_EMAIL_Entity> CITIZEN_EMAIL_List => (List<CITIZEN_EMAIL_Entity>)this["CITIZEN_EMAIL_List"];
        /// <summary>
        /// Результирующий набор объектов CLASSIF_ITEM_TAG.
        /// </summary>
        public List<CLASSIF_ITEM_TAG_Entity> CLASSIF_ITEM_TAG_List => (List<CLASSIF_ITEM_TAG_Entity>)this["CLASSIF_ITEM_TAG_List"];

        /// <summary>
        /// Returns null only when DUE_REGION is null; any other string, including an empty one,
        /// yields a REGION_CL_Ref.
        /// </summary>
        public REGION_CL_Ref REGION_Ref => DUE_REGION == null ? null : new REGION_CL_Ref(DUE_REGION);

        /// <summary>
        /// Aliases the classifier key onto ISN_CITIZEN. Both members use the same slot, so
        /// assigning ISN_LCLASSIF also changes ISN_CITIZEN and Ref.
        /// </summary>
        public override long ISN_LCLASSIF { get => ISN_CITIZEN; set => ISN_CITIZEN = value;}
        /// <summary>
        /// Aliases the classifier name onto CITIZEN_SURNAME, so the two always read and write the
        /// same value.
        /// </summary>
        public override string CLASSIF_NAME { get => CITIZEN_SURNAME; set => CITIZEN_SURNAME = value; }

        /// <summary>
        /// Indexes start at 8, so no property in this class addresses the slots below; each value
        /// is the index that the matching property reads and writes.
        /// </summary>
        private enum Fld
        {
            ISN_CITIZEN = 8,
            CITIZEN_SURNAME_SEARCH = 9,
            CITIZEN_CITY_SEARCH = 10,
            CITIZEN_SURNAME = 11,
            CITIZEN_ADDR = 12,
            ISN_REGION = 13,
            ISN_ADDR_CATEGORY = 14,
            CITIZEN_CITY = 15,
            DUE_REGION = 16,
            ZIPCODE = 17,
            PHONE = 18,
            SEX = 19,
            N_PASPORT = 20,
            SERIES = 21,
            GIVEN = 22,
            INN = 23,
            SNILS = 24,
            NEW = 25,
            E_MAIL = 26,
            EDS_FLAG = 27,
            ENCRYPT_FLAG = 28,
            ID_CERTIFICATE = 29,
            MAIL_FORMAT = 30,
            INS_DATE = 31,
            UPD_DATE = 32,
            INS_WHO = 33,
            UPD_WHO = 34,
            SURNAME = 35,
            NAME = 36,
            PATRON = 37,
            BIRTH_DATE = 38,
            /// <summary>
            /// The collection properties above read these lists by name through the string indexer,
            /// not through these indexes.
            /// </summary>
            CITIZEN_STATUS_List = 39,
            ADDRESS_List = 40,
            AR_CITIZEN_VALUE_List = 41,
            CITIZEN_EMAIL_List = 42,
            CLASSIF_ITEM_TAG_List = 43,
        }
    }
}

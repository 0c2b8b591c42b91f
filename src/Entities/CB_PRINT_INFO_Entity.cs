/*
 * Holds the print forms of a name, duty and department for an owner that is a contact or a
 * citizen, keyed by the pair of owner number and owner kind. CB_PRINT_INFO_Ref stores that pair by
 * name in the composite-key indexer and loads the entity through Entity. The entity rebuilds the
 * same pair from its own ISN_OWNER and OWNER_KIND slots for Ref. Field values live in the _values
 * slot array, addressed by Fld and written through SetVal.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    [Serializable]
    public class CB_PRINT_INFO_Ref : CompositePKEntityBaseRef
    {
        /// <summary>
        /// Both key parts are stored under the same names that the ISN_OWNER and OWNER_KIND getters
        /// read back, so renaming one side breaks the lookup on the other.
        /// </summary>
        public CB_PRINT_INFO_Ref(long ISN_OWNER, int OWNER_KIND) :
            base()
        {
            this["ISN_OWNER"] = ISN_OWNER;
            this["OWNER_KIND"] = OWNER_KIND;
        }

        /// <summary>
        /// These casts unbox, so each succeeds only while the stored object has exactly the cast
        /// type: long here and int for OWNER_KIND.
        /// </summary>
        public long ISN_OWNER => (long)this["ISN_OWNER"];
        public int OWNER_KIND => (int)this["OWNER_KIND"];

        /// <summary>
        /// Hands the single composite-key string to the base constructor; the ISN_OWNER and
        /// OWNER_KIND getters then read whatever the base stored under those names.
        /// </summary>
        public CB_PRINT_INFO_Ref(string compositePrimaryKey) : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Calls LoadEntity on every read, and the generic argument fixes the result type.
        /// </summary>
        public CB_PRINT_INFO_Entity Entity => LoadEntity<CB_PRINT_INFO_Entity>();
    }

    /// <summary>
    /// Печатная информация контакта или субъекта
    /// </summary>
    [Serializable]
    public class CB_PRINT_INFO_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// The key is read from the current slot values each time, so changing ISN_OWNER or
        /// OWNER_KIND changes which record the returned reference points to.
        /// </summary>
        public override EntityBaseRef Ref => new CB_PRINT_INFO_Ref(ISN_OWNER, OWNER_KIND);
        /// <summary>
        /// Ссылка на сущность CONTACT
        /// </summary>
        public CONTACT_Ref CONTACT_Ref => new CONTACT_Ref(ISN_OWNER);
        /// <summary>
        /// Ссылка на сущность CITIZEN
        /// </summary>
        public CITIZEN_Ref CITIZEN_Ref => new CITIZEN_Ref(ISN_OWNER);
        /// <summary>
        /// No owner reference is given, although CONTACT_Ref and CITIZEN_Ref above both wrap
        /// ISN_OWNER. Neither checks OWNER_KIND, so a caller must pick the one that matches the
        /// kind.
        /// </summary>
        public override EntityBaseRef OwnerRef => null;

        public long ISN_OWNER { get => (long)_values[(int)Fld.ISN_OWNER]; set => SetVal((int)Fld.ISN_OWNER, value); }
        /// <summary>
        /// OWNER_KIND is a non-nullable int, so the slot must hold a boxed int; a null or a boxed
        /// long makes the getter throw.
        /// </summary>
        public int OWNER_KIND { get => (int)_values[(int)Fld.OWNER_KIND]; set => SetVal((int)Fld.OWNER_KIND, value); }
        public string PRINT_SURNAME { get => (string)_values[(int)Fld.PRINT_SURNAME]; set => SetVal((int)Fld.PRINT_SURNAME, value); }
        public string PRINT_SURNAME_DP { get => (string)_values[(int)Fld.PRINT_SURNAME_DP]; set => SetVal((int)Fld.PRINT_SURNAME_DP, value); }
        public string PRINT_SURNAME_RP { get => (string)_values[(int)Fld.PRINT_SURNAME_RP]; set => SetVal((int)Fld.PRINT_SURNAME_RP, value); }
        public string PRINT_DUTY { get => (string)_values[(int)Fld.PRINT_DUTY]; set => SetVal((int)Fld.PRINT_DUTY, value); }
        public string PRINT_DEPARTMENT { get => (string)_values[(int)Fld.PRINT_DEPARTMENT]; set => SetVal((int)Fld.PRINT_DEPARTMENT, value); }
        public string DEPARTMENT_RP { get => (string)_values[(int)Fld.DEPARTMENT_RP]; set => SetVal((int)Fld.DEPARTMENT_RP, value); }
        /// <summary>
        /// NOT_USE_IN_DUTY and GENDER are the only nullable value members here and return null for
        /// a null slot, as the string members do.
        /// </summary>
        public int? NOT_USE_IN_DUTY { get => (int?)_values[(int)Fld.NOT_USE_IN_DUTY]; set => SetVal((int)Fld.NOT_USE_IN_DUTY, value); }
        public string SURNAME { get => (string)_values[(int)Fld.SURNAME]; set => SetVal((int)Fld.SURNAME, value); }
        public string NAME { get => (string)_values[(int)Fld.NAME]; set => SetVal((int)Fld.NAME, value); }
        public string PATRON { get => (string)_values[(int)Fld.PATRON]; set => SetVal((int)Fld.PATRON, value); }
        public string SURNAME_RP { get => (string)_values[(int)Fld.SURNAME_RP]; set => SetVal((int)Fld.SURNAME_RP, value); }
        public string NAME_RP { get => (string)_values[(int)Fld.NAME_RP]; set => SetVal((int)Fld.NAME_RP, value); }
        public string PATRON_RP { get => (string)_values[(int)Fld.PATRON_RP]; set => SetVal((int)Fld.PATRON_RP, value); }
        public string SURNAME_DP { get => (string)_values[(int)Fld.SURNAME_DP]; set => SetVal((int)Fld.SURNAME_DP, value); }
        public string NAME_DP { get => (string)_values[(int)Fld.NAME_DP]; set => SetVal((int)Fld.NAME_DP, value); }
        public string PATRON_DP { get => (string)_values[(int)Fld.PATRON_DP]; set => SetVal((int)Fld.PATRON_DP, value); }
        public string SURNAME_VP { get => (string)_values[(int)Fld.SURNAME_VP]; set => SetVal((int)Fld.SURNAME_VP, value); }
        public string NAME_VP { get => (string)_values[(int)Fld.NAME_VP]; set => SetVal((int)Fld.NAME_VP, value); }
        public string PATRON_VP { get => (string)_values[(int)Fld.PATRON_VP]; set => SetVal((int)Fld.PATRON_VP, value); }
        public string SURNAME_TP { get => (string)_values[(int)Fld.SURNAME_TP]; set => SetVal((int)Fld.SURNAME_TP, value); }
        public string NAME_TP { get => (string)_values[(int)Fld.NAME_TP]; set => SetVal((int)Fld.NAME_TP, value); }
        public string PATRON_TP { get => (string)_values[(int)Fld.PATRON_TP]; set => SetVal((int)Fld.PATRON_TP, value); }
        public string SURNAME_PP { get => (string)_values[(int)Fld.SURNAME_PP]; set => SetVal((int)Fld.SURNAME_PP, value); }
        public string NAME_PP { get => (string)_values[(int)Fld.NAME_PP]; set => SetVal((int)Fld.NAME_PP, value); }
        public string PATRON_PP { get => (string)_values[(int)Fld.PATRON_PP]; set => SetVal((int)Fld.PATRON_PP, value); }
        public int? GENDER { get => (int?)_values[(int)Fld.GENDER]; set => SetVal((int)Fld.GENDER, value); }
        public string DUTY_RP { get => (string)_values[(int)Fld.DUTY_RP]; set => SetVal((int)Fld.DUTY_RP, value); }
        public string DUTY_DP { get => (string)_values[(int)Fld.DUTY_DP]; set => SetVal((int)Fld.DUTY_DP, value); }
        public string DUTY_VP { get => (string)_values[(int)Fld.DUTY_VP]; set => SetVal((int)Fld.DUTY_VP, value); }

        /// <summary>
        /// Each value is the index into _values that the matching property reads and writes.
        /// Numbering starts at 2, so no property in this class addresses slots 0 and 1, and
        /// changing a number moves a property onto another slot.
        /// </summary>
        private enum Fld
        {
            ISN_OWNER = 2,
            OWNER_KIND = 3,
            PRINT_SURNAME = 4,
            PRINT_SURNAME_DP = 5,
            PRINT_SURNAME_RP = 6,
            PRINT_DUTY = 7,
            PRINT_DEPARTMENT = 8,
            DEPARTMENT_RP = 9,
            NOT_USE_IN_DUTY = 10,
            SURNAME = 11,
            NAME = 12,
            PATRON = 13,
            SURNAME_RP = 14,
            NAME_RP = 15,
            PATRON_RP = 16,
            SURNAME_DP = 17,
            NAME_DP = 18,
            PATRON_DP = 19,
            SURNAME_VP = 20,
            NAME_VP = 21,
            PATRON_VP = 22,
            SURNAME_TP = 23,
            NAME_TP = 24,
            PATRON_TP = 25,
            SURNAME_PP = 26,
            NAME_PP = 27,
            PATRON_PP = 28,
            GENDER = 29,
            DUTY_RP = 30,
            DUTY_DP = 31,
            DUTY_VP = 32,
        }
    }
}

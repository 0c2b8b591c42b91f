/*
 * Models a user card: a user (`ISN_LCLASSIF`) tied to a department (`DUE`), with a rights string
 * and child lists of document-group limits and cabinets. The reference type stores both key parts
 * by name in a composite key and can load the entity. `GetRight` reads one character of `FUNCLIST`
 * by right number. The overload then narrows that character with the most specific matching
 * document-group row.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>Карточка пользователя. Расширяет информацию из справочника USERDEP</summary>
    [Serializable]
    public class USERCARD_Ref : CompositePKEntityBaseRef
    {
        /// <summary>Карточка пользователя. Расширяет информацию из справочника USERDEP</summary>
        public USERCARD_Ref(Int64 ISN_LCLASSIF, String DUE)
        {
            // Stored under names that the property getters below read back.
            this["ISN_LCLASSIF"] = ISN_LCLASSIF;
            this["DUE"] = DUE;
        }

        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)this["ISN_LCLASSIF"]; }
        }

        public String DUE
        {
            get { return (String)this["DUE"]; }
        }

        /// <summary>Карточка пользователя. Расширяет информацию из справочника USERDEP</summary>
        public USERCARD_Ref(string compositePrimaryKey)
            : base(compositePrimaryKey)
        {
        }

        /// <summary>
        /// Each read calls `LoadEntity` again; the result is not cached here.
        /// </summary>
        public USERCARD_Entity Entity
        {
            get { return LoadEntity<USERCARD_Entity>(); }
        }

    }

    /// <summary>USERCARD Карточки пользователей</summary>
    /// Карточка пользователя. Расширяет информацию из справочника USERDEP
    [Serializable]
    public class USERCARD_Entity : CompositePKEntityBase
    {
        /// <summary>
        /// Positions in `_values`; the list entries serve only as indexer names.
        /// </summary>
        private enum Fld
        {
            ISN_LCLASSIF = 2,
            DUE = 3,
            HOME_CARD = 4,
            FUNCLIST = 5,
            USER_CARD_DOCGROUP_List = 6,
            USER_CABINET_List = 7,
        }

        /// <summary>Карточка пользователя. Расширяет информацию из справочника USERDEP</summary>
        public override EntityBaseRef Ref
        {
            // Both key parts come from the current field values, so it matches the ref built from
            // the same pair.
            get { return new USERCARD_Ref(ISN_LCLASSIF, DUE); }
        }

        public USER_CL_Ref USER_Ref
        {
            get { return new USER_CL_Ref(ISN_LCLASSIF); }
        }

        public override EntityBaseRef OwnerRef
        {
            // The card belongs to the user given by `ISN_LCLASSIF`.
            get { return USER_Ref; }
        }

        ///  Классификатор пользователей 
        public Int64 ISN_LCLASSIF
        {
            get { return (Int64)_values[(int)Fld.ISN_LCLASSIF]; }
            set { SetVal((int)Fld.ISN_LCLASSIF, value); }
        }

        public String DUE
        {
            get { return (String)_values[(int)Fld.DUE]; }
            set { SetVal((int)Fld.DUE, value); }
        }

        ///  Домашняя карточка 
        public Int32 HOME_CARD
        {
            get { return (Int32)_values[(int)Fld.HOME_CARD]; }
            set { SetVal((int)Fld.HOME_CARD, value); }
        }

        public String FUNCLIST
        {
            get { return (String)_values[(int)Fld.FUNCLIST]; }
            set { SetVal((int)Fld.FUNCLIST, value); }
        }

        public DEPARTMENT_Ref CARD_Ref
        {
            // The card's `DUE` doubles as the department key.
            get { return new DEPARTMENT_Ref(DUE); }
        }

        public List<USER_CARD_DOCGROUP_Entity> USER_CARD_DOCGROUP_List
        {
            get { return (List<USER_CARD_DOCGROUP_Entity>)this[Fld.USER_CARD_DOCGROUP_List.ToString()]; }
        }

        public List<USER_CABINET_Entity> USER_CABINET_List
        {
            get { return (List<USER_CABINET_Entity>)this[Fld.USER_CABINET_List.ToString()]; }
        }

        /// <param name="func"></param>
        /// <returns></returns>
        public char GetRight(CardRight func)
        {
            // Rights are positional and one-based: right n is `FUNCLIST[n-1]`.
            var fl = FUNCLIST;
            if (string.IsNullOrEmpty(fl))
                return '0';
            // A string shorter than the right number means the right is not set; e.g. "11" and
            // right 3 give '0'.
            if (fl.Length < (int)func)
                return '0';
            var letter = fl[(int)func - 1];
            // A blank at that position also means no right, e.g. "1 1" and right 2 give '0'.
            if (letter == ' ')
                return '0';
            return letter;
        }

        /// <summary> Проверить разрешения с учетом группы документов
        /// </summary>
        public char GetRight(CardRight func, string dueDocgroup)
        {
            // A '0' here is returned as is, so the document-group rows can only take a right away,
            // never grant it.
            var result = GetRight(func);
            if (result != '0')
            {
                // Есть ли ограничение на группы документов?
                var docgroupPerm = USER_CARD_DOCGROUP_List
                                        .Where(ucdg => ucdg.FUNC_NUM == (int)func && dueDocgroup.StartsWith(ucdg.DUE))
                                        .OrderByDescending(ucdg => ucdg.DUE.Length)
                                        .FirstOrDefault();
                // No matching row also yields '0', so a nonzero right needs an allowing row for
                // the group. `dueDocgroup` must be non-null once a row has this `FUNC_NUM`.
                if (docgroupPerm == null || docgroupPerm.ALLOWED == 0)
                    result = '0';
            }
            return result;
        }

    }
}

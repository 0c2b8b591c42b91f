/*
 * Edits a user record (USER_CL) and the rows under it: security levels, cards, department rights,
 * cabinets, certificates and card document groups. Each AddChild copies the user's ISN into the
 * child before adding it, so Entity must first be set by Create or UserCl. The rights methods
 * treat DELO_RIGHTS, AV_SYSTEMS and FUNCLIST as strings of flag characters in which enum value N
 * sets position N. They only add flags and never clear one. OpenFolders merges folder digits into
 * a cabinet's FOLDERS_AVAILABLE.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class USER_CL_Helper : TypedHelper<USER_CL_Entity>
    {
        /// <summary>
        /// Reads and writes the same object as Entity.
        /// </summary>
        public USER_CL_Entity UserCl
        {
            get { return Entity; }
            set { Entity = value; }
        }


        #region Служебные методы
        public override bool BeforeSave()
        {
            return true;
        }

        public override bool CanView()
        {
            return true;
        }

        public static IEntityHelper CreateHelper(USER_CL_Entity entity, RequestContextBase context)
        {
            return new USER_CL_Helper() { Context = context, Entity = entity };
        }

        public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
        {
            return false;
        }
        #endregion
        private USERCARD_Entity AddChild(USERCARD_Entity result)
        {
            result.ISN_LCLASSIF = Entity.ISN_LCLASSIF;
            Entity.USERCARD_List.Add(result);
            return result;
        }

        private USERSECUR_Entity AddChild(USERSECUR_Entity result)
        {
            result.ISN_LCLASSIF = Entity.ISN_LCLASSIF;
            Entity.USERSECUR_List.Add(result);

            return result;
        }

        /// <summary>
        /// Создает новый USER_CL нового пользователя для создания.
        /// Должен быть присоединен к существующей записи пользователя.
        /// </summary>
        /// <returns></returns>
        public USER_CL_Entity Create()
        {
            Entity = EntityUpdateHelper.CreateEmpty<USER_CL_Entity>();

            // The ISN comes from SEQ_USER_CL, or is temporary when UseTempIsn is set.
            Entity.ISN_LCLASSIF = CreateISN("SEQ_USER_CL");
            Changes.Put(Entity);

            return UserCl;
        }

        #region USERSECUR

        /// <summary>
        /// Добавляет USERSECUR в объект USER_CL.
        /// </summary>
        public USERSECUR_Entity Append_USERSECUR(SECURITY_CL_Ref clRef)
        {
            USERSECUR_Entity result = EntityUpdateHelper.CreateEmpty<USERSECUR_Entity>();

            // The new row takes its SECURLEVEL from the reference.
            result.SECURLEVEL = clRef.SECURLEVEL;

            return AddChild(result);
        }
        #endregion

        #region USERDEP

        public USERCARD_Entity Append_USERCARD(DEPARTMENT_Ref cardRef)
        {
            USERCARD_Entity result = EntityUpdateHelper.CreateEmpty<USERCARD_Entity>();

            // The card row is keyed by the department's DUE, which Append_USERCAB later matches.
            result.DUE = cardRef.DUE;
            return AddChild(result);
        }


        //Добавляет права доступа к кабинету
        public USER_CABINET_Entity Append_USERCAB(USERCARD_Entity crd, CABINET_Ref cabRef)
        {

            // The cabinet row carries the card's DUE, and AddChild uses that DUE to find the card.
            // The card must already be in USERCARD_List, or First throws.
            USER_CABINET_Entity result = EntityUpdateHelper.CreateEmpty<USER_CABINET_Entity>();

            result.ISN_CABINET = cabRef.ISN_CABINET;
            result.DEPARTMENT_DUE = crd.DUE;
            result.ISN_LCLASSIF = Entity.ISN_LCLASSIF;

            return AddChild(result);
        }


        private USER_CABINET_Entity AddChild(USER_CABINET_Entity result)
        {
            USERCARD_Entity crd = Entity.USERCARD_List.First(c => c.DUE == result.DEPARTMENT_DUE);
            crd.USER_CABINET_List.Add(result);
            return result;
        }

        public USERDEP_Entity AddChild(USERDEP_Entity result)
        {
            return AddChild(result, false);
        }
        /// <summary>
        /// With unique false, the row is always added and WEIGHT becomes the new list count: 3
        /// existing rows give WEIGHT 4. With unique true, only AddUnique adds the row. If it
        /// refuses, WEIGHT is left alone and null is returned.
        /// </summary>
        public USERDEP_Entity AddChild(USERDEP_Entity result, bool unique)
        {
            result.ISN_LCLASSIF = Entity.ISN_LCLASSIF;

            bool added = true;
            if (!unique)
            {
                Entity.USERDEP_List.Add(result);
            }

            if (!unique || (added = Entity.USERDEP_List.AddUnique(result)))
            {
                result.WEIGHT = Entity.USERDEP_List.Count;
            }
            return added ? result : null;
        }
        #endregion

        #region USER_CERTIFICATE

        public USER_CERTIFICATE_Entity AddChild(USER_CERTIFICATE_Entity result)
        {
            // Certificates link to the user through ISN_USER rather than ISN_LCLASSIF.
            result.ISN_USER = Entity.ISN_LCLASSIF;

            Entity.USER_CERTIFICATE_List.Add(result);

            return result;
        }

        #endregion

        #region USER_CARD_DG

        public USER_CARD_DOCGROUP_Entity Append_USER_CARD_DG(USERCARD_Entity crd, USER_CARD_DOCGROUP_Ref ucdRef)
        {
            USER_CARD_DOCGROUP_Entity result = EntityUpdateHelper.CreateEmpty<USER_CARD_DOCGROUP_Entity>();

            result.DUE_CARD = crd.DUE;
            result.DUE = ucdRef.DUE;
            result.FUNC_NUM = ucdRef.FUNC_NUM;
            result.ISN_LCLASSIF = Entity.ISN_LCLASSIF;

            // The document-group row is placed under the given card, not under the user.
            crd.USER_CARD_DOCGROUP_List.Add(result);
            return result;
        }
        #endregion

        #region Права и прочее

        /// <summary>
        /// Устаналивает неполномочные признаки пользователя. Метод дополняет имеющиеся признаки заданными в параметрах, не сбрасывая другие признаки.
        /// </summary>
        public void Append_AbsoluteRights(params AbsoluteRight[] rights)
        {
            // дополняем строчку до нужной длины
            char[] flags = (Entity.DELO_RIGHTS + "                                                             ").ToCharArray();

            // исправляем позиции нужных прав
            foreach (var right in rights)
                flags[(int)right - 1] = '1';

            // Right N sets index N-1 of the padded string. Trailing spaces are then trimmed and
            // inner gaps become '0': "10" with a right of value 5 gives "10  1" and then "10001".
            // A right beyond the padded length throws.
            Entity.DELO_RIGHTS = new string(flags).TrimEnd().Replace(' ', '0');
        }


        /// <summary>
        /// Устанавливает возможности подсистемы работы с пользователем. Метод дополняет имеющиеся признаки заданными в параметрах, не сбрасывая другие признаки.
        /// </summary>
        public void Append_AvSystems(params DeloOption[] options)
        {
            // дополняем строчку до нужной длины
            char[] flags = (Entity.AV_SYSTEMS + new string(' ', 128)).ToCharArray();

            // исправляем позиции нужных возможностей
            foreach (var option in options)
                flags[(int)option - 1] = '1';

            // Uses the same scheme with 128 spaces of padding: "1" with option 3 becomes "1 1" and
            // then "101".
            Entity.AV_SYSTEMS = new string(flags).TrimEnd().Replace(' ', '0');
        }

        /// <summary>
        /// Добавляет права USERDEP и в случае необходимости устанавливает соответствующие полномочные признаки.
        /// </summary>
        public USERDEP_Entity Append_USERDEP(string due, AbsoluteRight right)
        {
            // Adds the row without the uniqueness check.
            return Append_USERDEP(due, right, false);
        }

        /// <summary>
        /// Добавляет права USERDEP и в случае необходимости устанавливает соответствующие полномочные признаки.
        /// </summary>
        public USERDEP_Entity Append_USERDEP(string due, AbsoluteRight right, bool unique)
        {
            // The flag is set in DELO_RIGHTS before the row is built, even when unique later
            // rejects the row.
            Append_AbsoluteRights(right);

            USERDEP_Entity result = EntityUpdateHelper.CreateEmpty<USERDEP_Entity>();

            result.DUE = due;
            // FUNC_NUM stores the right's enum value.
            result.FUNC_NUM = (int)right;

            return AddChild(result, unique);
        }

        public void OpenFolders(USER_CABINET_Entity cab, params int[] folderKinds)
        {
            // A null FOLDERS_AVAILABLE counts as empty.
            string past = cab.FOLDERS_AVAILABLE ?? "";
            string ret = "";

            // Only digits 1 to 9 survive, in ascending order: "31" plus kind 5 gives "135", and
            // kinds outside 1 to 9 are dropped.
            for (int i = 1; i <= 9; i++)
            {
                if (past.Contains(i.ToString()) || folderKinds.Contains(i))
                {
                    ret += i.ToString();
                }
            }

            cab.FOLDERS_AVAILABLE = ret;
        }


        public void AppendFuncList(USERCARD_Entity crd, params CardRight[] rights)
        {
            // Uses skip2 = false, so every requested position becomes '1'.
            AppendFuncList(crd, false, rights);
        }

        /// <summary>
        /// Добавляет карточные полномочные признаки
        /// </summary>
        public void AppendFuncList(USERCARD_Entity crd, bool skip2, params CardRight[] rights)
        {
            char[] flags = (crd.FUNCLIST + "                                                                          ").ToCharArray();

            // исправляем позиции нужных прав
            foreach (var right in rights)
            {
                // With skip2, a position already holding '2' keeps it: "2" with right 1 stays "2",
                // and without skip2 it becomes "1".
                if (!skip2 || flags[(int)right - 1] != '2')
                {
                    flags[(int)right - 1] = '1';
                }
            }

            // Trims and fills gaps with '0' in the same way as Append_AbsoluteRights.
            crd.FUNCLIST = new string(flags).TrimEnd().Replace(' ', '0');
        }
        #endregion
    }
}

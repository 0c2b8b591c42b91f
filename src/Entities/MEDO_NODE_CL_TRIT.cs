/*
 * Handles saves of MEDO exchange-node classifier entries, together with a save rule that can carry
 * a new password. BeforeSave reads the MEDO_NODE_CL_TRule attached to the entry. When SetPassword
 * is true, it hashes NewPassword into PASSWORD, then requires both an exchange directory and a
 * password. VerifyRights adds the MedoCL right. The name uniqueness check is extended so that no
 * two entries share an exchange directory.
 */
using Briraria.Delo.Common;
using Briraria.Delo.Utils;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Encapsulated business-logic for NodeMEDO entitiy operations. Save operation support only.
    /// </summary>
    public class MEDO_NODE_CL_TRIT : ClassifTRIT<MEDO_NODE_CL_Entity>
    {
        public MEDO_NODE_CL_TRIT(MEDO_NODE_CL_Entity entity, MEDO_NODE_CL_Entity original)
            : base(entity, original)
        { }


        public override void BeforeSave()
        {
            base.BeforeSave();

            MEDO_NODE_CL_TRule rule = GetRule<MEDO_NODE_CL_TRule>(Classif);

            // Only the hash is written to PASSWORD. When no new password is requested, the stored
            // value is kept as it is.
            if (rule.SetPassword)
            {
                // An empty or null new password is rejected instead of being hashed.
                if (String.IsNullOrEmpty(rule.NewPassword))
                {
                    throw LogicTrace.Err("Не задан пароль.");
                }

                String hash = PasswordHashHelper.NewDbHash(rule.NewPassword);

                Classif.SetVal("PASSWORD", hash);

            }

            // These checks come after the optional hashing. A new entry therefore passes only if a
            // password came through the rule or was already set.
            EntityTRIT.ValidateValueRequired(Classif.DIRECTORY, "Каталог обмена");
            EntityTRIT.ValidateValueRequired(Classif.PASSWORD, "Пароль");
        }

        protected override void VerifyRights()
        {
            base.VerifyRights();

            if (!Context.User().Rights.HasTechRight(TechRight.MedoCL))
            {
                throw LogicTrace.Err("Нет права редактирования справочников МЭДО.");
            }
        }

        protected override void CheckUnique_CLASSIF_NAME()
        {
            base.CheckUnique_CLASSIF_NAME();

            // The directory check runs for new entries, and for modified entries only when
            // DIRECTORY changed.
            if (Classif._State == EntityStateEnum.New ||
                (Classif._State == EntityStateEnum.Modify && IsFieldModified(Classif, "DIRECTORY")))
            {
                Query<MEDO_NODE_CL_Entity> q = new Query<MEDO_NODE_CL_Entity>(LoadMode.FieldLoadWithoutDelLock);

                // Entries that already exist add a criterion on their own key with a "^" prefix,
                // so that their stored row is not counted against them.
                if (Classif._State != EntityStateEnum.New)
                {
                    q.SetCriterion(e => e.ISN_LCLASSIF, "^" + Classif.ISN_LCLASSIF.ToString());
                }

                q.TextCriterion(e => e.DIRECTORY, Classif.DIRECTORY, true);

                EntityHelper.Search(q);

                // Any matching record means the directory is already taken.
                if (q.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Запись с таким именем каталога обмена уже существует.");
                }
            }
        }
    }

    /// <summary>
    /// Extended business-logic for NodeMEDO entitiy operations.
    /// </summary>
    public class MEDO_NODE_CL_TRule : SaveRule
    {
        /// <summary>
        /// Priznak nuzhnosti ustanovki novogo parolja
        /// </summary>
        public Boolean SetPassword { get; set; }

        public String NewPassword { get; set; }
    }
}

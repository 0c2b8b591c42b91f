/*
 * Validates and saves a single additional-attribute description, and creates or drops its field
 * through database commands. BeforeSave checks rights and keys, keeps the API name and type
 * unchanged, and enforces the match between OWNER and STATUS. Save requires the batch to hold only
 * this description plus categories, writes the row unless it is being deleted, and then runs
 * cr_ar_field after an add or drop_ar_field on delete. DescriptSaved is set only when Save
 * completes, and the category entries of the same batch read it.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    public class AR_DESCRIPT_TRIT : Delo96ApiTRIT
    {
        public AR_DESCRIPT_TRIT(AR_DESCRIPT_Entity entity, AR_DESCRIPT_Entity original)
            : base(entity, original)
        {
        }

        private AR_DESCRIPT_Entity Descript
        {
            get { return (AR_DESCRIPT_Entity) Entity; }
        }

        private AR_DESCRIPT_Entity DescriptOrig
        {
            get { return (AR_DESCRIPT_Entity) Original; }
        }

        /// <summary>
        /// True once Save finishes without an exception, in any state; category entries rely on it
        /// to know that the id is fixed and the deletion has been handled.
        /// </summary>
        public bool DescriptSaved { get; private set; }

        private static string OWNER_NOTACTIVE_VALUE = "_";
        private static object[] OWNER_REAL_VALUES = new object[] {"C", "O", "R", "T"};

        public override void BeforeSave()
        {
            base.BeforeSave();

            if (Context.VerifyRights)
            {
                VerifyRights();
            }

            ValidateChildKeys(null, Descript, "Описание дополнительного реквизита", "ISN_AR_DESCRIPT", null);

            ValidateValueNotChanged(Descript, "API_NAME", "Имя в API", "Описание дополнительного реквизита");
            ValidateValueNotChanged(Descript, "AR_TYPE", "Тип значения", "Описание дополнительного реквизита");

            EntityTRIT.ValidateValueRequired(Descript.STATUS, "Статус", "Описание дополнительного реквизита");

            // OWNER must be C, O, R, T or the marker "_". With the marker, only the first
            // character of STATUS is checked against C, O, R and T. Otherwise OWNER and STATUS
            // must be equal, so OWNER "O" needs STATUS "O".
            EntityTRIT.ValidateValueEnum(
                Descript.OWNER, "Вид реквизита", "Описание дополнительного реквизита",
                OWNER_REAL_VALUES.Select<object, object>(a => a).Union(new object[] {OWNER_NOTACTIVE_VALUE}).ToArray());

            if (Descript.OWNER == OWNER_NOTACTIVE_VALUE)
            {
                EntityTRIT.ValidateValueEnum(Descript.STATUS[0].ToString(), "Статус",
                                             "Описание дополнительного реквизита",
                                             OWNER_REAL_VALUES.Select<object, object>(a => a).ToArray());
            }
            else if (Descript.OWNER != Descript.STATUS)
            {
                throw AppTrace.Err("Несоответствие значение полей \"Статус\" и \"Вид реквизита\"" +
                                   EntityTRIT.VRekvizite("Описание дополнительного реквизита") + ".");
            }
        }

        private void VerifyRights()
        {
            // Both the administrator right and the attribute-settings tech right are required.
            if (!ContextUser.Rights.HasAdmin)
            {
                throw LogicTrace.Err("Нет права \"Системный технолог\".");
            }

            if (!ContextUser.Rights.HasTechRight(TechRight.ArrDescripts))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Настройка реквизитов\".");
            }
        }

        public override void Save()
        {
            // Сохранять можно ТОЛЬКО доп.реквизиты.
            if (TIL.OfType<IEntityTRIT>().Any(t => !(t.Entity is AR_DESCRIPT_Entity) && !(t.Entity is AR_CATEGORY_Entity)))
            {
                throw AppTrace.Err("Нельзя сохранять вместе с доп. реквизитами что-то другое.");
            }
            if (TIL.OfType<IEntityTRIT>().Any(t => t.Entity is AR_DESCRIPT_Entity && !Descript.SameAs(t.Entity)))
            {
                throw AppTrace.Err("Нельзя сохранять более одного доп. реквизита.");
            }
            // Удаляемый доп. реквизит здесь не сохраняется.
            if (!Descript.IsState(EntityStateEnum.Delete))
            {
                // A deleted description is not written here; its removal goes through
                // drop_ar_field below.
                base.Save();
            }

            if (Descript._State == EntityStateEnum.Add)
            {
                // Предоставить возможность изменять доп. реквизиты.
                var args = new CmdArguments
                    {
                        {"isn_field", Descript.ISN_AR_DESCRIPT},
                        {"result", 1}
                    };
                // result starts at 1 and must come back as 0, so a command that never resets it
                // counts as a failure.
                WorkContext.Current.Head.Execute("cr_ar_field", args);
                if (Convert.ToInt64(args["result"]) != 0)
                {
                    throw LogicTrace.Err("Произошла ошибка при добавлении доп. реквизита.");
                }
            }
            else if (Descript._State == EntityStateEnum.Delete)
            {
                // Проверяем, что удаляемый доп. реквизит не используется в группах документов.
                var srch = new Query<AR_DOCGROUP_Entity>(LoadMode.Count);
                srch.SetCriterion(e => e.ISN_AR_DESCRIPT, Descript.ISN_AR_DESCRIPT);
                EntityHelper.Search(srch);
                // Deletion is refused while any document group still references this description,
                // and this is checked before drop_ar_field runs.
                if (srch.SA.TotalRecords > 0)
                {
                    throw LogicTrace.Err("Данный доп. реквизит используется в группах документов.");
                }
                // Удаление поля доп. реквизита.
                var args = new CmdArguments
                    {
                        {"a_isn_ar_descript", Descript.ISN_AR_DESCRIPT},
                        {"result", 1}
                    };
                WorkContext.Current.Head.Execute("drop_ar_field", args);
                if (Convert.ToInt64(args["result"]) != 0)
                {
                    throw LogicTrace.Err("Произошла ошибка при удалении доп. реквизита.");
                }
            }
            DescriptSaved = true;
        }
    }
}

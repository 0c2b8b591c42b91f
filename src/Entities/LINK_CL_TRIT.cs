/*
 * Checks saves of link-type classifier entries, which come in pairs that point to each other
 * through ISN_PARE_LINK; an entry whose ISN_PARE_LINK equals its own key stands alone.
 * VerifyRights adds the LinkTypes right to the base check. BeforeSave fills defaults for new
 * entries and checks single-entry field rules. FixPrimaryKey turns a temporary partner key into a
 * real one. After the write, AfterSave reloads the partner to check that both entries refer to
 * each other and agree, and checks that no other entry holds the same category.
 */
using Briraria.Delo.Common;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Encapsulated business-logic for LinkType entity operations.
    /// </summary>
    public class LINK_CL_TRIT : ClassifTRIT<LINK_CL_Entity>
    {
        public LINK_CL_TRIT(LINK_CL_Entity entity, LINK_CL_Entity original)
            : base(entity, original)
        { }

        /// <summary>
        /// The base rights check runs first; the LinkTypes technical right is then also required.
        /// </summary>
        protected override void VerifyRights()
        {
            base.VerifyRights();

            if (!Context.User().Rights.HasTechRight(TechRight.LinkTypes))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Типы связок\".");
            }
        }

        public override void BeforeSave()
        {
            base.BeforeSave();

            // Rejects a change of the partner key compared with the original record.
            ValidateValueNotChanged(Classif, "ISN_PARE_LINK", "Внутренний код парного элемента");

            // проверка значений для создаваемых пар
            if (Classif._State == EntityStateEnum.New)
            {
                if (Classif["TRANSPARENT"] == null)
                {
                    Classif.TRANSPARENT = 0;
                }

                // A new entry with a missing or zero partner key points to itself and so stands
                // alone. For example, a new entry with ISN_LCLASSIF 500 and no partner gets
                // ISN_PARE_LINK 500.
                if (Classif["ISN_PARE_LINK"] == null || Classif.ISN_PARE_LINK == 0)
                {
                    Classif.ISN_PARE_LINK = Classif.ISN_LCLASSIF;
                }
            }

            // This runs in every state, including Delete, so the partner key must be set by this
            // point.
            EntityTRIT.ValidateValueRequired(Classif["ISN_PARE_LINK"], "Внутренний код парного элемента");

            if (Classif.IsState(EntityStateEnum.New, EntityStateEnum.Modify))
            {
                EntityTRIT.ValidateValueRequired(Classif["TRANSPARENT"], "Прозрачная связка");
                EntityTRIT.ValidateValueEnum(Classif.TRANSPARENT, "Прозрачная связка", null, 0, 1);
                EntityTRIT.ValidateValueEnum(Classif.LINK_TYPE, "Категория", null, 1, 2, 3);

                // An entry that points to itself must not have a category. For example,
                // ISN_LCLASSIF 500 with ISN_PARE_LINK 500 and LINK_TYPE 2 is rejected.
                if (Classif.LINK_TYPE != null && Classif.ISN_LCLASSIF == Classif.ISN_PARE_LINK)
                {
                    throw AppTrace.Err("Поле \"Категория связки\" не должно быть заполнено для непарных элементов.");
                }

                // Category and direction go together. With a category, the direction must be
                // present and be 0 or 1. Without a category, the direction must be empty.
                if (Classif.LINK_TYPE != null)
                {
                    EntityTRIT.ValidateValueRequired(Classif["LINK_DIR"], "Направление связки");
                    EntityTRIT.ValidateValueEnum(Classif.LINK_DIR, "Направление связки", null, 0, 1);
                }
                else if (Classif.LINK_DIR != null)
                {
                    throw AppTrace.Err("Поле \"Направление связки\" не должно быть заполнено для элементов без категории.");
                }
            }
        }

        public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
        {
            base.FixPrimaryKey(entity, map);

            // Runs after the base key fix, and only for this entry when its partner key is still
            // temporary.
            if (ReferenceEquals(entity, Classif) && map.IsTemp(Classif.ISN_PARE_LINK))
            {
                // GetOrFix returns the real key already mapped to this temporary value, or takes a
                // new one from SEQ_CLASSIF.
                Classif.ISN_PARE_LINK = (long)map.GetOrFix(Classif.ISN_PARE_LINK, () =>
                {
                    return WorkContext.Current.Head.GetSeq("SEQ_CLASSIF");
                });
            }
        }

        public override void AfterSave()
        {
            base.AfterSave();

            // The pair checks below run after the write and are skipped for deletions.
            if (Classif._State != EntityStateEnum.Delete)
            {
                // проверка значений у парных элементов
                if (Classif.ISN_LCLASSIF != Classif.ISN_PARE_LINK)
                {
                    // Reload reads the partner again instead of using a copy already held.
                    LINK_CL_Entity pair = EntityHelper.Load<LINK_CL_Entity>(Classif.PARE_LINK_Ref, LoadOptions.Reload);

                    // Both entries must point to each other. Entry 500 with partner 501 passes
                    // only if entry 501 exists and has ISN_PARE_LINK 500.
                    if (pair == null || pair.ISN_PARE_LINK != Classif.ISN_LCLASSIF)
                    {
                        throw AppTrace.Err("Парный элемент отсутствует или не ссылается на текущий.");
                    }

                    if (Classif.DELETED != pair.DELETED)
                    {
                        throw AppTrace.Err("Признаки логического удаления парных элементов не совпадают.");
                    }

                    if (Classif.PROTECTED != pair.PROTECTED)
                    {
                        throw AppTrace.Err("Признаки защиты от удаления парных элементов не совпадают.");
                    }

                    if (Classif.LINK_TYPE != pair.LINK_TYPE)
                    {
                        throw AppTrace.Err("Категории парных элементов не совпадают.");
                    }

                    if (Classif.LINK_TYPE != null)
                    {
                        // Paired entries that have a category need opposite directions, so one has
                        // LINK_DIR 0 and the other 1.
                        if (Classif.LINK_DIR == pair.LINK_DIR)
                        {
                            throw AppTrace.Err("Направление связок парных элементов должно отличаться.");
                        }
                    }

                    if (Classif.MEDO_ID != pair.MEDO_ID)
                    {
                        throw AppTrace.Err("ID МЭДО парных элементов не совпадают.");
                    }
                }

                // The category uniqueness search runs when a category is set and either there is
                // no original or the category differs from the original's.
                if (Classif.LINK_TYPE != null && !(ClassifOrig != null && Classif.LINK_TYPE == ClassifOrig.LINK_TYPE))
                {
                    Query<LINK_CL_Entity> query = new Query<LINK_CL_Entity>();
                    query.SetCriterion(e => e.LINK_TYPE, Classif.LINK_TYPE.ToString());

                    var entities = EntityHelper.Search(query);
                    // Any entry with this category other than this entry and its partner means
                    // another pair already uses it. With category 2 held by 500 and 501, saving
                    // 500 passes, but a third entry 700 with category 2 fails.
                    if (entities.Any(e => (e.ISN_LCLASSIF != Classif.ISN_LCLASSIF) && (e.ISN_LCLASSIF != Classif.ISN_PARE_LINK)))
                    {
                        throw LogicTrace.Err("Пара связок с такой категорией уже существует.");
                    }
                }
            }
        }
    }
}

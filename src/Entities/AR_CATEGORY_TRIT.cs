/*
 * Checks and saves a category node of the additional-attribute classifier, which is linked through
 * ISN_AR_DESCRIPT to an attribute description. BeforeSave validates the node flag, the description
 * link and the parent. Save refuses to unlink or delete a category while its description still
 * exists or while it still has children, and checks that a new link points to a stored
 * description. The description's entry in the same batch is looked up once through DescriptTrit
 * and shared by BeforeSave, Save and ExecuteSaveCommand. So once that description has been saved
 * earlier in the batch, the category uses the mapped id and skips its own delete command.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    public class AR_CATEGORY_TRIT : ClassifTRIT<AR_CATEGORY_Entity>
    {
        /// <summary>
        /// Set after the first DescriptTrit lookup, so the search runs once and a null result is
        /// cached as well.
        /// </summary>
        private bool _descriptTritAlreadyTryToFind;
        private AR_DESCRIPT_TRIT _descriptTrit;

        public AR_CATEGORY_TRIT(AR_CATEGORY_Entity entity, AR_CATEGORY_Entity original) : base(entity, original)
        {
            _useDeleteClassif = false;
        }

        private AR_CATEGORY_Entity Category
        {
            get { return (AR_CATEGORY_Entity) Entity; }
        }

        private AR_CATEGORY_Entity CategoryOrig
        {
            get { return (AR_CATEGORY_Entity) Original; }
        }

        protected AR_DESCRIPT_TRIT DescriptTrit
        {
            get
            {
                // The search runs only on the first read, and the result then stays cached for the
                // life of this object, even if ISN_AR_DESCRIPT changes afterwards.
                if (!_descriptTritAlreadyTryToFind)
                {
                    if (Category.ISN_AR_DESCRIPT != null)
                    {
                        SequenceMap seqMap = GetSequenceMap();
                        _descriptTrit =
                            TIL.OfType<AR_DESCRIPT_TRIT>()
                                .FirstOrDefault(
                                    t => Category.ISN_AR_DESCRIPT == ((AR_DESCRIPT_Entity) t.Entity).ISN_AR_DESCRIPT);
                        // If no entry matches directly and the id is temporary, the sequence map
                        // translates it to its fixed id and the search is repeated. For example, a
                        // temporary id fixed as 1005 matches a description entry already
                        // renumbered to 1005.
                        if (_descriptTrit == null && seqMap.IsTemp(Category.ISN_AR_DESCRIPT))
                        {
                            long? fixedIsn = seqMap.GetFixed(Category.ISN_AR_DESCRIPT);
                            _descriptTrit =
                                TIL.OfType<AR_DESCRIPT_TRIT>()
                                    .FirstOrDefault(t => ((AR_DESCRIPT_Entity) t.Entity).ISN_AR_DESCRIPT == fixedIsn);
                        }
                    }
                    _descriptTritAlreadyTryToFind = true;
                }
                return _descriptTrit;
            }
        }

        public override void BeforeSave()
        {
            base.BeforeSave();

            // IS_NODE is required, may not change on edit, and must be 0 or 1. After that, the
            // description link may not change, is required when IS_NODE is 1 and must be null
            // otherwise.
            EntityTRIT.ValidateValueRequired(Classif["IS_NODE"], "Признак вершины");
            ValidateValueNotChanged(Classif, "IS_NODE", "Признак вершины");
            EntityTRIT.ValidateValueEnum(Classif.IS_NODE, "Признак вершины", null, new object[] {0, 1});

            // ДОПОЛНИТЕЛЬНЫЕ РЕКВИЗИТЫ: Число
            //  * Внутренний код описания доп. реквизита
            ValidateValueNotChanged(Category, "ISN_AR_DESCRIPT",
                                    "Внутренний код описания доп. реквизита");

            // ДОПОЛНИТЕЛЬНЫЕ РЕКВИЗИТЫ
            if (Classif.IS_NODE == 1)
            {
                // ДОПОЛНИТЕЛЬНЫЕ РЕКВИЗИТЫ: Число
                //  * Внутренний код описания доп. реквизита
                EntityTRIT.ValidateValueRequired(Classif["ISN_AR_DESCRIPT"],
                                                 "Внутренний код описания доп. реквизита");
            }
            else
            {
                // ДОПОЛНИТЕЛЬНЫЕ РЕКВИЗИТЫ: Число
                //  * Внутренний код описания доп. реквизита
                EntityTRIT.ValidateValue(Classif["ISN_AR_DESCRIPT"],
                                         "Внутренний код описания доп. реквизита", null, e => e == null);
            }

            // A missing parent is allowed only for an existing element that is not a node; a node
            // or a newly added element must have one. A parent, when present, must itself have
            // IS_NODE 0.
            AR_CATEGORY_Entity parent = ((AR_CATEGORY_Ref) Category.ParentRef)?.Entity;
            if (parent == null)
            {
                if (Classif.IS_NODE == 1 || Classif._State == EntityStateEnum.Add)
                {
                    throw AppTrace.Err("У элемента отсутствует предок.");
                }
            }
            // ДОПОЛНИТЕЛЬНЫЕ РЕКВИЗИТЫ: Число
            //  * Признак вершины
            if (parent != null)
            {
                EntityTRIT.ValidateValueEnum(parent.IS_NODE, "Признак вершины", "Родительская вершина категории", 0);
            }

            // When a description reference is set, the entry in this batch takes priority over the
            // referenced entity. If neither yields an entity, the link is rejected.
            if (Category.AR_DESCRIPT_Ref != null)
            {
                AR_DESCRIPT_Entity descript = DescriptTrit != null
                                                  ? (AR_DESCRIPT_Entity) DescriptTrit.Entity
                                                  : Category.AR_DESCRIPT_Ref.Entity;
                if (descript == null)
                {
                    throw AppTrace.Err("Элемент ссылается на несуществующее описание доп. реквизита.");
                }
            }
        }

        protected override void VerifyRights()
        {
            base.VerifyRights();

            // Requires the attribute-settings tech right on top of the base classifier rights.
            if (!ContextUser.Rights.HasTechRight(TechRight.ArrDescripts))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Настройка реквизитов\".");
            }
        }

        public override void Save()
        {
            // Проверки.
            if (Entity._State == EntityStateEnum.Delete || Entity._State == EntityStateEnum.Edit &&
                IsFieldModified(Entity, "ISN_AR_DESCRIPT"))
            {
                // Unlinking (a delete, or an edit that changes ISN_AR_DESCRIPT) is refused while
                // the previously linked description still exists in the database, or while any
                // category has this node's ISN_NODE as its ISN_HIGH_NODE. Both checks are
                // count-only queries.
                if (CategoryOrig.ISN_AR_DESCRIPT != null)
                {
                    // Нельзя оставлять описание доп. реквизита без категории.
                    var srchDescript = new Query<AR_DESCRIPT_Entity>(LoadMode.Count);
                    srchDescript.SetCriterion(e => e.ISN_AR_DESCRIPT, CategoryOrig.ISN_AR_DESCRIPT.Value);
                    EntityHelper.Search(srchDescript);
                    if (srchDescript.SA.TotalRecords > 0)
                    {
                        throw AppTrace.Err("Нельзя оставлять описание доп. реквизита без категории.");
                    }
                    // Так же нельзя оставлять дочерние категории доп. реквизита без родительских сущностей.
                    var srch = new Query<AR_CATEGORY_Entity>(LoadMode.Count);
                    srch.SetCriterion(e => e.ISN_HIGH_NODE, Category.ISN_NODE);
                    EntityHelper.Search(srch);
                    if (srch.SA.TotalRecords > 0)
                    {
                        throw AppTrace.Err(
                            "Нельзя оставлять дочерние категории доп. реквизита без родительских сущностей.");
                    }
                }
            }
            // Последующие проверки делаем, только если слинхована категория и описание доп. реквизитов.
            if (Category.ISN_AR_DESCRIPT != null)
            {
                // При обавлении/обновлении категории:
                if (Entity._State == EntityStateEnum.Add
                    || Entity._State == EntityStateEnum.Edit && IsFieldModified(Entity, "ISN_AR_DESCRIPT"))
                {
                    // Нужно проверить, чтобы значение внутреннего кода описания доп.реквизита было из справочника.
                    SequenceMap seqMap = GetSequenceMap();
                    // For a temporary id whose description entry has already saved in this batch,
                    // the id is translated to its fixed value instead of being queried. Otherwise
                    // the id, temporary or not, is looked up as is and must match at least one
                    // stored description.
                    long arDescriptId = Category.ISN_AR_DESCRIPT.Value;
                    if (seqMap.IsTemp(arDescriptId) && DescriptTrit != null && DescriptTrit.DescriptSaved)
                    {
                        // Получаем постоянный идентификатор временного описания доп. реквизита, который
                        //  уже был обработан ранее.
                        arDescriptId = seqMap.GetFixed(arDescriptId);
                    }
                    else
                    {
                        var srch = new Query<AR_DESCRIPT_Entity>(LoadMode.Count);
                        srch.SetCriterion(e => e.ISN_AR_DESCRIPT, arDescriptId);
                        EntityHelper.Search(srch);
                        if (srch.SA.TotalRecords == 0)
                        {
                            throw AppTrace.Err("Нельзя в категории ссылаться на несуществующее описание доп. реквизита.");
                        }
                    }
                }
            }
            // Reached only after every check above has passed, so a rejected category never gets
            // here.
            base.Save();
        }

        protected override void ExecuteSaveCommand(EntityBase ent)
        {
            // Skips the delete command for the category row itself once the linked description's
            // entry has saved; for a deleted description, that save ran drop_ar_field instead of
            // writing the row. Other entities and states go through the base command.
            if ((ent is AR_CATEGORY_Entity) && ent._State == EntityStateEnum.Delete && DescriptTrit != null &&
                DescriptTrit.DescriptSaved)
                return;

            base.ExecuteSaveCommand(ent);
        }

        public override string OrderKey
        {
            // The key is the letter Z followed by ISN_NODE, e.g. node 42 gives "Z42".
            get { return "Z" + Category.ISN_NODE; }
        }
    }
}

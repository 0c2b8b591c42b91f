/*
 * Shared save logic for classifier entities of type T. BeforeSave checks rights, fills defaults
 * for new records and validates WEIGHT, PROTECTED, DELETED and the name. Save either runs the
 * DELETE_CLASSIF server command for deletions or checks name uniqueness and saves normally.
 * ExecuteSaveCommand sends a change of WEIGHT alone through the WeightModified command instead of
 * a row save. After either path, each entity listed in the ClassifJoin_TRule Ids is merged into
 * this one through JOIN_CLASSIF, and AfterSave marks those entities as changed; the list is built
 * once and cached, so Save and AfterSave see the same entities.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;
using EntityUtils = Briraria.Delo.Common.EntityHelper;
namespace Briraria.Delo96.Api.Entities;
public abstract class ClassifTRIT<T> : Delo96ApiTRIT where T : ClassifEntity
{
    public ClassifTRIT(T entity, T original) : base(entity, original) { }

    #region = ИСХОДНАЯ ИНФОРМАЦИЯ =

    public T Classif => (T)this.Entity;
    /// <summary>
    /// May be null, which is why ExecuteSaveCommand checks it before comparing fields.
    /// </summary>
    public T ClassifOrig => (T)this.Original;

    protected String AltField(String name) => ClassifHelper.AltField<T>(name);

    #endregion

    #region = СВЯЗАННЫЕ ОБЪЕКТЫ =

    private ClassifJoin_TRule _joinRule;
    /// <summary>
    /// Fetched once through GetRule for the current record and cached for later reads.
    /// </summary>
    public virtual ClassifJoin_TRule JoinRule
    {
        get
        {
            if (_joinRule == null)
                _joinRule = this.GetRule<ClassifJoin_TRule>(this.Classif);
            return _joinRule;
        }
    }

    protected IEnumerable<T> _joiningEntities;
    /// <summary>
    /// Parses the comma-separated JoinRule.Ids and loads each entity: tree types are keyed by the
    /// trimmed string, others by Int64. For example, "12, ,15" yields two entities while the blank
    /// entry is skipped. Null Ids give an empty list. A non-numeric key for a non-tree type, or a
    /// key that fails to load, throws.
    /// </summary>
    public virtual IEnumerable<T> JoiningEntities
    {
        get
        {
            if (_joiningEntities == null)
            {
                var list = new System.Collections.Generic.List<T>();
                Type refType = EntitiesFactory.GetRefType(typeof(T));
                Boolean isTree = typeof(T).IsSubclassOf(typeof(ClassifTree));
                foreach (var id in (this.JoinRule.Ids ?? String.Empty).Split(','))
                {
                    if (String.IsNullOrWhiteSpace(id))
                        continue;
                    T entity = null;
                    EntityBaseRef refence = null;
                    if (isTree)
                        refence = CtorFactory.Create<EntityBaseRef>(refType, id.Trim());
                    else
                    {
                        if (Int64.TryParse(id.Trim(), out Int64 intKey))
                            refence = CtorFactory.Create<EntityBaseRef>(refType, intKey);
                        else
                            throw AppTrace.Err("Ошибка преобразования в числовой тип переданных внутренних кодов.");
                    }
                    if (refence != null)
                        entity = EntityUtils.Load<T>(refence);
                    if (entity == null)
                        throw AppTrace.Err("Ошибка загрузки объединяемых объектов.");
                    list.Add(entity);
                }
                _joiningEntities = list;
            }
            return _joiningEntities;
        }
    }

    #endregion

    /// <summary>
    /// Requires admin rights; BeforeSave calls it only when the context asks for rights checks, and
    /// subclasses extend it with per-directory rights.
    /// </summary>
    protected virtual void VerifyRights()
    {
        if (!this.ContextUser.Rights.HasAdmin)
            throw LogicTrace.Err("Нет права \"Системный технолог\".");
    }

    public override void BeforeSave()
    {
        base.BeforeSave();
        if (this.Context.VerifyRights)
            this.VerifyRights();
        base.ValidateChildKeys(null, this.Classif, "Основные сведения", AltField("ISN_LCLASSIF"));
        // Defaults are filled before Validate_PROTECTED and Validate_DELETED run. A new record
        // with null PROTECTED is therefore set to 0 and passes, while an explicit PROTECTED of 1
        // on a new record is rejected.
        if (this.Classif._State == EntityStateEnum.New)
        {
            // A missing or zero weight takes the record's key; if that key is still temporary,
            // FixForeignKeys later replaces it.
            if (this.Classif.WEIGHT == null || this.Classif.WEIGHT == 0)
                this.Classif.WEIGHT = this.Classif.ISN_LCLASSIF;
            if (this.Classif["PROTECTED"] == null)
                this.Classif.PROTECTED = 0;
            if (this.Classif["DELETED"] == null)
                this.Classif.DELETED = 0;
        }
        // Only a weight that was actually edited must be present and non-zero.
        if (this.Classif._State == EntityStateEnum.Modified && this.Classif.IsDirty("WEIGHT"))
            EntityTRIT.ValidateValueRequired(this.Classif.WEIGHT, "Вес элемента справочника", null, 0);
        if (this.Entity.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
            this.Validate_PROTECTED();
        if (this.Classif.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
            this.Validate_DELETED();
        // Blocks deletion of records marked protected; PROTECTED itself cannot be changed once
        // saved.
        if (this.Classif._State == EntityStateEnum.Deleted && this.Classif.PROTECTED == 1)
            throw LogicTrace.Err("Запись защищена. Удаление невозможно.");
        if (this.Entity.IsState(EntityStateEnum.New, EntityStateEnum.Modified))
            this.Validate_CLASSIF_NAME();
    }

    protected virtual void Validate_DELETED()
    {
        // DELETED must be present and equal to 0 or 1.
        EntityTRIT.ValidateValueRequired(this.Classif["DELETED"], "Признак логического удаления");
        EntityTRIT.ValidateValueEnum(this.Classif.DELETED, "Признак логического удаления", null, 0, 1);
    }


    protected virtual void Validate_PROTECTED()
    {
        if (this.Classif._State == EntityStateEnum.New && this.Classif.PROTECTED != 0)
            throw AppTrace.Err("Неверное значение поля \"Признак защиты от удаления\".");
        if (this.Classif._State == EntityStateEnum.Modified && this.Classif.IsDirty("PROTECTED"))
            throw AppTrace.Err("Нельзя изменять зачение поля \"Признак защиты от удаления\".");
    }

    protected virtual void Validate_CLASSIF_NAME()
    {
        EntityTRIT.ValidateValueRequired(this.Classif[AltField("CLASSIF_NAME")], "Наименование");
    }

    /// <summary>
    /// A WEIGHT still holding a temporary sequence value (for example one copied from a temporary
    /// ISN_LCLASSIF) is swapped for its fixed value before the base class fixes the remaining keys.
    /// </summary>
    public override void FixForeignKeys(EntityBase entity, SequenceMap map)
    {
        if (entity is T && map.IsTemp(entity["WEIGHT"]))
            entity.SetVal("WEIGHT", map.GetFixed(entity["WEIGHT"]));
        base.FixForeignKeys(entity, map);
    }

    /// <summary>
    /// An ISN_LCLASSIF of 42 gives the key "C42".
    /// </summary>
    public override string OrderKey => $"C{this.Classif.ISN_LCLASSIF}";

    public override void Save()
    {
        // Deletion goes through the DELETE_CLASSIF server command instead of a row delete unless a
        // subclass clears _useDeleteClassif; the change is registered manually because base.Save
        // is skipped.
        if (this.Classif._State == EntityStateEnum.Deleted && _useDeleteClassif)
        {
            this.DeleteClassif();
            EntityUtils.RegisterChanged(this.Entity.Ref);
        }
        else
        {
            this.CheckUnique_CLASSIF_NAME_BeforeSave();
            base.Save();
        }
        // Joins run after either path, so deleting a record with join Ids still tries to merge
        // into it.
        foreach (var it in this.JoiningEntities)
            this.JoinClassif(it);
    }

    protected override void ExecuteSaveCommand(EntityBase ent)
    {
        var shouldSaveIndividually = true;
        var weightIsChanged = false;
        // For a modified record, only a WEIGHT change from 10 to 20 with no other edits gives
        // shouldSaveIndividually false and weightIsChanged true, so only SaveWeight runs. If the
        // name changed as well, both the row save and SaveWeight run.
        if (ent is T && this.Classif._State == EntityStateEnum.Modified && this.ClassifOrig != null)
        {
            weightIsChanged = this.Classif.WEIGHT != this.ClassifOrig.WEIGHT;
            shouldSaveIndividually = this.IsModifiedExceptFields(this.Classif, this.ClassifOrig, "WEIGHT");
        }
        if (shouldSaveIndividually)
            base.ExecuteSaveCommand(ent);
        if (weightIsChanged)
            this.SaveWeight();
    }

    /// <summary>
    /// Доп логика при изменении веса классификатора
    /// </summary>
    protected virtual void SaveWeight()
    {
        var head = WorkContext.Current.Head;
        // DELIVERY_CL_Entity becomes "DELIVERY_CL"; the first key of the record's Ref is sent
        // together with the key and the new weight.
        var classifName = typeof(T).Name.Replace("_Entity", String.Empty);
        var due = this.Classif.Ref.Keys[0];
        head.Execute("ClassifEntity$WeightModified", classifName, due, this.Classif.ISN_LCLASSIF, this.Classif.WEIGHT);
    }

    /// <summary>
    /// Runs DELETE_CLASSIF for this record's key; any answer written back into aAnswer or aText is
    /// not read here.
    /// </summary>
    protected virtual void DeleteClassif()
    {
        CmdArguments dict = new()
        {
            { "aTable", EntitiesFactory.GetEntityName(this.Classif) },
            { "aIsn_Node", this.Classif.ISN_LCLASSIF.ToString() },
            { "aDirect", "ISN,SD,MSG" },
            { "aAnswer", null },
            { "aText", null }
        };
        WorkContext.Current.Head.Execute("DELETE_CLASSIF", dict);
    }

    /// <summary>
    /// This record is the target (as_New_*) and j is the record merged into it; DUE values are sent
    /// only for tree classifiers and are empty otherwise. Success requires "join_ok" somewhere in
    /// the lowercased answer; any other answer throws with the answer and text attached to the
    /// error data.
    /// </summary>
    protected virtual void JoinClassif(T j)
    {
        var partEntity = this.Classif as ClassifTree;
        var partToJoinEntity = j as ClassifTree;
        CmdArguments dict = new()
        {
            { "aTable", EntitiesFactory.GetEntityName(this.Classif) },
            { "aDirect", " " },
            { "as_New_Due", partEntity == null ? String.Empty : partEntity.DUE },
            { "as_Due", partToJoinEntity == null ? String.Empty : partToJoinEntity.DUE },
            { "as_New_Isn_Node", this.Classif.ISN_LCLASSIF.ToString() },
            { "as_Isn_Node", j.ISN_LCLASSIF.ToString() },
            { "lAnswer", null },
            { "aText", null }
        };
        WorkContext.Current.Head.Execute("JOIN_CLASSIF", dict);
        if ((((String)dict["lAnswer"]).ToLower()).IndexOf("join_ok") == -1)
        {
            var err = LogicTrace.Err("Невозможно объединить объекты.");
            err.Data.Add("ErrorKind", "JoinClassif");
            err.Data.Add("Answer", (String)dict["lAnswer"]);
            err.Data.Add("Text", (String)dict["aText"]);
            throw err;
        }
    }

    public override void AfterSave()
    {
        base.AfterSave();
        this.CheckUnique_CLASSIF_NAME_AfterSave();
        // Each merged entity is registered as changed, whether or not this record itself was
        // deleted.
        foreach (var joinedEntity in this.JoiningEntities)
        {
            EntityUtils.RegisterChanged(joinedEntity.Ref);
        }
    }

    /// <summary>
    /// Runs only for new records or for modified ones whose name field changed. Any matching record
    /// found by the search rejects the save.
    /// </summary>
    protected virtual void CheckUnique_CLASSIF_NAME()
    {
        if (this.Classif._State == EntityStateEnum.New || (this.Classif._State == EntityStateEnum.Modified && this.IsFieldModified(this.Classif, this.AltField("CLASSIF_NAME"))))
        {
            #region = КОНТРОЛЬ УНИКАЛЬНОСТИ НАИМЕНОВАНИЯ =
            Query<T> query = new(LoadMode.UseRemoteSearchWithoutData);
            // Existing records add a ^-prefixed criterion on their own key; new records search
            // without it.
            if (this.Classif._State != EntityStateEnum.New)
                query.SetCriterion(e => e.ISN_LCLASSIF, "^" + this.Classif.ISN_LCLASSIF);
            query.TextCriterion(e => e.CLASSIF_NAME, this.Classif.CLASSIF_NAME, true);
            EntityUtils.Search(query);
            if (query.SA.TotalRecords > 0)
                throw LogicTrace.Err("Запись с таким наименованием уже существует.");
            #endregion
        }
    }

    /// <summary>
    /// Hook that Save calls before writing; the AfterSave counterpart is empty, so subclasses can
    /// move the check by overriding both.
    /// </summary>
    protected virtual void CheckUnique_CLASSIF_NAME_BeforeSave()
    {
        this.CheckUnique_CLASSIF_NAME();
    }

    protected virtual void CheckUnique_CLASSIF_NAME_AfterSave()
    { }

    #region = FIELDS =

    /// <summary>
    /// True by default; a subclass that sets it false makes deletions go through base.Save with the
    /// uniqueness check.
    /// </summary>
    protected Boolean _useDeleteClassif = true;
    #endregion
}

/// <summary>
/// Класс для сохранения правил работы для <see cref="ClassifTRIT{T}"/>-подобного класса
/// </summary>
[Serializable]
public class ClassifCascade_TRule : SaveRule
{
    public Boolean CascadeUpdate_DELETED { get; set; }
}

[Serializable]
public class ClassifJoin_TRule : SaveRule
{
    /// <summary>
    /// Comma-separated keys read by JoiningEntities; blank entries are skipped, and non-tree
    /// classifiers need Int64 values.
    /// </summary>
    public String Ids { get; set; }
}

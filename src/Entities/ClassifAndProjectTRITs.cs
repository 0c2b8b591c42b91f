/*
 * Implements save-time checks and persistence for several entities: a generic guard against
 * deleting or overwriting filled fields, a rights check for the organization-types classifier,
 * validation and command-based saving of numbering counters, an ordering key for folder items, and
 * defaults and validation for postal number ranges. Each TRIT subclass wraps an entity and its
 * original and overrides BeforeSave or VerifyRights, so it validates before the base pipeline
 * saves. The counter class also overrides Save to run named commands through
 * WorkContext.Current.Head.Execute. Its Save relies on Docgroup, which BeforeSave loads, so
 * BeforeSave must run first.
 */
namespace Briraria.Delo96.Api.Entities;

using System;
using System.Linq;
using Briraria.Delo;
using Briraria.Delo.Common;
using Briraria.Delo.Utils;

public static class CitOrgTRITHelper
{
    /// <summary>
    /// Throws the alert if the entity is deleted, or if it is updated and a dirty field outside
    /// excludeFields had a non-empty value in orig that differs from the new one. For example, "A"
    /// changed to "B" throws, but null or "" changed to "B" passes. A null entity, or an update
    /// with a null orig, passes silently.
    /// </summary>
    public static void TestNotEmptyChanging<T>(T entity, T orig, string alert, params string[] excludeFields)
        where T : EntityBase
    {
        if (entity == null)
        {
            return;
        }

        if (excludeFields == null)
        {
            excludeFields = new string[0];
        }
        if (entity._State == EntityStateEnum.Deleted || (entity._State == EntityStateEnum.Updated && orig != null &&
            entity._DirtyFields.Any(f => !excludeFields.Contains(f)
                && orig[f] != null && !string.IsNullOrEmpty(Convert.ToString(orig[f])) && !orig[f].Equals(entity[f]))))
        {
            throw LogicTrace.Err(alert);
        }
    }
}

/// <summary>
/// Сохранение ORG_TYPE_CL
/// </summary>
public class ORG_TYPE_CL_TRIT : ClassifTRIT<ORG_TYPE_CL_Entity>
{
    public ORG_TYPE_CL_TRIT(ORG_TYPE_CL_Entity entity, ORG_TYPE_CL_Entity original)
        : base(entity, original)
    {
    }

    /// <summary>
    /// The base rights check runs first, so its error takes precedence over this one.
    /// </summary>
    protected override void VerifyRights()
    {
        base.VerifyRights();
        if (!Context.User().Rights.HasTechRight(TechRight.OrganizTypes))
        {
            throw LogicTrace.Err("Нет права редактирования справочника \"Типы организаций\".");
        }
    }
}

internal class PRJ_NUMCREATION_TRIT : Delo96ApiTRIT
{
    /// <summary>
    /// Caches the stored original when none was passed. The flag makes the lookup run at most once,
    /// even when it finds nothing and null is cached.
    /// </summary>
    private PRJ_NUMCREATION_Entity _realOrig;
    private bool _isRealOrigSet;
    public PRJ_NUMCREATION_TRIT(PRJ_NUMCREATION_Entity entity, PRJ_NUMCREATION_Entity original)
        : base(entity, original)
    {
    }

    private PRJ_NUMCREATION_Entity Numcreation => (PRJ_NUMCREATION_Entity)Entity;

    /// <summary>
    /// Prefers the passed original. Otherwise it uses the first stored row with the same group,
    /// year and ISN_NUM_BASE and FLAG_MAX = 1.
    /// </summary>
    private PRJ_NUMCREATION_Entity NumOrig
    {
        get
        {
            if (Original != null)
            {
                return (PRJ_NUMCREATION_Entity)Original;
            }

            if (!_isRealOrigSet)
            {
                _isRealOrigSet = true;
                var query = new Query<PRJ_NUMCREATION_Entity>();
                query.SetCriterion(e => e.ISN_DOCGROUP, Numcreation.ISN_DOCGROUP);
                query.SetCriterion(e => e.YEAR_NUMBER, Numcreation.YEAR_NUMBER);
                query.SetCriterion(e => e.ISN_NUM_BASE, Numcreation.ISN_NUM_BASE);
                query.SetCriterion(e => e.FLAG_MAX, 1);
                _realOrig = EntityHelper.Search<PRJ_NUMCREATION_Entity>(query).FirstOrDefault();
            }

            return _realOrig;
        }
    }

    private DOCGROUP_CL_Entity Docgroup { get; set; }

    public override void BeforeSave()
    {
        if (Context.VerifyRights)
        {
            if (!ContextUser.Rights.HasAdmin)
            {
                throw LogicTrace.Err("Нет права \"Системный технолог\".");
            }
            if (!ContextUser.Rights.HasTechRight(TechRight.Docgroups))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Группы документов\".");
            }
        }

        base.BeforeSave();

        ValidateValueRequired(Numcreation["ISN_DOCGROUP"], "Внутренний код группы документов");
        // ISN_NUM_BASE defaults to -1 before it is required. A negative value later skips the
        // counter-decrease check.
        SetDefaultVal(Numcreation, "ISN_NUM_BASE", -1);
        ValidateValueRequired(Numcreation["ISN_NUM_BASE"], "Внутренний код подразделения");
        ValidateValueRequired(Numcreation["YEAR_NUMBER"], "Год");
        ValidateValueRequired(Numcreation["CURRENT_NUMBER"], "Текущее значение");

        if (Numcreation.ISN_DOCGROUP < 0)
        {
            throw LogicTrace.Err("Недопустимое значение поля \"Внутренний код группы документов\".");
        }

        var query = new Query<DOCGROUP_CL_Entity>();
        query.SetCriterion(a => a.ISN_NODE, Numcreation.ISN_DOCGROUP);

        // Kept in the property because Save passes its DUE to RETURN_PRJ_NUM.
        Docgroup = EntityHelper.Search<DOCGROUP_CL_Entity>(query).FirstOrDefault();
        if (Docgroup == null)
        {
            throw LogicTrace.Err("Недопустимое значение поля \"Внутренний код группы документов\".");
        }

        if (Context.VerifyRights)
        {
            // The root group (DUE "0.") is checked against its own DUE. Any other group is checked
            // against its parent's DUE.
            if (!ContextUser.Rights.HasTechRightFor(TechRight.Docgroups, Docgroup.DUE == "0." ? Docgroup.DUE : Docgroup.PARENT_DUE))
            {
                throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Группы документов\".");
            }
        }

        if (!Numcreation.IsState(EntityStateEnum.Deleted))
        {
            // Deletions skip this check, so a counter can still be removed after the group's
            // numbering flag is cleared.
            if (Docgroup.DOCNUMBER_FLAG == null || Docgroup.DOCNUMBER_FLAG != 1)
            {
                throw LogicTrace.Err("В группе документов не взведён флаг номерообразования.");
            }
        }

        // For FLAG_MAX = 1 rows with a non-negative base, deletion is rejected. Lowering the
        // counter below the original is also rejected: 15 to 10 throws, 15 to 20 passes.
        var lockR = Numcreation.FLAG_MAX == 1;
        if (Numcreation.ISN_NUM_BASE < 0)
        {
            // No Lock
        }
        else if (lockR)
        {
            if (Numcreation.IsState(EntityStateEnum.Deleted) || (NumOrig != null && NumOrig.CURRENT_NUMBER > Numcreation.CURRENT_NUMBER))
            {
                throw LogicTrace.Err("Изменение значения счётчика невозможно. Значения больше указанного ранее уже использовались в нумерации.");
            }
        }
    }

    /// <summary>
    /// Notchanged does nothing. Created or Updated rows with FLAG_MAX = 1 use
    /// CHANGE_PRJ_NUMCREATION mode 0. Other created rows go to RETURN_PRJ_NUM. Other deleted rows
    /// use mode 1. Other updated rows use mode 2 only when LOCK_TIME or USER_ID is missing.
    /// </summary>
    public override void Save()
    {
        if (Numcreation.IsState(EntityStateEnum.Notchanged))
        {
            return;
        }
        if (Numcreation.IsState(EntityStateEnum.Created, EntityStateEnum.Updated))
        {
            if (Numcreation.FLAG_MAX == 1)
            {
                WorkContext.Current.Head.Execute("CHANGE_PRJ_NUMCREATION", 0, Numcreation.ISN_DOCGROUP, Numcreation.YEAR_NUMBER, Numcreation.CURRENT_NUMBER, Numcreation.ISN_NUM_BASE);
                return;
            }
        }

        if (Numcreation._State == EntityStateEnum.Created)
        {
            // Docgroup is null unless BeforeSave ran before this call.
            WorkContext.Current.Head.Execute("RETURN_PRJ_NUM", "R", Docgroup.DUE, Numcreation.YEAR_NUMBER, Numcreation.CURRENT_NUMBER, "0", Numcreation.ISN_NUM_BASE);
            return;
        }
        else if (Numcreation._State == EntityStateEnum.Deleted)
        {
            if (Numcreation.FLAG_MAX != 1)
            {
                WorkContext.Current.Head.Execute("CHANGE_PRJ_NUMCREATION", 1, Numcreation.ISN_DOCGROUP, Numcreation.YEAR_NUMBER, Numcreation.CURRENT_NUMBER, Numcreation.ISN_NUM_BASE);
                return;
            }
        }

        // Блокировка
        if (Numcreation._State == EntityStateEnum.Updated)
        {
            // An updated row that already has both a lock time and a user makes no call here.
            if (!Numcreation.LOCK_TIME.HasValue || string.IsNullOrEmpty(Numcreation.USER_ID))
            {
                WorkContext.Current.Head.Execute("CHANGE_PRJ_NUMCREATION", 2, Numcreation.ISN_DOCGROUP, Numcreation.YEAR_NUMBER, Numcreation.CURRENT_NUMBER, Numcreation.ISN_NUM_BASE);
            }
        }
    }
}

internal class PRJ_FOLDER_ITEM_TRIT : Delo96ApiTRIT
{
    public PRJ_FOLDER_ITEM_TRIT(PRJ_FOLDER_ITEM_Entity entity, PRJ_FOLDER_ITEM_Entity original)
        : base(entity, original)
    {
    }

    public override string OrderKey => "U";
}

internal class POST_RANGE_TRIT : Delo96ApiTRIT
{
    public POST_RANGE_TRIT(POST_RANGE_Entity entity, POST_RANGE_Entity original)
        : base(entity, original)
    {
    }

    private POST_RANGE_Entity PR => (POST_RANGE_Entity)Entity;

    public override void BeforeSave()
    {
        base.BeforeSave();
        // Defaults are filled only on creation and only where a value is absent, so the required
        // checks that follow pass for BLOCKED.
        if (PR._State == EntityStateEnum.Created)
        {
            if (PR["BLOCKED"] == null)
            {
                PR.BLOCKED = 0;
            }

            if (PR["FIRST_DATE"] == null)
            {
                PR.FIRST_DATE = DateTime.Today.Date;
            }
        }

        if (PR.IsState(EntityStateEnum.Created, EntityStateEnum.Updated))
        {
            ValidateValueRequired(PR["POST_INDEX"], "Почтовый индекс");
            ValidateValueRequired(PR["BLOCKED"], "BLOCKED");
            ValidateValueRequired(PR["DUE_DEP"], "DUE_DEP");
            // Bounds are compared only when both are set, so 100..50 throws while 100..null
            // passes.
            if (PR.MIN_NUMBER != null && PR.MAX_NUMBER != null)
            {
                if (PR.MIN_NUMBER > PR.MAX_NUMBER)
                {
                    throw AppTrace.Err("Минимальное значение диапазона не должно быть больше максимального.");
                }
            }
        }

        // Runs for every state, including deletions and unchanged rows.
        ValidateChildKeys(null, PR, "Диапазон почтовых номеров", "ISN_POST_RANGE");
    }
}

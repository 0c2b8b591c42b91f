/*
 * Applies save rules to entries of the rubric tree classifier. Before saving, a rubric code is
 * required. Rights need the Rubrics tech right both in general and for the parent branch. After a
 * new rubric is saved, or one whose code changed, a search for rubrics with the same code makes
 * the save fail if it finds any. Name uniqueness is enforced only when the UNIQ_RUBRIC_CL system
 * parameter is on.
 */
using Briraria.Delo.Common;
using Briraria.Platform.Storage;
using System;


namespace Briraria.Delo96.Api.Entities
{
    internal class RUBRIC_CL_TRIT : ClassifTreeTRIT<RUBRIC_CL_Entity>
    {
        public RUBRIC_CL_TRIT(RUBRIC_CL_Entity entity,
      RUBRIC_CL_Entity original)
      : base(entity, original) { }

    public override void BeforeSave()
    {
      base.BeforeSave();
      // This runs after the base checks, so any base-level error is reported before a missing
      // code.
      EntityTRIT.ValidateValueRequired(Classif["RUBRIC_CODE"], "Код рубрики");
    }

    #region RIGHTS

    /// <summary>
    /// Проверяет права текущего пользователя на работу с ветвью рубрикатора.
    /// </summary>
    protected override void VerifyRights()
    {
      base.VerifyRights();

      if (!Context.User().Rights.HasTechRight(TechRight.Rubrics))
        throw LogicTrace.Err("Нет права редактирования справочника \"Рубрикатор\".");

      // The per-element right is checked against PARENT_DUE, so permission comes from the branch
      // the rubric sits under.
      if (!Context.User().Rights.HasTechRightFor(TechRight.Rubrics, Classif.PARENT_DUE))
        throw LogicTrace.Err(
          "Нет права редактирования данного элемента справочника \"Рубрикатор\".");
    }
    #endregion RIGHTS

    /// <summary>
    /// Проверяет уникальность кода рубрики
    /// </summary>
    public override void AfterSave()
    {
      base.AfterSave();

      // Only new rows, or modified rows whose RUBRIC_CODE changed, are searched; edits to other
      // fields skip the lookup.
      if (Classif._State == EntityStateEnum.New ||
        (Classif._State == EntityStateEnum.Modified &&
        IsFieldModified(Classif,
        new string[] { AltField("RUBRIC_CODE") })))
      {
        // Ids only are loaded, since just TotalRecords is read from the result.
        Query<RUBRIC_CL_Entity> query =
          new Query<RUBRIC_CL_Entity>(LoadMode.IdsOnly);

        // Запрос рубрикатора
        query.SetCriterion<long>(e => e.ISN_NODE, "^" + Classif.ISN_NODE.ToString());

        query.TextCriterion<String>(
          e => e.RUBRIC_CODE,
          Classif.RUBRIC_CODE,
          true);

        EntityHelper.Search(query);

        // подсчитывем количество записей и если > 0, то выдаем ошибку
        if (query.SA.TotalRecords > 0)
        {
          throw LogicTrace.Err("Рубрика с таким кодом уже существует.");
        }
      }
    }

        protected override void CheckUnique_CLASSIF_NAME()
        {
            // With UNIQ_RUBRIC_CL off, duplicate names are allowed and the base name check is
            // skipped.
            if (WorkContext.Current.SYS_PARAMS().SystemParms.UNIQ_RUBRIC_CL)
                base.CheckUnique_CLASSIF_NAME();
        }
    }
}

/*
 * Maintains the save-format classifier, capped at key 99. Rights require the STREAMSCAN_FUNCTIONS
 * system parameter and the FormatCl right. BeforeSave keeps DEL_COL and DELETED in step and checks
 * format, colour and compression combinations. FixPrimaryKey may give a new row the key of a
 * matching row with DEL_COL = 1 and set _insertAsUpdate, which ExecuteSaveCommand reads later, so
 * the two must run in that order. AfterSave enforces a single default and unique NOTE, and keeps
 * SAVEFORMAT user parameters consistent.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage;

namespace Briraria.Delo96.Api.Entities
{
  public class FORMAT_CL_TRIT : ClassifTRIT<FORMAT_CL_Entity>
  {
    /// <summary>
    /// Set inside FixPrimaryKey when an existing row with DEL_COL = 1 is reused; ExecuteSaveCommand
    /// then sends a Modified command instead of the base insert. Once set it stays true for this
    /// instance.
    /// </summary>
    private bool _insertAsUpdate;

    public FORMAT_CL_TRIT(FORMAT_CL_Entity entity, FORMAT_CL_Entity original)
      : base(entity, original)
    {
      _useDeleteClassif = false;
    }

    protected override void VerifyRights()
    {
      // Checked before base.VerifyRights, so a disabled subsystem is reported ahead of any rights
      // error.
      if (!Context.SYS_PARAMS().SystemParms.STREAMSCAN_FUNCTIONS)
        throw LogicTrace.Err(
          "Не включён системный параметр \"Признак взаимодействия СЭД с новой подсистемой поточного сканирования\".");

      base.VerifyRights();

      if (!ContextUserRights.HasTechRight(TechRight.FormatCl))
        throw LogicTrace.Err("Нет права редактирования справочника \"Форматы сохранения\".");
    }

    public override void BeforeSave()
    {
      // A changed DEL_COL is copied into DELETED before the base runs, with null becoming 0.
      if (IsFieldModified(Classif, ClassifOrig, "DEL_COL"))
        Classif.SetVal("DELETED", Classif["DEL_COL"] ?? 0);

      base.BeforeSave();

      // After the base, a changed DELETED is copied back, so whichever flag was edited ends equal
      // in both.
      if (Classif.DEL_COL != Classif.DELETED && IsFieldModified(Classif, ClassifOrig, "DELETED"))
        Classif.DEL_COL = Classif.DELETED;

      if (Classif.IsState(EntityStateEnum.Created, EntityStateEnum.Modified))
      {
        // PRIORITET 1 marks the default entry that AfterSave counts.
        ValidateValueEnum(Classif.PRIORITET, "По умолчанию", null, 0, 1);

        ValidateValueRequired(Classif["FORMAT_GNAME"], "Графический формат");
        ValidateValueEnum(Classif.FORMAT_GNAME, "Графический формат", null, "no", "bmp", "jpg", "tif", "png", "pdf");

        ValidateValueRequired(Classif["FORMAT_TNAME"], "Текстовый формат");
        ValidateValueEnum(Classif.FORMAT_TNAME, "Текстовый формат", null, "no", "txt", "rtf", "doc", "htm", "xls", "pdf");

        if (Classif.FORMAT_GNAME == "no" && Classif.FORMAT_TNAME == "no")
          throw LogicTrace.Err(
            "Требуется наличие значения, отличного от \"нет\", в одном из полей - \"Графический формат\" или \"Текстовый формат\".");

        // Null COLOR and COMPR become 0 first, so a missing value passes only where 0 is allowed.
        if (Classif.COLOR == null)
          Classif.COLOR = 0;
        if (Classif.COMPR == null)
          Classif.COMPR = 0;

        // Allowed colours follow the graphic format: "no" or "pdf" allow only 0, "tif" allows 2 or
        // 3, and bmp, jpg or png allow 1 to 3; a tif with COLOR left empty (0) fails.
        ValidateValueEnum(Classif.COLOR, "Цветовая гамма", null, Classif.FORMAT_GNAME == "no" || Classif.FORMAT_GNAME == "pdf" ? new object[] { 0 } : (Classif.FORMAT_GNAME == "tif" ? new object[] { 2, 3 } : new object[] { 1, 2, 3 }));

        // Compression applies only to tif: COLOR 2 allows 1, 4 or 5; COLOR 1 allows 1 to 4; COLOR
        // 3 allows 1 or 5. Any other format must have 0, e.g. tif, COLOR 3, COMPR 2 fails.
        ValidateValueEnum(Classif.COMPR, "Метод сжатия", null, Classif.FORMAT_GNAME == "tif" ? (Classif.COLOR == 2 ? new object[] { 1, 4, 5 } : (Classif.COLOR == 1 ? new object[] { 1, 2, 3, 4 } : new object[] { 1, 5 })) : new object[] { 0 });
      }
    }

    public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
    {
      var format = entity as FORMAT_CL_Entity;
      if (format != null && format._State == EntityStateEnum.Created && map.IsTemp(format.ISN_LCLASSIF))
      {
        format.ISN_LCLASSIF = (long)map.GetOrFix(format.ISN_LCLASSIF, () =>
        {
          // Looks for a row with the same four format fields and DEL_COL = 1; a null COLOR or
          // COMPR is searched as the text "null".
          var search = new Query<FORMAT_CL_Entity>(LoadMode.FirstLevelOnly);
          search.SetCriterion(e => e.FORMAT_GNAME, format.FORMAT_GNAME);
          search.SetCriterion(e => e.FORMAT_TNAME, format.FORMAT_TNAME);
          search.SetCriterion(e => e.COLOR, format.COLOR != null ? (object)format.COLOR.Value : "null");
          search.SetCriterion(e => e.COMPR, format.COMPR != null ? (object)format.COMPR.Value : "null");
          search.SetCriterion(e => e.DEL_COL, 1);
          var x = EntityHelper.Search(search).FirstOrDefault();

          long isn;
          if (x != null)
          {
            _insertAsUpdate = true;
            isn = x.ISN_LCLASSIF;
          }
          else
          {
            // Otherwise a fresh key comes from Next_ISN_FORMAT_CL, and one above 99 is refused.
            isn = Convert.ToInt64(WorkContext.Current.Head.FetchScalar("Next_ISN_FORMAT_CL"));
            if (isn > 99)
              throw LogicTrace.Err("В справочнике не может быть более 99-и элементов.");
          }
          // Takes a database lock named after the chosen key.
          WorkContext.Current.Head.GetDBLock("FORMAT_CL_TRIT_SAVE:" + isn);
          // Inside the factory ISN_LCLASSIF still holds the temporary key, so a WEIGHT equal to it
          // or null is replaced from Next_WEIGHT_FORMAT_CL.
          if ((format.WEIGHT == null) || (format.WEIGHT == format.ISN_LCLASSIF ))
          format.WEIGHT = (int) WorkContext.Current.Head.FetchScalar("Next_WEIGHT_FORMAT_CL");
          return isn;
        });
        
        return;
      }
      base.FixPrimaryKey(entity, map);
    }

    protected override void ExecuteSaveCommand(EntityBase ent)
    {
      var format = ent as FORMAT_CL_Entity;
      // A key below 0 or above 99 is refused before any command is sent.
      if (format.ISN_LCLASSIF < 0 || format.ISN_LCLASSIF > 99)
        throw AppTrace.Err("Нельзя записать элемент с идентификатором вне промежутка [1..99].");

      if (_insertAsUpdate)
        WorkContext.Current.Head.Execute("FORMAT_CL_Entity$Modified", CommandArgsFromEntity(ent));
      else
        base.ExecuteSaveCommand(ent);
    }

    /// <summary>
    /// Name uniqueness is instead checked in AfterSave, over NOTE among rows that are not deleted.
    /// </summary>
    protected override void CheckUnique_CLASSIF_NAME_BeforeSave()
    {
      // для формата Сохранения уникальность не нужна
    }

    public override void AfterSave()
    {
      bool needTest;
      // Runs the count when PRIORITET changed away from 1 or up from an original 0; the
      // Known/RegisterAnswer pair under one key decides whether the check must run again.
      if (IsFieldModified(Classif, ClassifOrig, "PRIORITET") && (Classif.PRIORITET != 1 || ((ClassifOrig != null) && (ClassifOrig.PRIORITET == 0))) && !Known("FORMAT_CL_TRIT_Test_PRIORITET", out needTest) && needTest)
      {
        var search = new Query<FORMAT_CL_Entity>(); // безразмерный запрос
        search.SetCriterion(e => e.PRIORITET, 1);
        EntityHelper.Search(search);
        // Exactly one row with PRIORITET 1 must remain: clearing the only default gives 0 and
        // adding a second gives 2, and both fail.
        if (search.SA.TotalRecords == 0)
          throw LogicTrace.Err("В справочнике должна быть запись по умолчанию.");
        else if (search.SA.TotalRecords > 1)
          throw LogicTrace.Err("В справочнике не может быть больше одной записи по умолчанию.");

        RegisterAnswer("FORMAT_CL_TRIT_Test_PRIORITET", true);
      }

      if (Classif.DELETED == 0 && (Classif._State == EntityStateEnum.Created || (Classif._State == EntityStateEnum.Modified && IsFieldModified(Classif, "NOTE"))))
      {
        var search = new Query<FORMAT_CL_Entity>();
        // The key criterion is built from this record's own ISN, and any row that matches it with
        // the same NOTE and DELETED 0 counts as a duplicate.
        search.SetCriterion(e => e.ISN_LCLASSIF, "^" + Classif.ISN_LCLASSIF);
        search.TextCriterion(e => e.NOTE, Classif.NOTE, true);
        search.SA.AppendCriterion("FORMAT_CL.DELETED", "0");
        EntityHelper.Search(search);
        if (search.SA.TotalRecords > 0)
        {
          throw LogicTrace.Err("Запись с таким наименованием уже существует.");
        }
      }

      if (Classif.PRIORITET == 1 && IsFieldModified(Classif, ClassifOrig, "PRIORITET"))
      {
        // A new default is written as the SAVEFORMAT parameter in group "15" for owner -99.
        WorkContext.Current.Head.Execute("USER_PARMS_Entity$Modified", new CmdArguments
        {
          { "ISN_USER_OWNER", -99L },
          { "PARM_NAME", "SAVEFORMAT" },
          { "PARM_GROUP", "15" },
          { "PARM_VALUE", Classif.ISN_LCLASSIF.ToString() }
        });
      }

      // On a hard delete, or when DELETED goes from 0 to 1, every SAVEFORMAT user parameter naming
      // this key is deleted, except owner -99, and its user is registered as changed.
      if (Classif._State == EntityStateEnum.Deleted || (Classif._State == EntityStateEnum.Modified && Classif.DELETED == 1 && ClassifOrig.DELETED == 0))
      {
        var searchUSER_PARMS = new Query<USER_PARMS_Entity>(LoadMode.AllLevels);
        searchUSER_PARMS.TextCriterion(x => x.PARM_NAME, "SAVEFORMAT", true);
        searchUSER_PARMS.TextCriterion(x => x.PARM_VALUE, Classif.ISN_LCLASSIF.ToString(), true);

        foreach (var item in EntityHelper.Search(searchUSER_PARMS).Where(e => e.ISN_USER_OWNER != -99))
        {
          WorkContext.Current.Head.Execute("USER_PARMS_Entity$Deleted", CommandArgsFromEntity(item));
          EntityHelper.RegisterChanged(item.USER_Ref);
        }
      }

      base.AfterSave();
    }
  }
}

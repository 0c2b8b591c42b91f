/*
 * Validates and normalizes a dossier and its child rows (documents, access entries, transfer
 * journal, topics) before save, then logs added or removed document rows after save. BeforeSave
 * checks that the owner is set and, when the context verifies rights, checks add or edit rights
 * against both the original and the new owner. It then fills defaults, allows at most one main
 * document and one owner access entry, recomputes journal return dates and renumbers ordered
 * children. The cached OwnerHasChanged flag and the helper built from the original dossier are
 * shared by these checks. Save runs the base save first and then writes one protocol entry per
 * added or deleted document row.
 */
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;
using System;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
  internal class DOSSIER_TRIT : Delo96ApiTRIT
  {
    /// <summary>
    /// Built on first access to Helper over the current dossier, with its own empty Changes set.
    /// </summary>
    DOSSIER_Helper _helper;
    /// <summary>
    /// Taken from the context for the original dossier, so the edit-rights checks judge the dossier
    /// as it was stored, not as edited.
    /// </summary>
    DOSSIER_Helper _helperOrig;
    /// <summary>
    /// Caches OwnerHasChanged so the state and field check runs once per instance.
    /// </summary>
    bool? _ownerHasChanged;

    public DOSSIER_TRIT(DOSSIER_Entity entity, DOSSIER_Entity original)
      : base(entity, original)
    {
    }

    private DOSSIER_Entity Dossier
    {
      get { return (DOSSIER_Entity)Entity; }
    }

    private DOSSIER_Entity DosOrig
    {
      get { return (DOSSIER_Entity)Original; }
    }

    public DOSSIER_Helper Helper
    {
      get
      {
        if (_helper == null)
        {
          _helper = new DOSSIER_Helper(Context, Dossier) { Changes = new Changes() };
        }
        return _helper;
      }
    }

    public DOSSIER_Helper HelperOrig
    {
      get
      {
        if (_helperOrig == null)
        {
          _helperOrig = Context.GetHelper<DOSSIER_Helper>(DosOrig);
        }
        return _helperOrig;
      }
    }

    public bool OwnerHasChanged
    {
      get
      {
        // True for a new dossier or when DUE_OWNER is reported modified; because the value is
        // cached, a later change to DUE_OWNER on the same instance is not seen.
        if (!_ownerHasChanged.HasValue)
          _ownerHasChanged = Dossier.IsState(EntityStateEnum.Added) || IsFieldModified(Dossier, "DUE_OWNER");
        return _ownerHasChanged.Value;
      }
    }

    public override void BeforeSave()
    {
      base.BeforeSave();

      EntityTRIT.ValidateValueRequired(Dossier.DUE_OWNER, "Код DUE владельца досье");

      if (Context.VerifyRights)
      {
        if (Dossier.IsState(EntityStateEnum.Added))
        {
          if (!ContextUserRights.HasDeloRight(AbsoluteRight.AddDossier))
            throw LogicTrace.Err("Нет права \"Добавление досье\".");
          if (!ContextUserRights.HasAddDossierFor(Dossier.DUE_OWNER))
            throw LogicTrace.Err("Нет права \"Создание досье\" за владельца досье.");
        }
        else
        {
          if (!ContextUserRights.HasDeloRight(AbsoluteRight.WorkWithDossier))
            throw LogicTrace.Err("Нет права \"Редактирование досье\".");
          // Deleting or re-owning needs rights for the old owner; re-owning also needs them for
          // the new one. For example, moving from owner A to owner B needs rights for both A and
          // B.
          if (Dossier._State == EntityStateEnum.Deleted || OwnerHasChanged)
          {
            if (!ContextUserRights.HasWorkWithDossierFor(DosOrig.DUE_OWNER))
              throw LogicTrace.Err("Нет права \"Редактирование досье\" за владельца досье.");
            if (Dossier._State != EntityStateEnum.Deleted && !ContextUserRights.HasWorkWithDossierFor(Dossier.DUE_OWNER))
              throw LogicTrace.Err("Нет права \"Редактирование досье\" за владельца досье.");
          }
          // Field, topic or journal changes need CanEditDossier on the original; document and
          // access list changes are checked separately below.
          if (Dossier.IsState(EntityStateEnum.Modified, EntityStateEnum.Deleted) || HasChanged(Dossier.DOS_RUBRIC_List) || HasChanged(Dossier.DOS_JOURNAL_List))
          {
            if (!HelperOrig.CanEditDossier())
              throw LogicTrace.Err("Нет права редактировать данное досье.");
          }
          if (HasChanged(Dossier.DOS_DOC_List))
          {
            if (!HelperOrig.CanEditRc())
              throw LogicTrace.Err("Нет права редактировать состав данного досье.");
          }
          if (HasChanged(Dossier.DOS_ACL_List))
          {
            if (!HelperOrig.CanEditAcl())
              throw LogicTrace.Err("Нет права редактировать журнал доступа данного досье.");
          }
        }
      }

      // DOSSIER_DATE defaults to today's date with no time part.
      SetDefaultVal(Dossier, "DOSSIER_DATE", DbDateTime.Now.Date);
      ValidateChildKeys(null, Dossier, "Основные сведения", "ISN_DOSSIER");
      // The owner must resolve to an existing entry and be a leaf (an official), not a group.
      var owner = Dossier.OWNER_Ref.Entity;
      if(owner == null)
        throw AppTrace.Err("Не верное значение владельца досье.");
      if (!owner.IsLeaf())
        throw AppTrace.Err("Владельцем досье может быть только ДЛ.");
      EntityTRIT.ValidateValueRequired(Dossier.DOSSIER_DATE, "Дата досье");

      // Проверка на повторное сохранение уже добавленной РК
      var addedNewDocuments = Dossier.DOS_DOC_List
        .Where(e => e.IsState(EntityStateEnum.Added))
        .ToArray();
      // An added row fails when another row has the same ISN_DOC and ISN_DOSSIER. For example,
      // adding document 5 when it is already linked gives two rows with ISN_DOC 5, and the whole
      // save is rejected.
      if (addedNewDocuments.Any(e => Dossier.DOS_DOC_List.Where(x => x.ISN_DOC == e.ISN_DOC && x.ISN_DOSSIER == e.ISN_DOSSIER).Count() > 1))
        throw LogicTrace.Err("Ни одна РК не была добавлена, так как они были добавлены ранее");

      // Allowed KIND_DOC values, checked only on modified document rows.
      var dosDocKinds_DOC = new object[] { 1, 2, 3 };
      foreach (var ddoc in Dossier.DOS_DOC_List.Where(e => !e.IsState(EntityStateEnum.Unchanged)))
      {
        EntityTRIT.ValidateValueRequired(ddoc["ISN_DOC"], "Внутрненний код РК", "Состав папки досье");
        // For deleted rows with a positive document key, FREE_NUM is copied from the referenced
        // document so Save can put it in the protocol comment.
        if (ddoc._State == EntityStateEnum.Deleted && ddoc.ISN_DOC > 0)
          ddoc.SetVal("FREE_NUM", ddoc.DOC_Ref.Entity.FREE_NUM);
      }
      EntityTRIT.AdjustOrdernumNull(Dossier.DOS_DOC_List, "WEIGHT");
      foreach (var ddoc in Dossier.DOS_DOC_List.Where(e => !e.IsState(EntityStateEnum.Unchanged)))
      {
        ValidateChildKeys(Dossier, ddoc, "Состав папки досье", null, "ISN_DOSSIER");
        if (ddoc.IsState(EntityStateEnum.Modified))
        {
          EntityTRIT.ValidateValueRequired(ddoc["KIND_DOC"], "Вид РК", "Состав папки досье");
          EntityTRIT.ValidateValueEnum(ddoc.KIND_DOC, "Вид РК", "Состав папки досье", dosDocKinds_DOC);
        }
      }
      EntityTRIT.AdjustOrdernum1(Dossier.DOS_DOC_List, "WEIGHT");
      // At most one non-deleted document row may carry MAIN_FLAG 1.
      if (Dossier.DOS_DOC_List.Count(e => !e.IsState(EntityStateEnum.Deleted) && e.MAIN_FLAG == 1) > 1)
        throw LogicTrace.Err("В досье не может быть более одной главной РК.");

      if (Dossier.DOS_ACL_List.Count(e => e.OWNER_FLAG == 1 && !e.IsState(EntityStateEnum.Deleted)) > 1)
        throw AppTrace.Err("В журнале доступа к папке досье должна быть одна запись владельца.");
      var ownerAcl = Dossier.DOS_ACL_List.FirstOrDefault(e => e.OWNER_FLAG == 1 && !e.IsState(EntityStateEnum.Deleted));
      // When an existing dossier's owner changed and the owner entry still points at another
      // department, that entry loses its owner flag and a new owner entry is picked below.
      if (ownerAcl != null && Dossier.IsState(EntityStateEnum.Modified) && OwnerHasChanged && ownerAcl.DUE_DEP != Dossier.DUE_OWNER)
      {
        ownerAcl.OWNER_FLAG = 0;
        ownerAcl = null;
      }
      if (ownerAcl == null)
      {
        // Only a new dossier or an owner change may supply a missing owner entry: a live entry for
        // the new owner is reused, or else one is created. It gets owner flag 1, rights "RLUA"
        // padded with six spaces to ten characters, and folder flag 1.
        if (Dossier.IsState(EntityStateEnum.Added, EntityStateEnum.Modified) && OwnerHasChanged)
        {
          ownerAcl = Dossier.DOS_ACL_List.FirstOrDefault(e => e.DUE_DEP == Dossier.DUE_OWNER && !e.IsState(EntityStateEnum.Deleted));
          if (ownerAcl == null)
          {
            ownerAcl = EntityUpdateHelper.CreateEmpty<DOS_ACL_Entity>();
            ownerAcl.DUE_DEP = Dossier.DUE_OWNER;
            Dossier.DOS_ACL_List.Add(ownerAcl);
          }
          ownerAcl.OWNER_FLAG = 1;
          ownerAcl.RIGHTS = "RLUA" + new string(' ', 6);
          ownerAcl.FOLDER_FLAG = 1;
        }
        else
          throw AppTrace.Err("В журнале доступа к папке досье должна быть запись владельца.");
      }
      if (ownerAcl.DUE_DEP != Dossier.DUE_OWNER)
        throw AppTrace.Err("В журнале доступа к папке досье ДЛ владельца не совпадает со значением на самой досье.");
      // The owner entry may change only as part of an owner change, including changes made just
      // above.
      if (!ownerAcl.IsState(EntityStateEnum.Unchanged))
      {
        if (!Dossier.IsState(EntityStateEnum.Added, EntityStateEnum.Modified) || !OwnerHasChanged)
          throw LogicTrace.Err("Запрещено изменять в журнале доступа к папке досье запись владельца.");
      }
      foreach (var acl in Dossier.DOS_ACL_List.Where(e => !e.IsState(EntityStateEnum.Unchanged)))
      {
        ValidateChildKeys(Dossier, acl, "Журнал доступа к папке досье", "ISN_DOS_ACL", "ISN_DOSSIER");
        // OWNER_FLAG defaults to 0, and FOLDER_FLAG defaults to match the owner flag; both are
        // then checked against FLAG01.
        SetDefaultVal(acl, "OWNER_FLAG", 0);
        SetDefaultVal(acl, "FOLDER_FLAG", acl.OWNER_FLAG == 1 ? 1 : 0);
        EntityTRIT.ValidateValueEnum(acl.OWNER_FLAG, "Владелец", "Журнал доступа к папке досье", FLAG01);
        EntityTRIT.ValidateValueEnum(acl.FOLDER_FLAG, "Пересылка", "Журнал доступа к папке досье", FLAG01);
      }

      if (HasChanged(Dossier.DOS_JOURNAL_List))
      {
        foreach (var dosJournal in Dossier.DOS_JOURNAL_List.Where(e => !e.IsState(EntityStateEnum.Unchanged)))
        {
          ValidateChildKeys(Dossier, dosJournal, "Журнал передачи папки досье", "ISN_DOS_JOURNAL", "ISN_DOSSIER");
          if (!dosJournal.IsState(EntityStateEnum.Deleted))
          {
            EntityTRIT.ValidateValueRequired(dosJournal.SEND_DATE, "Дата передачи", "Журнал передачи папки досье");
            if (IsFieldModified(dosJournal, "SEND_DATE"))
            {
              // An edited SEND_DATE is cut to the minute, so the equality check below compares
              // dates at minute precision.
              if (dosJournal.SEND_DATE != DbDateTime.TruncateToMin(dosJournal.SEND_DATE.Value))
                dosJournal.SEND_DATE = DbDateTime.TruncateToMin(dosJournal.SEND_DATE.Value);
            }
          }
        }
        DOS_JOURNAL_Entity prev = null;
        // Sorts newest send first, with ties ordered so positive keys come first and then by key
        // descending. Each entry's RETURN_DATE becomes the SEND_DATE of the next newer entry. For
        // sends on days 1, 5 and 9, day 9 gets null, day 5 gets 9 and day 1 gets 5.
        foreach (var dosJournal in Dossier.DOS_JOURNAL_List.Where(e => !e.IsState(EntityStateEnum.Deleted) && e.SEND_DATE != null)
          .OrderByDescending(e => e.SEND_DATE)
          .ThenByDescending(e => Math.Sign(e.ISN_DOS_JOURNAL))
          .ThenByDescending(e => e.ISN_DOS_JOURNAL).ToList())
        {
          if (prev == null)
          {
            dosJournal.RETURN_DATE = null;
            prev = dosJournal;
            continue;
          }
          // Equal send dates fail only when one of the pair was edited, so duplicates that already
          // exist do not block other saves.
          if (dosJournal.SEND_DATE == prev.SEND_DATE)
          {
            if (IsFieldModified(dosJournal, "SEND_DATE") || IsFieldModified(prev, "SEND_DATE"))
              throw LogicTrace.Err("В журнале передачи папки досье не должно быть записей с одинаковой датой передачи.");
          }
          if (dosJournal.RETURN_DATE != prev.SEND_DATE)
            dosJournal.RETURN_DATE = prev.SEND_DATE;
          prev = dosJournal;
        }
      }

      EntityTRIT.AdjustOrdernumNull(Dossier.DOS_RUBRIC_List, "ORDERNUM");
      foreach (var dosRubric in Dossier.DOS_RUBRIC_List.Where(e => !e.IsState(EntityStateEnum.Unchanged)))
      {
        ValidateChildKeys(Dossier, dosRubric, "Темы досье", "ISN_DOS_RUBRIC", "ISN_DOSSIER");
      }
      EntityTRIT.AdjustOrdernum1(Dossier.DOS_RUBRIC_List, "ORDERNUM");

      EntityTRIT.ValidateValueRequired(Dossier.ORDER_NUM, "Числовой номер досье", null, 0);
      EntityTRIT.ValidateValueRequired(Dossier.FREE_NUM, "Номер досье");
    }

    public override void FixForeignKeys(EntityBase entity, SequenceMap map)
    {
      base.FixForeignKeys(entity, map);
    }

    public override void Save()
    {
      base.Save();

      // Runs after base.Save, once document rows are stored; only added rows (suboperation I)
      // and deleted rows (suboperation D) are logged.
      foreach (var doc in Dossier.DOS_DOC_List)
      {
        //Заполняем протокол записи, если состав досье был добавлен или удалён
        if (doc._State == EntityStateEnum.Added)
        {
          // The comment for an added row reads FREE_NUM through the document reference.
          WorkContext.Current.Head.Execute("WRITE_PROT", new CmdArguments()
          {
            {"aTable_Id", "DOS"},
            {"aOper_Id", "U"},
            {"aSuboper_Id", "I"},
            {"aOper_Describe","STV"},
            {"aRef_Isn", doc.ISN_DOSSIER},
            {"aOper_Comment", "№ " + doc.DOC_Ref.Entity.FREE_NUM}
          });
        }
        else if (doc._State == EntityStateEnum.Deleted)
        {
          object val;
          // Uses the FREE_NUM stored on the row in BeforeSave; without it the comment is null.
          var comment = doc.TryGetValue("FREE_NUM", out val) ? ("№ " + (string)val) : null;
          WorkContext.Current.Head.Execute("WRITE_PROT", new CmdArguments()
          {
            {"aTable_Id", "DOS"},
            {"aOper_Id", "U"},
            {"aSuboper_Id", "D"},
            {"aOper_Describe","STV"},
            {"aRef_Isn", doc.ISN_DOSSIER},
            {"aOper_Comment", comment}
          });
        }
      }
    }

  }
}

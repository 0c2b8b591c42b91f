/*
 * Controls what may change in a storage library and its LIB_PARAM list. The library may be created
 * or deleted but not modified as a whole. Parameters are added or removed only along with it, and
 * an existing parameter may change only PARAM_VALUE. BeforeSave also checks STATUS transitions and
 * probes the directory given in parameter 1003. AfterSave refuses the Spare status while file
 * links still reference the library.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Platform.Storage;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Transaction object for the entity "Библиотека хранения"
  /// </summary>
  internal class LIB_LIBRARY_TRIT : Delo96ApiTRIT
  {
    /// <summary>
    /// The only STATUS values BeforeSave accepts.
    /// </summary>
    private const string STATUS_Active = "Active";
    private const string STATUS_Spare = "Spare";
    private const string STATUS_ReadOnly = "ReadOnly";

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="entity">The instance to modify</param>
    /// <param name="original">The original instance</param>
    public LIB_LIBRARY_TRIT(LIB_LIBRARY_Entity entity, LIB_LIBRARY_Entity original)
      : base(entity, original)
    {
    }

    /// <summary>
    /// Caller's LIB_LIBRARY opened for change
    /// </summary>
    public LIB_LIBRARY_Entity Entity { get { return (LIB_LIBRARY_Entity)base.Entity; } }

    /// <summary>
    /// Original LIB_LIBRARY, that is original loaded from db
    /// </summary>
    public LIB_LIBRARY_Entity Original { get { return (LIB_LIBRARY_Entity)base.Original; } }

    /// <summary>
    /// Resets the FOM for the LIB_LIBRARY before the caller's save
    /// </summary>
    public override void BeforeSave()
    {
      // Checked before base.BeforeSave, so a modified library is refused before any base logic
      // runs.
      if (Entity._State == EntityStateEnum.Modified)
        throw AppTrace.Err("Нельзя менять объект \"Библиотека хранения\"");
      
      base.BeforeSave();

      foreach (LIB_PARAM_Entity param in Entity.LIB_PARAM_List)
      {

        //Проверка запрета добавления и удаления параметров
        if(param._State!=EntityStateEnum.Ready)
        {
          if (param.IsState(EntityStateEnum.Created, EntityStateEnum.Deleted))
          {
            // A parameter may appear or vanish only with its library, e.g. a new parameter on an
            // unchanged library is refused.
            if (Entity._State != param._State)
              throw AppTrace.Err("Нельзя добавлять и удалять параметры в объекте \"Библиотека хранения\"");

          }

          //Проверка запрета редактирования параметра. Можно изменить только значение.
          var oldParam = (Original != null) ? Original.LIB_PARAM_List.FirstOrDefault(e => e.ISN_LIB_PARAM == param.ISN_LIB_PARAM) : null;
          // The old parameter is matched by ISN_LIB_PARAM in Original; created parameters have
          // none and skip this check.
          if (param._State != EntityStateEnum.Created && IsModifiedExceptFields(param, oldParam, "PARAM_VALUE"))
          {
            throw AppTrace.Err("В параметрах объекта \"Библиотека хранения\" можно изменять лишь значение.");
          }

          // Only a non-empty value of parameter 1003 is probed.
          if (param.ISN_LIB_PARAM == 1003 && !string.IsNullOrEmpty(param.PARAM_VALUE))
          {
            TestUnc(param.PARAM_VALUE);
          }

          if (param.PARAM_NAME == "STATUS")
          {
            ValidateValueEnum(param.PARAM_VALUE, "Библиотека хранения", "Статус", STATUS_Active, STATUS_Spare, STATUS_ReadOnly);

            if (param._State == EntityStateEnum.Created && param.PARAM_VALUE == STATUS_ReadOnly)
            {
              throw LogicTrace.Err("В новом томе статус не может быть выставлен в \"Только для чтения\"");
            }

            if (param._State == EntityStateEnum.Modified)
            {
              // Spare may only become Active; a change to Spare is checked after saving.
              if (oldParam.PARAM_VALUE == STATUS_Spare && param.PARAM_VALUE != STATUS_Active)
                throw LogicTrace.Err("В существующем томе статус из \"Свободный\" может быть изменён только \"Активный\"");
            }
          }
        }
      }
    }

    /// <summary>
    /// Accepts only an absolute file UNC path, and malformed strings give the same error. The
    /// directory must exist. A randomly named "~$" file is then created and reopened there; an
    /// access denial becomes an error, while other IO exceptions pass through unchanged.
    /// </summary>
    private void TestUnc(string unc)
    {
      string localPath = null;
      string testFile;
      try
      {
        Uri uri = new Uri(unc);
        if (!uri.IsAbsoluteUri || !uri.IsFile || !uri.IsUnc)
        {
          throw LogicTrace.Err("Не правильный формат пути");
        }
        localPath = uri.LocalPath;
      }
      catch (System.UriFormatException)
      {
        throw LogicTrace.Err("Не правильный формат пути");
      }

      if (!System.IO.Directory.Exists(localPath))
      {
        throw LogicTrace.Err("Директория {0} не существует", unc);
      }

      testFile = System.IO.Path.Combine(localPath, "~$" + System.IO.Path.GetRandomFileName());
      try
      {
        using (var f = System.IO.File.Create(testFile))
        {
        }
        using (var f = System.IO.File.Open(testFile, System.IO.FileMode.Open))
        {
        }
      }
      catch (System.UnauthorizedAccessException)
      {
        throw LogicTrace.Err("Недостаточно прав на чтение/запись в директорию {0}", localPath);
      }
      finally
      {
        // The probe file is removed whether or not the open succeeded.
        if (System.IO.File.Exists(testFile))
        {
          System.IO.File.Delete(testFile);
        }
      }
    }

    public override void Save()
    {
      base.Save();
    }

    public override void AfterSave()
    {
      base.AfterSave();

      foreach (LIB_PARAM_Entity param in Entity.LIB_PARAM_List)
      {
        if (param._State != EntityStateEnum.Ready)
        {
          // Runs after base.AfterSave, once the change is saved: any LIB_FILELINK row with this
          // ISN_LIBRARY means the library is not empty, so the save fails.
          if (param._State == EntityStateEnum.Modified && param.PARAM_NAME == "STATUS" && param.PARAM_VALUE == STATUS_Spare)
          {
            Query<LIB_FILELINK_Entity> search = new Query<LIB_FILELINK_Entity>(LoadMode.DemandedFields);
            search.SetCriterion(e => e.ISN_LIBRARY, param.ISN_LIBRARY);
            EntityHelper.Search(search);
            if (search.SA.TotalRecords > 0)
              throw LogicTrace.Err("В существующем томе статус может быть изменён на \"Свободный\" только если том пустой");
          }
        }
      }
    }
  }

}

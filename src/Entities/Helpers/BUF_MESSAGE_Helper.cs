/*
 * Manages a message held in a buffer folder: it decides whether the current user may view it,
 * creates the message with a temporary ISN registered in Changes, and attaches field records,
 * files and file signatures as children. Access flows from CanView into CanViewFile and
 * CanCheckSignFile, so file viewing and signature checks rest on the folder check. Files pass
 * through AddChild, which ties them to the message ISN and gives them a numbered NAME, an empty
 * content stream and an order number within their category. The IFileHelper checks for adding,
 * editing, deleting and signing files throw NotSupportedException, as does Append_REF_FILE_ACCESS.
 */
using System;
using System.IO;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  public class BUF_MESSAGE_Helper : TypedHelper<BUF_MESSAGE_Entity>, IFileHelper
  {
    public BUF_MESSAGE_Helper() { }

    public BUF_MESSAGE_Helper(RequestContextBase context, BUF_MESSAGE_Entity entity = null)
      : base(context, entity)
    { }


    public override bool BeforeSave()
    {
      return true;
    }

    public override bool CanView()
    {
      // The message's folder decides access, so BUF_FOLDER_Ref must resolve to a loaded entity.
      var folderEntity = this.Entity.BUF_FOLDER_Ref.Entity;
      // A folder passes this first gate only when its KIND_FOLDER is 1 or 2 or its NAME exactly
      // matches one of the five listed names; messages in any other folder are hidden from every
      // user, whatever their rights.
      if (folderEntity.KIND_FOLDER != 1 && folderEntity.KIND_FOLDER != 2 &&
        folderEntity.NAME != "Технологическая" && folderEntity.NAME != "МЭДО входящие" &&
        folderEntity.NAME != "СМДО" && folderEntity.NAME != "АКОРД Входящие" &&
          folderEntity.NAME != "Электронное правосудие")
        return false;
      // In an allowed folder, a user assigned to the folder (ISN_USER matched against the user's
      // ISN_LCLASSIF) may view; otherwise the BufCL tech right is required.
      if (folderEntity.BUF_USER_FOLDER_List.Any(u => u.ISN_USER == this.User.ISN_LCLASSIF))
        return true;
      if (this.User.Rights.HasTechRight(TechRight.BufCL))
        return true;
      return false;
    }

    public BUF_MESSAGE_Entity Create(BUF_FOLDER_Ref folderRef)
    {
      // Replaces the helper's Entity with a new message in the given folder; the temporary ISN is
      // set before Put, so Changes registers the message under it and later children copy it.
      this.Entity = EntityUpdateHelper.CreateEmpty<BUF_MESSAGE_Entity>();
      this.Entity.ISN_MESSAGE = (long)this.Changes.CreateTempISN();
      this.Entity.ISN_FOLDER = folderRef.ISN_FOLDER;
      this.Changes.Put((EntityBase)this.Entity);
      return this.Entity;
    }

    #region BUF_MESSAGE_FIELDS

    /// Получить из списка или первый элемент дочернего списка "Реквизиты" или добавить его в список и вернуть
    public BUF_MESSAGE_FIELDS_Entity GetFirstOrAppend_BUF_MESSAGE_FIELDS()
    {
      // An existing first record is returned as is, so repeated calls give the same record; only
      // an empty list leads to a new one linked through AddChild.
      var result = this.Entity.BUF_MESSAGE_FIELDS_List.FirstOrDefault();
      if (result != null)
        return (BUF_MESSAGE_FIELDS_Entity)result;
      result = EntityUpdateHelper.CreateEmpty<BUF_MESSAGE_FIELDS_Entity>();
      return this.AddChild((BUF_MESSAGE_FIELDS_Entity)result);
    }

    /// Присоединить один объект BUF_MESSAGE_FIELDS_Entity к списку дочерних
    public BUF_MESSAGE_FIELDS_Entity AddChild(BUF_MESSAGE_FIELDS_Entity result)
    {
      this.Entity.BUF_MESSAGE_FIELDS_List.Add(result);
      result.ISN_MESSAGE = this.Entity.ISN_MESSAGE;
      return result;
    }
    #endregion

    #region REF_FILE


    /// Присоединить объект REF_FILE_Entity к списку дочерних документов
    public REF_FILE_Entity AddChild(REF_FILE_Entity result)
    {
      // The file joins the list before ORDERNUM is computed, so the category query at the end
      // includes it.
      this.Entity.REF_FILE_List.Add(result);

      // A zero ISN_REF_FILE gets a temporary ISN; a temporary ISN is then fixed to a value from
      // SEQ_REF_FILE, and the value Fix returns, not the temporary one, goes into NAME, while a
      // real ISN is used unchanged.
      if (result.ISN_REF_FILE == 0)
        result.ISN_REF_FILE = this.Changes.CreateTempISN();

      var isn = this.Changes.SequenceMap.IsTemp(result.ISN_REF_FILE) ? this.Changes.SequenceMap.Fix(result.ISN_REF_FILE, this.CreateISN("SEQ_REF_FILE")) : result.ISN_REF_FILE;

      result.ISN_REF_DOC = this.Entity.ISN_MESSAGE;
      result.SetVal("KIND_DOC", 702);
      // NAME is a dash, the ISN and the extension of DESCRIPTION: ISN 1234 with DESCRIPTION
      // "report.pdf" gives "-1234.pdf", and a DESCRIPTION with no extension gives "-1234".
      result.NAME = string.Format("-{0}{1}", isn, Path.GetExtension(result.DESCRIPTION));

      RefFileHelper.SetContents(result, new MemoryStream()); // требуется для заполнения WEIGHT

      // An ORDERNUM already set is kept; otherwise GetOrdernum derives one from the ORDERNUM
      // values of the files sharing this CATEGORY.
      if (result.ORDERNUM == null)
        result.ORDERNUM = EntityUpdateHelper.GetOrdernum(
          this.Entity.REF_FILE_List.Where(r => r.CATEGORY == result.CATEGORY), r => r.ORDERNUM);

      return result;
    }

    /// Присоединить объект REF_FILE_Entity к списку дочерних документов
    public REF_FILE_Entity AddChild(REF_FILE_Entity result, string fileExtension)
    {
      // Same steps as the other overload, except that the extension in NAME comes from
      // fileExtension, so DESCRIPTION may hold any text.
      this.Entity.REF_FILE_List.Add(result);

      if (result.ISN_REF_FILE == 0)
        result.ISN_REF_FILE = this.Changes.CreateTempISN();
      var isn = this.Changes.SequenceMap.IsTemp(result.ISN_REF_FILE) ? this.Changes.SequenceMap.Fix(result.ISN_REF_FILE, this.CreateISN("SEQ_REF_FILE")) : result.ISN_REF_FILE;

      result.ISN_REF_DOC = this.Entity.ISN_MESSAGE;
      result.SetVal("KIND_DOC", 702);
      result.NAME = string.Format("-{0}{1}", isn, fileExtension);

      RefFileHelper.SetContents(result, new MemoryStream()); // требуется для заполнения WEIGHT

      if (result.ORDERNUM == null)
        result.ORDERNUM = EntityUpdateHelper.GetOrdernum(
          this.Entity.REF_FILE_List.Where(r => r.CATEGORY == result.CATEGORY), r => r.ORDERNUM);
      return result;
    }



    /// Создать в списке двочерних объектов новый документ.
    public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category)
    {
      var result = EntityUpdateHelper.CreateEmpty<REF_FILE_Entity>();
      result.CATEGORY = category;
      // DESCRIPTION keeps only the file name without its directory, so C:\in\a.docx gives
      // DESCRIPTION "a.docx" and a NAME ending in ".docx".
      result.DESCRIPTION = Path.GetFileName(fileNameWithExtension);
      return this.AddChild(result);
    }

    /// Создать в списке двочерних объектов новый документ (с заданным описанием).
    public REF_FILE_Entity Append_REF_FILE(string fileNameWithExtension, string category, string description)
    {
      var result = EntityUpdateHelper.CreateEmpty<REF_FILE_Entity>();
      result.CATEGORY = category;
      result.DESCRIPTION = description;
      // The extension is taken from the file name because DESCRIPTION here is free text.
      return this.AddChild(result, Path.GetExtension(fileNameWithExtension));
    }

    #endregion

    #region Общие методы для Helper
    public static IEntityHelper CreateHelper(BUF_MESSAGE_Entity entity, RequestContextBase context)
    {
      // Builds the helper with the parameterless constructor and sets Context and Entity directly.
      return new BUF_MESSAGE_Helper() { Context = context, Entity = entity };
    }


    public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
    {
      return false;
    }

    #region IFileHelper

    public bool CanAddFile(string category)
    {
      throw new NotSupportedException();
    }

    public bool CanEditFileWeight(string category)
    {
      throw new NotSupportedException();
    }

    public bool CanDeleteFile(REF_FILE_Ref fileRef)
    {
      throw new NotSupportedException();
    }

    public bool CanEditFileContent(REF_FILE_Ref fileRef)
    {
      throw new NotSupportedException();
    }

    public bool CanEditFileDescription(REF_FILE_Ref fileRef)
    {
      throw new NotSupportedException();
    }


    public bool CanViewFile(REF_FILE_Ref fileRef)
    {
      // CanViewFile ignores which file is asked about, so every attached file is viewable exactly
      // when the message is.
      return CanView();
    }

    public bool CanSignFile(REF_FILE_Ref fileRef)
    {
      throw new NotSupportedException();
    }

    public bool CanCheckSignFile(REF_FILE_Ref fileRef)
    {
      const string CacheKey = "CanCheckSignFile";
      bool result;
      // Answers are cached per file under the key plus the file ISN, e.g. "CanCheckSignFile55" for
      // ISN 55, so the checks below run only when no answer is known yet.
      if (!Known(CacheKey + fileRef.ISN_REF_FILE, out result))
      {
        // Without a current card in ViewContext the check throws instead of returning false.
        if (string.IsNullOrEmpty(ViewContext.CURRENT_CARD))
          throw LogicTrace.Err("Не задан контекст текущей картотеки.");
        // First throws when the file is not in this message's REF_FILE_List.
        var refFile = Entity.REF_FILE_List.First(f => f.ISN_REF_FILE == fileRef.ISN_REF_FILE);
        // True only when the message is viewable, the file has at least one signature (EDS_CNT >
        // 0) and the user has the HasVerifEds right.
        result = CanViewFile(fileRef) && refFile.EDS_CNT > 0 && User.Rights.HasVerifEds;
      }
      // WarnIfNot receives the message text for a false result, and RegisterAnswer stores the
      // result under the same key that Known reads.
      return RegisterAnswer(CacheKey + fileRef.ISN_REF_FILE, WarnIfNot(result, "Недостаточно прав для проверки подписи файла {0}"));
    }

    public System.Collections.Generic.IEnumerable<REF_FILE_Entity> GetFiles(bool visibleOnly, params string[] categories)
    {
      return this.Entity.REF_FILE_List;
    }

    /// Подготовить электронную подпись документа в текущем контексте к вставке
    /// в объект документа.
    public REF_FILE_EDS_Entity Append_REF_FILE_EDS(REF_FILE_Ref fileRef)
    {
      // The reference is matched with SameAs against the files already in the message, and a
      // missing file raises an error before any signature is created.
      var refFileEntity = Entity.REF_FILE_List.FirstOrDefault(rf => fileRef.SameAs(rf));
      if (refFileEntity == null)
        throw AppTrace.Err("Не найдена запись о прикрепленном файле.");
      var result = EntityUpdateHelper.AppendChild<REF_FILE_EDS_Entity>(refFileEntity);
      result.ISN_REF_FILE = fileRef.ISN_REF_FILE;
      // The signature takes a real ISN from SEQ_REF_FILE_EDS at once, not a temporary one from
      // Changes.
      result.ISN_REF_FILE_EDS = this.CreateISN("SEQ_REF_FILE_EDS");
      result.ID_CERTIFICATE = "-1";
      return result;
    }

    public REF_FILE_ACCESS_Entity Append_REF_FILE_ACCESS(REF_FILE_Ref fileRef, DEPARTMENT_Ref clRef)
    {
      throw new NotSupportedException();
    }

    /// Применить умолчания к новому объекту персональной информации о файле.
    public void ApplyDefaultRefFileRules(REF_FILE_Entity rf)
    {
    }

    #endregion
    #endregion
  }

}

/*
 * Edits the citizen held in the public Citizen field: it creates the record, keeps its statuses in
 * step with a list of ISNs, exposes region and status values as strings, and checks whether a
 * citizen with the same details already exists. Changes must be set before Create or any status
 * append, since its getter throws when empty, and Create or an assigned Citizen must come before
 * the other instance members. Status edits flow from the StatusValue setter, which parses a '|'
 * list, into Change_CITIZEN_STATUS, which deletes the statuses no longer listed and appends the
 * new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
  /// <summary>Гражданин.</summary>
  public class CITIZEN_Helper : HelperBase
  {
    /// <summary>Текущий гражданин.</summary>
    public CITIZEN_Entity Citizen;

    /// <summary>Текущий пользователь..</summary>
    private USER_CL_Entity _user;

    /// <summary>Текущий пользователь.</summary>
    public USER_CL_Entity User
    {
      get
      {
        // Reading User before it is set throws rather than returning null.
        if (this._user == null)
          throw AppTrace.Err("Не задан пользователь в SRCH_VIEW_Helper.");
        return this._user;
      }
      set { this._user = value; }
    }

    /// <summary>Объект Changes.</summary>
    private Changes _changes;

    /// <summary>Изменения в текущем наборе запросов.</summary>
    public Changes Changes
    {
      get
      {
        if (this._changes == null)
          throw AppTrace.Err("Не задан объект Changes.");
        return this._changes;
      }
      set { this._changes = value; }
    }

    #region Создание объекта
    public CITIZEN_Entity Create()
    {
      this.Citizen = EntityUpdateHelper.CreateEmpty<CITIZEN_Entity>();
      // The citizen takes a real ISN from SEQ_CLASSIF at once and is registered in Changes.
      this.Citizen.ISN_CITIZEN = this.Changes.CreateISN("SEQ_CLASSIF");
      this.Changes.Put(this.Citizen);

      // One AR_CITIZEN_VALUE child is created with the citizen; clearing its _DirtyFields leaves
      // it with no fields marked as changed.
      var av = EntityUpdateHelper.CreateEmpty<AR_CITIZEN_VALUE_Entity>();
      this.Citizen.AR_CITIZEN_VALUE_List.Add(av);
      av._DirtyFields.Clear();

      return this.Citizen;
    }
    #endregion

    #region Статусы

    ///<summary>Открепить все статусы, кроме указанных, и закрепить недостающие.</summary>
    ///@param newvalues Список ISN_LCLASSIF для новых статусов.
    public void Change_CITIZEN_STATUS(IEnumerable<long> newvalues)
    {
      // These queries are lazy and run when enumerated: deleted inside Delete_CITIZEN_STATUS,
      // added in the loop after it. With current ISN_STATUS values {5, 7} and newvalues {7, 9},
      // status 5 is deleted and 9 appended; Except also drops duplicates, so {9, 9} appends 9
      // once.
      var isns = this.Citizen.CITIZEN_STATUS_List.Select(status => status.ISN_STATUS);
      // Each ISN to delete is mapped back to the ISN_CIT_STAT of its status row, because deletion
      // works on status references.
      var deleted = isns.Except(newvalues).Select(isn => new CITIZEN_STATUS_Ref(this.Citizen.CITIZEN_STATUS_List.Find(status => status.ISN_STATUS == isn).ISN_CIT_STAT));
      var added = newvalues.Except(isns).Select(isn =>ClassifHelper.RefByIsn<CITSTATUS_CL_Ref>(isn));
      this.Delete_CITIZEN_STATUS(deleted);
      foreach (var ad in added)
        this.Append_CITIZEN_STATUS(ad);
    }

    /// <summary>Добавляет статус гражданину.</summary>
    ///@note Возвращает только что созданный объект.
    public CITIZEN_STATUS_Entity Append_CITIZEN_STATUS(CITSTATUS_CL_Ref statusRef)
    {
      var status = EntityUpdateHelper.AppendChild<CITIZEN_STATUS_Entity>(this.Citizen);
      // ISN_CIT_STAT is drawn from the same SEQ_CLASSIF sequence as the citizen, and the status
      // stores the classifier entry's DUE, not its ISN.
      status.ISN_CIT_STAT = (long)this.Changes.CreateISN("SEQ_CLASSIF");
      status.ISN_CITIZEN = this.Citizen.ISN_CITIZEN;
      status.DUE_STATUS = statusRef.DUE;
      return status;
    }

    ///Помечает к удалению статусы по ссылкам.
    public void Delete_CITIZEN_STATUS(IEnumerable<CITIZEN_STATUS_Ref> statusRefs)
    {
      EntityUpdateHelper.DeleteChildren<CITIZEN_STATUS_Ref>(this.Citizen, statusRefs);
    }
    #endregion

    #region Дополнительные методы для вторичных свойств контрола
    /// <summary>Название района</summary>
    public string RegionName
    {
      get
      {
        // An empty string stands for no region; otherwise the name is read from the region entity.
        return this.Citizen.REGION_Ref == null ? "" : this.Citizen.REGION_Ref.Entity.CLASSIF_NAME;
      }
    }

    /// <summary>Значение района</summary>
    public string RegionValue
    {
      get
      {
        return this.Citizen.DUE_REGION;
      }
      set
      {
        this.Citizen.DUE_REGION = value;
      }
    }

    /// <summary>Строка с перечислением всех статусов</summary>
    public string StatusName
    {
      get
      {
        return FormatStatusListNames(this.Citizen.CITIZEN_STATUS_List);
      }
    }

    /// <summary>Строка с перечислением ISN всех статусов</summary>
    public string StatusValue
    {
      get
      {
        return FormatStatusListValues(this.Citizen.CITIZEN_STATUS_List);
      }
      set
      {
        // Empty pieces are skipped, so "5||9" yields 5 and 9 and an empty string removes every
        // status; a non-numeric piece makes Convert.ToInt64 throw.
        Change_CITIZEN_STATUS(value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select<string, long>((Func<string, long>) (val => Convert.ToInt64(val))));
      }
    }

    /// <summary>Перечислить статусы</summary>
    protected static string FormatStatusListNames(IEnumerable<CITIZEN_STATUS_Entity> statusList)
    {
      // Names are joined with ';' while StatusValue uses '|', and both read through STATUS_Ref,
      // which must resolve to an entity.
      return string.Join(";",
        statusList.Select(s => s.STATUS_Ref.Entity.CLASSIF_NAME).ToArray());
    }

    /// <summary>Перечислить isn статусов</summary>
    protected static string FormatStatusListValues(IEnumerable<CITIZEN_STATUS_Entity> statusList)
    {
      return string.Join("|",
        statusList.Select(s => s.STATUS_Ref.Entity.ISN_LCLASSIF.ToString()).ToArray());
    }
    #endregion

    /// <summary>
    /// Проверка на уникальность при создании либо при обновлении по всем полям
    /// </summary>
    public static bool IsUnique(long? isn, string surname, string city, string zip,
      string addr, string email, string inn, string snils)
    {
      var query = new Query<CITIZEN_Entity>(LoadMode.BrowseAll);
      // When an ISN is given, a criterion made of '^' and that ISN is set on ISN_CITIZEN.
      if (isn != null)
        query.SetCriterion(c => c.ISN_CITIZEN, "^" + isn.Value.ToString());
      // Surname, city, zip and address are always matched, with null becoming an empty text;
      // e-mail, INN and SNILS join the criteria only when they are not null.
      query.TextCriterion(c => c.CITIZEN_SURNAME, surname ?? "", true);
      query.TextCriterion(c => c.CITIZEN_CITY, city ?? "", true);
      query.TextCriterion(c => c.ZIPCODE, zip ?? "", true);
      query.TextCriterion(c => c.CITIZEN_ADDR, addr ?? "", true);
      if (email != null)
        query.TextCriterion(c => c.E_MAIL, email ?? "", true);
      if (inn != null)
        query.TextCriterion(c => c.INN, inn ?? "", true);
      if (snils != null)
        query.TextCriterion(c => c.SNILS, snils ?? "", true);
      EntityHelper.Search(query);
      // The citizen counts as unique only when the search finds no records at all.
      return query.SA.TotalRecords == 0;
    }

  }
}

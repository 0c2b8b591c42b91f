using System;
using Briraria.Delo.Common;
using System.Collections.Generic;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ссылка на сущность "cabinet" - Архив
  /// </summary>
  [Serializable]
  public class CABINET_Ref : EntityLongRef<CABINET_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public CABINET_Ref(long ISN_CABINET) : base(ISN_CABINET) {}
    /// <summary>
    /// Ключ: (Первичный ключ)
    /// </summary>
    public long ISN_CABINET { get { return Value; } }
  }

  /// <summary>
  /// Сущность "cabinet" - Архив
  /// </summary>
  [Serializable]
  public class CABINET_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new CABINET_Ref(ISN_CABINET); } }

    /// <summary>
    /// Ссылка на сущность "department" - Департамент
    /// </summary>
    public DEPARTMENT_Ref DEPARTMENT_Ref { get { return DUE != null ? new DEPARTMENT_Ref(DUE) : null; } }

    /// <summary>
    /// Ссылка на объект, владеющий коллекцией, в которую входит текущий экземпляр
    /// </summary>
    public override EntityBaseRef OwnerRef { get { return null; } }
    /// <summary>
    /// Перечисление полей
    /// </summary>
    private enum Fld : int
    {
      /// <summary>
      /// Slots 2 to 5 are scalar fields; FOLDER_List takes the last slot and is read through the
      /// string indexer by name.
      /// </summary>
      ISN_CABINET = 2,
      DUE,
      CABINET_NAME, // название
      FULLNAME,
      FOLDER_List   // Коллекция сущностей 'Шкаф' объекта 'Архив'
    }
    /// <summary>
    /// Поле:  (Первичный ключ)
    /// </summary>
    public long ISN_CABINET
    {
      get { return (long )_values[(int)Fld.ISN_CABINET]; }
      set { SetVal((int)Fld.ISN_CABINET, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string DUE
    {
      // DEPARTMENT_Ref is built from this value, and it is null exactly when DUE is null.
      get { return (string )_values[(int)Fld.DUE]; }
      set { SetVal((int)Fld.DUE, value); }
    }
    /// <summary>
    /// Поле: название
    /// </summary>
    public string CABINET_NAME
    {
      get { return (string )_values[(int)Fld.CABINET_NAME]; }
      set { SetVal((int)Fld.CABINET_NAME, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string FULLNAME
    {
      get { return (string )_values[(int)Fld.FULLNAME]; }
      set { SetVal((int)Fld.FULLNAME, value); }
    }
    /// <summary>
    /// Коллекция сущностей 'Шкаф' объекта 'Архив'
    /// </summary>
    public List<FOLDER_Entity> FOLDER_List { get { return (List<FOLDER_Entity> )this["FOLDER_List"]; } }
  }
}

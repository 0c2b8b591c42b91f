using System;
using Briraria.Delo.Common;
using System.Collections.Generic;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ссылка на сущность "buf_folder" - Буфер. Папки
  /// </summary>
  [Serializable]
  public class BUF_FOLDER_Ref : EntityLongRef<BUF_FOLDER_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_FOLDER_Ref(long ISN_FOLDER) : base(ISN_FOLDER) {}
    /// <summary>
    /// Ключ: (Первичный ключ)
    /// </summary>
    public long ISN_FOLDER { get { return Value; } }
  }

  /// <summary>
  /// Сущность "buf_folder" - Буфер. Папки
  /// </summary>
  [Serializable]
  public class BUF_FOLDER_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_FOLDER_Ref(ISN_FOLDER); } }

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
      /// Slots 2 to 8 hold scalar fields; the two collection members after them take slots 9 and 10
      /// but are read through the string indexer by name.
      /// </summary>
      ISN_FOLDER = 2,
      NAME,
      WEIGHT,
      KIND_FOLDER,
      ADDRESS,
      TEXT_BODY,
      USER_CNT,
      BUF_USER_FOLDER_List, // Коллекция сущностей 'Буфер. Связь пользователей с папками' объекта 'Буфер. Папки'
      BUF_RULE_List     // Коллекция сущностей 'Буфер. Правила' объекта 'Буфер. Папки'
    }
    /// <summary>
    /// Поле:  (Первичный ключ)
    /// </summary>
    public long ISN_FOLDER
    {
      // Ref is rebuilt from this value on every call, so changing it changes the record's
      // reference.
      get { return (long )_values[(int)Fld.ISN_FOLDER]; }
      set { SetVal((int)Fld.ISN_FOLDER, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string NAME
    {
      get { return (string )_values[(int)Fld.NAME]; }
      set { SetVal((int)Fld.NAME, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public long? WEIGHT
    {
      // WEIGHT is the only nullable scalar here, so a null slot reads back as null instead of
      // throwing.
      get { return (long? )_values[(int)Fld.WEIGHT]; }
      set { SetVal((int)Fld.WEIGHT, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int KIND_FOLDER
    {
      get { return (int )_values[(int)Fld.KIND_FOLDER]; }
      set { SetVal((int)Fld.KIND_FOLDER, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string ADDRESS
    {
      get { return (string )_values[(int)Fld.ADDRESS]; }
      set { SetVal((int)Fld.ADDRESS, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string TEXT_BODY
    {
      get { return (string )_values[(int)Fld.TEXT_BODY]; }
      set { SetVal((int)Fld.TEXT_BODY, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int USER_CNT
    {
      // A non-nullable int, so the slot must hold a boxed int; a null throws InvalidCastException
      // on read.
      get { return (int )_values[(int)Fld.USER_CNT]; }
      set { SetVal((int)Fld.USER_CNT, value); }
    }
    /// <summary>
    /// Коллекция сущностей 'Буфер. Связь пользователей с папками' объекта 'Буфер. Папки'
    /// </summary>
    public List<BUF_USER_FOLDER_Entity> BUF_USER_FOLDER_List { get { return (List<BUF_USER_FOLDER_Entity> )this["BUF_USER_FOLDER_List"]; } }
    /// <summary>
    /// Коллекция сущностей 'Буфер. Правила' объекта 'Буфер. Папки'
    /// </summary>
    public List<BUF_RULE_Entity> BUF_RULE_List { get { return (List<BUF_RULE_Entity> )this["BUF_RULE_List"]; } }
  }
}

using System;
using Briraria.Delo.Common;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ссылка на сущность "buf_user_folder" - Буфер. Связь пользователей с папками
  /// </summary>
  [Serializable]
  public class BUF_USER_FOLDER_Ref : CompositePKEntityBaseRef
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_USER_FOLDER_Ref(long ISN_FOLDER, long ISN_USER)
    {
      // The key parts are stored under these names, and the getters below read them back by the
      // same strings.
      this["ISN_FOLDER"] = ISN_FOLDER;
      this["ISN_USER"] = ISN_USER;
    }

    /// <summary>
    /// Ключ: buf_folder (Первичный ключ)
    /// </summary>
    public long ISN_FOLDER { get { return (long )this["ISN_FOLDER"]; } }

    /// <summary>
    /// Ключ: user_cl (Первичный ключ)
    /// </summary>
    public long ISN_USER { get { return (long )this["ISN_USER"]; } }

    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_USER_FOLDER_Ref(string compositePrimaryKey) : base(compositePrimaryKey) {}
    /// <summary>
    /// Ссылка на сущность
    /// </summary>
    public BUF_USER_FOLDER_Entity Entity
    {
      get { return LoadEntity<BUF_USER_FOLDER_Entity>(); }
    }
  }
  /// <summary>
  /// Сущность "buf_user_folder" - Буфер. Связь пользователей с папками
  /// </summary>
  [Serializable]
  public class BUF_USER_FOLDER_Entity : CompositePKEntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_USER_FOLDER_Ref(ISN_FOLDER, ISN_USER); } }

    /// <summary>
    /// Ссылка на сущность "buf_folder" - Буфер. Папки
    /// </summary>
    public BUF_FOLDER_Ref BUF_FOLDER_Ref { get { return new BUF_FOLDER_Ref(ISN_FOLDER); } }

    /// <summary>
    /// Ссылка на объект, владеющий коллекцией, в которую входит текущий экземпляр
    /// </summary>
    public override EntityBaseRef OwnerRef { get { return this.BUF_FOLDER_Ref; } }
    /// <summary>
    /// Перечисление полей
    /// </summary>
    private enum Fld : int
    {
      /// <summary>
      /// The folder part of the key is also the owner, so each link belongs to that folder's
      /// BUF_USER_FOLDER_List.
      /// </summary>
      ISN_FOLDER = 2,   // buf_folder
      ISN_USER,         // user_cl
      ISDEFAULT
    }
    /// <summary>
    /// Поле: buf_folder (Первичный ключ)
    /// </summary>
    public long ISN_FOLDER
    {
      // Changing this changes Ref and also moves the link to another folder, because OwnerRef is
      // rebuilt from this value.
      get { return (long )_values[(int)Fld.ISN_FOLDER]; }
      set { SetVal((int)Fld.ISN_FOLDER, value); }
    }
    /// <summary>
    /// Поле: user_cl (Первичный ключ)
    /// </summary>
    public long ISN_USER
    {
      get { return (long )_values[(int)Fld.ISN_USER]; }
      set { SetVal((int)Fld.ISN_USER, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int? ISDEFAULT
    {
      // Nullable, so a link without the flag reads back as null instead of throwing.
      get { return (int? )_values[(int)Fld.ISDEFAULT]; }
      set { SetVal((int)Fld.ISDEFAULT, value); }
    }
  }
}

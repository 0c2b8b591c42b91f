using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ссылка на сущность "bpm_user_process_type" - Связь пользователя классификатора с типом процесса
  /// </summary>
  [Serializable]
  public class BPM_USER_PROCESS_TYPE_Ref : CompositePKEntityBaseRef
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BPM_USER_PROCESS_TYPE_Ref(long ISN_LCLASSIF, long ISN_PROCESS_TYPE)
    {
      // The key is built by column name, so these strings must match the names read back by the
      // getters below.
      this["ISN_LCLASSIF"] = ISN_LCLASSIF;
      this["ISN_PROCESS_TYPE"] = ISN_PROCESS_TYPE;
    }

    /// <summary>
    /// Ключ: идентификатор элемента классификатора (Первичный ключ)
    /// </summary>
    public long ISN_LCLASSIF { get { return (long )this["ISN_LCLASSIF"]; } }

    /// <summary>
    /// Ключ: идентификатор типа процесса (Первичный ключ)
    /// </summary>
    public long ISN_PROCESS_TYPE { get { return (long )this["ISN_PROCESS_TYPE"]; } }

    /// <summary>
    /// Конструктор
    /// </summary>
    public BPM_USER_PROCESS_TYPE_Ref(string compositePrimaryKey) : base(compositePrimaryKey) {}
    /// <summary>
    /// Ссылка на сущность
    /// </summary>
    public BPM_USER_PROCESS_TYPE_Entity Entity
    {
      // Each access calls LoadEntity again; keep the result rather than reading this property
      // repeatedly.
      get { return LoadEntity<BPM_USER_PROCESS_TYPE_Entity>(); }
    }
  }
  /// <summary>
  /// Сущность "bpm_user_process_type" - Связь пользователя классификатора с типом процесса
  /// </summary>
  [Serializable]
  public class BPM_USER_PROCESS_TYPE_Entity : CompositePKEntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BPM_USER_PROCESS_TYPE_Ref(ISN_LCLASSIF, ISN_PROCESS_TYPE); } }

    /// <summary>
    /// Ссылка на сущность "user_cl" - Пользователи по классификатору
    /// </summary>
    public USER_CL_Ref USER_Ref { get { return new USER_CL_Ref(ISN_LCLASSIF); } }

    /// <summary>
    /// Ссылка на сущность "bpm_process_type" - Типы процессов
    /// </summary>
    public BPM_PROCESS_TYPE_Ref BPM_PROCESS_TYPE_Ref { get { return new BPM_PROCESS_TYPE_Ref(ISN_PROCESS_TYPE); } }

    /// <summary>
    /// Ссылка на объект, владеющий коллекцией, в которую входит текущий экземпляр
    /// </summary>
    public override EntityBaseRef OwnerRef { get { return this.USER_Ref; } }
    /// <summary>
    /// Перечисление полей
    /// </summary>
    private enum Fld : int
    {
      /// <summary>
      /// Only two slots, 2 and 3, are declared, and both form the composite key, so every setter
      /// here changes the record's identity.
      /// </summary>
      ISN_LCLASSIF = 2, // идентификатор элемента классификатора
      ISN_PROCESS_TYPE  // идентификатор типа процесса
    }
    /// <summary>
    /// Поле: идентификатор элемента классификатора (Первичный ключ)
    /// </summary>
    public long ISN_LCLASSIF
    {
      // Setting either key field changes what Ref returns, because Ref is rebuilt from the current
      // values each time.
      get { return (long )_values[(int)Fld.ISN_LCLASSIF]; }
      set { SetVal((int)Fld.ISN_LCLASSIF, value); }
    }
    /// <summary>
    /// Поле: идентификатор типа процесса
    /// </summary>
    public long ISN_PROCESS_TYPE
    {
      get { return (long )_values[(int)Fld.ISN_PROCESS_TYPE]; }
      set { SetVal((int)Fld.ISN_PROCESS_TYPE, value); }
    }
  }
}

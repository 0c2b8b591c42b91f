using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Сущность "bpm_process_type" - Типы процессов
  /// </summary>
  [Serializable]
  public class BPM_PROCESS_TYPE_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BPM_PROCESS_TYPE_Ref(ISN_PROCESS_TYPE); } }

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
      /// Slots start at 2 and follow declaration order, so each member's numeric value is its index
      /// into _values; inserting or reordering members shifts every later slot.
      /// </summary>
      ISN_PROCESS_TYPE = 2, // идентификатор записи
      DELETED,            // признак удаления записи в справочнике
      ORDERNUM,           // порядок сортировки
      NAME,               // наименование
      DESCRIPTION,        // описание
      UPD_DATE,           // дата изменения записи
      UPD_WHO,            // идентификатор элемента справочника 'Пользователи' (user_cl), изменившего запись
      DEL_DATE,           // дата удаления
      DEL_WHO             // идентификатор элемента справочника 'Пользователи' (user_cl), удалившего запись
    }
    /// <summary>
    /// Поле: идентификатор записи (Первичный ключ)
    /// </summary>
    public long ISN_PROCESS_TYPE
    {
      // The cast is unboxing, so the stored object must be exactly a long; a null or an int in
      // this slot throws InvalidCastException.
      get { return (long )_values[(int)Fld.ISN_PROCESS_TYPE]; }
      set { SetVal((int)Fld.ISN_PROCESS_TYPE, value); }
    }
    /// <summary>
    /// Поле: признак удаления записи в справочнике
    /// </summary>
    public int DELETED
    {
      // Unboxing to int throws if the slot is null, so this field must always be populated before
      // it is read.
      get { return (int )_values[(int)Fld.DELETED]; }
      set { SetVal((int)Fld.DELETED, value); }
    }
    /// <summary>
    /// Поле: порядок сортировки
    /// </summary>
    public int ORDERNUM
    {
      get { return (int )_values[(int)Fld.ORDERNUM]; }
      set { SetVal((int)Fld.ORDERNUM, value); }
    }
    /// <summary>
    /// Поле: наименование
    /// </summary>
    public string NAME
    {
      get { return (string )_values[(int)Fld.NAME]; }
      set { SetVal((int)Fld.NAME, value); }
    }
    /// <summary>
    /// Поле: описание
    /// </summary>
    public string DESCRIPTION
    {
      get { return (string )_values[(int)Fld.DESCRIPTION]; }
      set { SetVal((int)Fld.DESCRIPTION, value); }
    }
    /// <summary>
    /// Поле: дата изменения записи
    /// </summary>
    public DateTime? UPD_DATE
    {
      // The audit fields below have getters only, so this class never writes them; they are only
      // read back once filled.
      get { return (DateTime? )_values[(int)Fld.UPD_DATE]; }
    }
    /// <summary>
    /// Поле: идентификатор элемента справочника 'Пользователи' (user_cl), изменившего запись
    /// </summary>
    public long? UPD_WHO
    {
      get { return (long? )_values[(int)Fld.UPD_WHO]; }
    }
    /// <summary>
    /// Поле: дата удаления
    /// </summary>
    public DateTime? DEL_DATE
    {
      get { return (DateTime? )_values[(int)Fld.DEL_DATE]; }
    }
    /// <summary>
    /// Поле: идентификатор элемента справочника 'Пользователи' (user_cl), удалившего запись
    /// </summary>
    public long? DEL_WHO
    {
      get { return (long? )_values[(int)Fld.DEL_WHO]; }
    }
  }
}

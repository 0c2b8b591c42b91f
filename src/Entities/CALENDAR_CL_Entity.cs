using System;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  using System;
  using Briraria.Delo.Common;
  /// <summary>
  /// Ссылка на сущность "calendar_cl" - Справочник праздников и выходных дней
  /// </summary>
  [Serializable]
  public class CALENDAR_CL_Ref : EntityLongRef<CALENDAR_CL_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public CALENDAR_CL_Ref(long ISN_CALENDAR) : base(ISN_CALENDAR) {}
    /// <summary>
    /// Ключ: Уникальный идентификатор записи. (Первичный ключ)
    /// </summary>
    public long ISN_CALENDAR { get { return Value; } }
  }
  /// <summary>
  /// Сущность "calendar_cl" - Справочник праздников и выходных дней
  /// </summary>
  [Serializable]
  public class CALENDAR_CL_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new CALENDAR_CL_Ref(ISN_CALENDAR); } }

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
      /// Slot numbers start at 2 and follow declaration order, so members must not be reordered.
      /// </summary>
      ISN_CALENDAR = 2, // Уникальный идентификатор записи.
      DATE_CALENDAR,  // День, для которого учитывается данная запись.
      DATE_TYPE       // Тип дня. Может принимать следующие значения: - 1 - перенесенный выходной; - 2 - перенесенный рабочий; - 3 - праздник; - 4 - рабочий; - 5 - выходной.
    }
    /// <summary>
    /// Поле: Уникальный идентификатор записи. (Первичный ключ)
    /// </summary>
    public long ISN_CALENDAR
    {
      get { return (long )_values[(int)Fld.ISN_CALENDAR]; }
      set { SetVal((int)Fld.ISN_CALENDAR, value); }
    }
    /// <summary>
    /// Поле: День, для которого учитывается данная запись.
    /// </summary>
    public DateTime DATE_CALENDAR
    {
      // Non-nullable, so every calendar record must hold a date; a null slot throws on read.
      get { return (DateTime )_values[(int)Fld.DATE_CALENDAR]; }
      set { SetVal((int)Fld.DATE_CALENDAR, value); }
    }
    /// <summary>
    /// Поле: Тип дня. Может принимать следующие значения: - 1 - перенесенный выходной; - 2 - перенесенный рабочий; - 3 - праздник; - 4 - рабочий; - 5 - выходной.
    /// </summary>
    public int DATE_TYPE
    {
      // The enum comment lists 1 to 5 as the allowed values, but the setter does not check them,
      // so out-of-range numbers are stored as they are.
      get { return (int )_values[(int)Fld.DATE_TYPE]; }
      set { SetVal((int)Fld.DATE_TYPE, value); }
    }
  }
}

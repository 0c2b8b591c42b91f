using System;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  using Briraria.Delo.Common;
  /// <summary>
  /// Ссылка на сущность "buf_receipt_count" - Буфер. Счетчик квитанций
  /// </summary>
  [Serializable]
  public class BUF_RECEIPT_COUNT_Ref : CompositePKEntityBaseRef
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_RECEIPT_COUNT_Ref(string COUNT_BASE, string COUNT_NAME, DateTime PERIOD)
    {
      // Three key parts, two strings and a DateTime; a null string here is stored as it is and
      // makes the key incomplete.
      this["COUNT_BASE"] = COUNT_BASE;
      this["COUNT_NAME"] = COUNT_NAME;
      // PERIOD is part of the key, so two DateTime values that differ at all, even only in time of
      // day, give separate counters.
      this["PERIOD"] = PERIOD;
    }

    /// <summary>
    /// Ключ: буфер (Первичный ключ)
    /// </summary>
    public string COUNT_BASE { get { return (string )this["COUNT_BASE"]; } }

    /// <summary>
    /// Ключ: название счетчика (Первичный ключ)
    /// </summary>
    public string COUNT_NAME { get { return (string )this["COUNT_NAME"]; } }

    /// <summary>
    /// Ключ: период (Первичный ключ)
    /// </summary>
    public DateTime PERIOD { get { return (DateTime )this["PERIOD"]; } }

    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_RECEIPT_COUNT_Ref(string compositePrimaryKey) : base(compositePrimaryKey) {}
    /// <summary>
    /// Ссылка на сущность
    /// </summary>
    public BUF_RECEIPT_COUNT_Entity Entity
    {
      // Calls LoadEntity on every access, so cache the result rather than reading this property
      // repeatedly.
      get { return LoadEntity<BUF_RECEIPT_COUNT_Entity>(); }
    }
  }
  /// <summary>
  /// Сущность "buf_receipt_count" - Буфер. Счетчик квитанций
  /// </summary>
  [Serializable]
  public class BUF_RECEIPT_COUNT_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_RECEIPT_COUNT_Ref(COUNT_BASE, COUNT_NAME, PERIOD); } }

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
      /// The first three slots form the key, and COUNT_VALUE is the only non-key field.
      /// </summary>
      COUNT_BASE = 2,   // буфер
      COUNT_NAME,       // название счетчика
      PERIOD,           // период
      COUNT_VALUE       // значение счетчика
    }
    /// <summary>
    /// Поле: буфер (Первичный ключ)
    /// </summary>
    public string COUNT_BASE
    {
      get { return (string )_values[(int)Fld.COUNT_BASE]; }
      set { SetVal((int)Fld.COUNT_BASE, value); }
    }
    /// <summary>
    /// Поле: название счетчика (Первичный ключ)
    /// </summary>
    public string COUNT_NAME
    {
      get { return (string )_values[(int)Fld.COUNT_NAME]; }
      set { SetVal((int)Fld.COUNT_NAME, value); }
    }
    /// <summary>
    /// Поле: период (Первичный ключ)
    /// </summary>
    public DateTime PERIOD
    {
      get { return (DateTime )_values[(int)Fld.PERIOD]; }
      set { SetVal((int)Fld.PERIOD, value); }
    }
    /// <summary>
    /// Поле: значение счетчика
    /// </summary>
    public int COUNT_VALUE
    {
      // An int counter with no overflow check here; anything that increments it works on this
      // value.
      get { return (int )_values[(int)Fld.COUNT_VALUE]; }
      set { SetVal((int)Fld.COUNT_VALUE, value); }
    }
  }
}

using System;
using Briraria.Delo.Common;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ссылка на сущность "buf_message_fields" - Буфер. Сообщения (доп. реквизиты)
  /// </summary>
  [Serializable]
  public class BUF_MESSAGE_FIELDS_Ref : EntityLongRef<BUF_MESSAGE_FIELDS_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_MESSAGE_FIELDS_Ref(long ISN_MESSAGE) : base(ISN_MESSAGE) {}
    /// <summary>
    /// Ключ: идентификатор записи (Первичный ключ)
    /// </summary>
    public long ISN_MESSAGE { get { return Value; } }
  }

  /// <summary>
  /// Сущность "buf_message_fields" - Буфер. Сообщения (доп. реквизиты)
  /// </summary>
  [Serializable]
  public class BUF_MESSAGE_FIELDS_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_MESSAGE_FIELDS_Ref(ISN_MESSAGE); } }

    /// <summary>
    /// Ссылка на сущность "buf_message" - Буфер. Сообщения
    /// </summary>
    public BUF_MESSAGE_Ref BUF_MESSAGE_Ref { get { return new BUF_MESSAGE_Ref(ISN_MESSAGE); } }

    /// <summary>
    /// Ссылка на объект, владеющий коллекцией, в которую входит текущий экземпляр
    /// </summary>
    public override EntityBaseRef OwnerRef { get { return this.BUF_MESSAGE_Ref; } }
    /// <summary>
    /// Перечисление полей
    /// </summary>
    private enum Fld : int
    {
      /// <summary>
      /// The primary key equals the owning message's ISN_MESSAGE, so there is at most one
      /// extra-fields record per message.
      /// </summary>
      ISN_MESSAGE = 2,  // идентификатор записи
      CORRESP_NUM,      // регистрационный номер
      CORRESP_DATE,     // дата регистрации
      PASSPORT_ADDRESSEE, // отправитель (кроме ЕПВВ)
      GUID_DOC,         // идентификатор РК
      MEDO_FORMAT,      // формат данных сообщения МЭДО
      MEDO_SOURCE,      // источник сообщения МЭДО
      MEDO_KIND,        // Признак МЭДО
      MEDO_ADDRESSEE,   // получатель (ЕПВВ)
      MEDO_CHANNEL,     // личный канал обмена сообщениями в системе МЭДО
      MEDO_GATE_ID,     // GUID ШВ, с которого принято сообщение
      REPEATED,         // признак реконструированного сообщения
      DESTINATION       // полное наименование адресата (ЕПВВ)
    }
    /// <summary>
    /// Поле: идентификатор записи (Первичный ключ)
    /// </summary>
    public long ISN_MESSAGE
    {
      // The same value builds Ref, BUF_MESSAGE_Ref and OwnerRef, so changing it moves the record
      // to a different message as well as changing its identity.
      get { return (long )_values[(int)Fld.ISN_MESSAGE]; }
      set { SetVal((int)Fld.ISN_MESSAGE, value); }
    }
    /// <summary>
    /// Поле: регистрационный номер
    /// </summary>
    public string CORRESP_NUM
    {
      get { return (string )_values[(int)Fld.CORRESP_NUM]; }
      set { SetVal((int)Fld.CORRESP_NUM, value); }
    }
    /// <summary>
    /// Поле: дата регистрации
    /// </summary>
    public DateTime? CORRESP_DATE
    {
      // Nullable, so a message without a registration date reads back as null instead of throwing.
      get { return (DateTime? )_values[(int)Fld.CORRESP_DATE]; }
      set { SetVal((int)Fld.CORRESP_DATE, value); }
    }
    /// <summary>
    /// Поле: отправитель (кроме ЕПВВ)
    /// </summary>
    public string PASSPORT_ADDRESSEE
    {
      get { return (string )_values[(int)Fld.PASSPORT_ADDRESSEE]; }
      set { SetVal((int)Fld.PASSPORT_ADDRESSEE, value); }
    }
    /// <summary>
    /// Поле: идентификатор РК
    /// </summary>
    public string GUID_DOC
    {
      get { return (string )_values[(int)Fld.GUID_DOC]; }
      set { SetVal((int)Fld.GUID_DOC, value); }
    }
    /// <summary>
    /// Поле: формат данных сообщения МЭДО
    /// </summary>
    public string MEDO_FORMAT
    {
      get { return (string )_values[(int)Fld.MEDO_FORMAT]; }
      set { SetVal((int)Fld.MEDO_FORMAT, value); }
    }
    /// <summary>
    /// Поле: источник сообщения МЭДО
    /// </summary>
    public string MEDO_SOURCE
    {
      get { return (string )_values[(int)Fld.MEDO_SOURCE]; }
      set { SetVal((int)Fld.MEDO_SOURCE, value); }
    }
    /// <summary>
    /// Поле: Признак МЭДО
    /// </summary>
    public string MEDO_KIND
    {
      // Stored as a string, not a boolean or an int, so callers compare it as text.
      get { return (string )_values[(int)Fld.MEDO_KIND]; }
      set { SetVal((int)Fld.MEDO_KIND, value); }
    }
    /// <summary>
    /// Поле: получатель (ЕПВВ)
    /// </summary>
    public string MEDO_ADDRESSEE
    {
      get { return (string )_values[(int)Fld.MEDO_ADDRESSEE]; }
      set { SetVal((int)Fld.MEDO_ADDRESSEE, value); }
    }
    /// <summary>
    /// Поле: личный канал обмена сообщениями в системе МЭДО
    /// </summary>
    public string MEDO_CHANNEL
    {
      get { return (string )_values[(int)Fld.MEDO_CHANNEL]; }
      set { SetVal((int)Fld.MEDO_CHANNEL, value); }
    }
    /// <summary>
    /// Поле: GUID ШВ, с которого принято сообщение
    /// </summary>
    public string MEDO_GATE_ID
    {
      get { return (string )_values[(int)Fld.MEDO_GATE_ID]; }
      set { SetVal((int)Fld.MEDO_GATE_ID, value); }
    }
    /// <summary>
    /// Поле: признак реконструированного сообщения
    /// </summary>
    public string REPEATED
    {
      // Also stored as a string, so callers must compare it as text.
      get { return (string )_values[(int)Fld.REPEATED]; }
      set { SetVal((int)Fld.REPEATED, value); }
    }
    /// <summary>
    /// Поле: полное наименование адресата (ЕПВВ)
    /// </summary>
    public string DESTINATION
    {
      get { return (string )_values[(int)Fld.DESTINATION]; }
      set { SetVal((int)Fld.DESTINATION, value); }
    }
  }
}

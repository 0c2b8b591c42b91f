using System;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  using System.Collections.Generic;
  using Briraria.Delo.Common;
  /// <summary>
  /// Ссылка на сущность "buf_message" - Буфер. Сообщения
  /// </summary>
  [Serializable]
  public class BUF_MESSAGE_Ref : EntityLongRef<BUF_MESSAGE_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_MESSAGE_Ref(long ISN_MESSAGE) : base(ISN_MESSAGE) {}
    /// <summary>
    /// Ключ: (Первичный ключ)
    /// </summary>
    public long ISN_MESSAGE { get { return Value; } }
  }
  /// <summary>
  /// Сущность "buf_message" - Буфер. Сообщения
  /// </summary>
  [Serializable]
  public class BUF_MESSAGE_Entity : EntityBase
  {

    /// <summary>
    /// получен по электронной почте
    /// </summary>
    public const int OBJECT_KIND = 702;


    /// <summary>
    /// получено сообщение
    /// </summary>
    public const int STATUS_MESSAGE_RECEIVED = 1;


    /// <summary>
    /// сообщение зарегистрировано
    /// </summary>
    public const int STATUS_MESSAGE_REG_OK = 2;


    /// <summary>
    /// отказ в регистрации
    /// </summary>
    public const int STATUS_MESSAGE_REG_DENY = 3;


    /// <summary>
    /// дан ответ по сообщению
    /// </summary>
    public const int STATUS_MESSAGE_REPLYED = 4;


    /// <summary>
    /// подготовлено обратное сообщение
    /// </summary>
    public const int STATUS_MESSAGE_PREPARED = 5;


    /// <summary>
    /// обратное сообщение отправлено
    /// </summary>
    public const int STATUS_MESSAGE_SEND_OK = 6;


    /// <summary>
    /// ошибка отправки обратного сообщения
    /// </summary>
    public const int STATUS_MESSAGE_SEND_ERR = 7;


    /// <summary>
    /// успешно обновлена квитанция о доставке
    /// </summary>
    public const int STATUS_MESSAGE_UPDATE_FULL = 8;


    /// <summary>
    /// в квитанции о доставке нет информации о времени доставки сообщения
    /// </summary>
    public const int STATUS_MESSAGE_UPDATE_PARTIAL = 9;


    /// <summary>
    /// ошибка обновления квитанции о доставке
    /// </summary>
    public const int STATUS_MESSAGE_UPDATE_ERR = 10;


    /// <summary>
    /// временная ошибка отправки
    /// </summary>
    public const int STATUS_MESSAGE_SEND_TEMP_ERR = 11;


    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_MESSAGE_Ref(ISN_MESSAGE); } }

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
      /// Slot numbers come from declaration order starting at 2, so adding a field anywhere but the
      /// end shifts every later index, including the two collection slots.
      /// </summary>
      ISN_MESSAGE = 2,
      IMPORTANCE,
      SENDER,
      RECIPIENT,
      SUBJECT,
      RECEIVE_DATE,     // Когда получено
      BODY,
      READ_MESSAGE,
      ISN_FOLDER,       // папка буфера
      ENTRYID,          // EntryID сообщения в Outlook
      SENDER_ADDR,      // адрес отправителя
      RECIPIENT_ADDR,   // адрес получателя
      STATUS_MESSAGE,   // состояние сообщения в буфере
      DELETED,          // удаленные письма
      NOTE,             // примечание
      FACT_ADDR,        // фактический адрес электронной почты, по которому было получено письмо
      REPLY_FROM_ADDR,  // адрес, с которого должен отвечать пользователь
      TYPE_MESSAGE,
      SOURCE,
      UMESSAGEID,
      EDS_FLAG,         // признак наличия ЭП
      ENCRYPT_FLAG,     // признак ЭП в зашифрованном виде
      RECIPIENT_CERTIFICATE, // сертификат получателя
      DELETED_DATE,     // дата изменения поля deleted
      SEND_DATE,        // Когда отправлено
      EPVV_FINAL_ADDRESS, // Конечный адрес буфера ЗЭД при работе через ЕПВВ
      EDS_RESULT,       // Результат ЭП и ключа шифрования
      /// <summary>
      /// The two collection members are read through this["..."] by name, not through _values, so
      /// their names must match those strings exactly.
      /// </summary>
      REF_FILE_List,    // Коллекция сущностей 'Карточки файлов' объекта 'Буфер. Сообщения'
      BUF_MESSAGE_FIELDS_List // Коллекция сущностей 'Буфер. Сообщения (доп. реквизиты)' объекта 'Буфер. Сообщения'
    }
    /// <summary>
    /// Поле:  (Первичный ключ)
    /// </summary>
    public long ISN_MESSAGE
    {
      // Ref and BUF_FOLDER_Ref are rebuilt from the current values on every call, so changing this
      // or ISN_FOLDER changes the references returned afterwards.
      get { return (long )_values[(int)Fld.ISN_MESSAGE]; }
      set { SetVal((int)Fld.ISN_MESSAGE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int? IMPORTANCE
    {
      // Nullable cast, so an empty slot reads back as null; non-nullable fields such as
      // READ_MESSAGE throw on null instead.
      get { return (int? )_values[(int)Fld.IMPORTANCE]; }
      set { SetVal((int)Fld.IMPORTANCE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string SENDER
    {
      get { return (string )_values[(int)Fld.SENDER]; }
      set { SetVal((int)Fld.SENDER, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string RECIPIENT
    {
      get { return (string )_values[(int)Fld.RECIPIENT]; }
      set { SetVal((int)Fld.RECIPIENT, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string SUBJECT
    {
      get { return (string )_values[(int)Fld.SUBJECT]; }
      set { SetVal((int)Fld.SUBJECT, value); }
    }
    /// <summary>
    /// Поле: Когда получено
    /// </summary>
    public DateTime? RECEIVE_DATE
    {
      get { return (DateTime? )_values[(int)Fld.RECEIVE_DATE]; }
      set { SetVal((int)Fld.RECEIVE_DATE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string BODY
    {
      get { return (string )_values[(int)Fld.BODY]; }
      set { SetVal((int)Fld.BODY, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int READ_MESSAGE
    {
      // This is a non-nullable int, so the slot must hold a boxed int; a null or a long stored
      // here makes the getter throw.
      get { return (int )_values[(int)Fld.READ_MESSAGE]; }
      set { SetVal((int)Fld.READ_MESSAGE, value); }
    }
    /// <summary>
    /// Поле: папка буфера
    /// </summary>
    public long ISN_FOLDER
    {
      // Non-nullable, so every message must belong to a folder; BUF_FOLDER_Ref is always built
      // from this value and is never null.
      get { return (long )_values[(int)Fld.ISN_FOLDER]; }
      set { SetVal((int)Fld.ISN_FOLDER, value); }
    }
    /// <summary>
    /// Поле: EntryID сообщения в Outlook
    /// </summary>
    public string ENTRYID
    {
      get { return (string )_values[(int)Fld.ENTRYID]; }
      set { SetVal((int)Fld.ENTRYID, value); }
    }
    /// <summary>
    /// Поле: адрес отправителя
    /// </summary>
    public string SENDER_ADDR
    {
      get { return (string )_values[(int)Fld.SENDER_ADDR]; }
      set { SetVal((int)Fld.SENDER_ADDR, value); }
    }
    /// <summary>
    /// Поле: адрес получателя
    /// </summary>
    public string RECIPIENT_ADDR
    {
      get { return (string )_values[(int)Fld.RECIPIENT_ADDR]; }
      set { SetVal((int)Fld.RECIPIENT_ADDR, value); }
    }
    /// <summary>
    /// Поле: состояние сообщения в буфере
    /// </summary>
    public int STATUS_MESSAGE
    {
      // Holds one of the STATUS_MESSAGE_* constants declared above (1 to 11); the type itself does
      // not enforce that range.
      get { return (int )_values[(int)Fld.STATUS_MESSAGE]; }
      set { SetVal((int)Fld.STATUS_MESSAGE, value); }
    }
    /// <summary>
    /// Поле: удаленные письма
    /// </summary>
    public int DELETED
    {
      // Non-nullable int; DELETED_DATE is a separate field and is not updated by this setter.
      get { return (int )_values[(int)Fld.DELETED]; }
      set { SetVal((int)Fld.DELETED, value); }
    }
    /// <summary>
    /// Поле: примечание
    /// </summary>
    public string NOTE
    {
      get { return (string )_values[(int)Fld.NOTE]; }
      set { SetVal((int)Fld.NOTE, value); }
    }
    /// <summary>
    /// Поле: фактический адрес электронной почты, по которому было получено письмо
    /// </summary>
    public string FACT_ADDR
    {
      get { return (string )_values[(int)Fld.FACT_ADDR]; }
      set { SetVal((int)Fld.FACT_ADDR, value); }
    }
    /// <summary>
    /// Поле: адрес, с которого должен отвечать пользователь
    /// </summary>
    public string REPLY_FROM_ADDR
    {
      get { return (string )_values[(int)Fld.REPLY_FROM_ADDR]; }
      set { SetVal((int)Fld.REPLY_FROM_ADDR, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int? TYPE_MESSAGE
    {
      get { return (int? )_values[(int)Fld.TYPE_MESSAGE]; }
      set { SetVal((int)Fld.TYPE_MESSAGE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string SOURCE
    {
      get { return (string )_values[(int)Fld.SOURCE]; }
      set { SetVal((int)Fld.SOURCE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string UMESSAGEID
    {
      get { return (string )_values[(int)Fld.UMESSAGEID]; }
      set { SetVal((int)Fld.UMESSAGEID, value); }
    }
    /// <summary>
    /// Поле: признак наличия ЭП
    /// </summary>
    public int EDS_FLAG
    {
      // Non-nullable int; the slot must hold a boxed int.
      get { return (int )_values[(int)Fld.EDS_FLAG]; }
      set { SetVal((int)Fld.EDS_FLAG, value); }
    }
    /// <summary>
    /// Поле: признак ЭП в зашифрованном виде
    /// </summary>
    public int ENCRYPT_FLAG
    {
      // Non-nullable int, and like EDS_FLAG it is not kept in step by this class.
      get { return (int )_values[(int)Fld.ENCRYPT_FLAG]; }
      set { SetVal((int)Fld.ENCRYPT_FLAG, value); }
    }
    /// <summary>
    /// Поле: сертификат получателя
    /// </summary>
    public string RECIPIENT_CERTIFICATE
    {
      get { return (string )_values[(int)Fld.RECIPIENT_CERTIFICATE]; }
      set { SetVal((int)Fld.RECIPIENT_CERTIFICATE, value); }
    }
    /// <summary>
    /// Поле: дата изменения поля deleted
    /// </summary>
    public DateTime? DELETED_DATE
    {
      // Nullable, so records never marked deleted can leave this slot null.
      get { return (DateTime? )_values[(int)Fld.DELETED_DATE]; }
      set { SetVal((int)Fld.DELETED_DATE, value); }
    }
    /// <summary>
    /// Поле: Когда отправлено
    /// </summary>
    public DateTime? SEND_DATE
    {
      get { return (DateTime? )_values[(int)Fld.SEND_DATE]; }
      set { SetVal((int)Fld.SEND_DATE, value); }
    }
    /// <summary>
    /// Поле: Конечный адрес буфера ЗЭД при работе через ЕПВВ
    /// </summary>
    public string EPVV_FINAL_ADDRESS
    {
      get { return (string )_values[(int)Fld.EPVV_FINAL_ADDRESS]; }
      set { SetVal((int)Fld.EPVV_FINAL_ADDRESS, value); }
    }
    /// <summary>
    /// Поле: Результат ЭП и ключа шифрования
    /// </summary>
    public string EDS_RESULT
    {
      get { return (string )_values[(int)Fld.EDS_RESULT]; }
      set { SetVal((int)Fld.EDS_RESULT, value); }
    }
    /// <summary>
    /// Коллекция сущностей 'Карточки файлов' объекта 'Буфер. Сообщения'
    /// </summary>
    public List<REF_FILE_Entity> REF_FILE_List { get { return (List<REF_FILE_Entity> )this["REF_FILE_List"]; } }
    /// <summary>
    /// Коллекция сущностей 'Буфер. Сообщения (доп. реквизиты)' объекта 'Буфер. Сообщения'
    /// </summary>
    public List<BUF_MESSAGE_FIELDS_Entity> BUF_MESSAGE_FIELDS_List { get { return (List<BUF_MESSAGE_FIELDS_Entity> )this["BUF_MESSAGE_FIELDS_List"]; } }
    /// <summary>
    /// Ссылка на сущность "buf_folder" - Буфер. Папки
    /// </summary>
    public BUF_FOLDER_Ref BUF_FOLDER_Ref { get { return new BUF_FOLDER_Ref(ISN_FOLDER); } }
  }
}

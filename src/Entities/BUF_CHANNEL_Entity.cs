using System;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  using System;
  using Briraria.Delo.Common;
  /// <summary>
  /// Ссылка на сущность "buf_channel" - Буфер. Каналы
  /// </summary>
  [Serializable]
  public class BUF_CHANNEL_Ref : EntityLongRef<BUF_CHANNEL_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_CHANNEL_Ref(long ISN_BUF_CHANNEL) : base(ISN_BUF_CHANNEL) {}
    /// <summary>
    /// Ключ: (Первичный ключ)
    /// </summary>
    public long ISN_BUF_CHANNEL { get { return Value; } }

  }
  /// <summary>
  /// Сущность "buf_channel" - Буфер. Каналы
  /// </summary>
  [Serializable]
  public class BUF_CHANNEL_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_CHANNEL_Ref(ISN_BUF_CHANNEL); } }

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
      /// Values start at 2 and each is an index into _values; this order must stay in step with the
      /// slot layout the base class fills.
      /// </summary>
      ISN_BUF_CHANNEL = 2,
      NAME_CHANNEL,
      TYPE_MESAGE,
      ISN_FOLDER,
      RESTRICT_CHANNEL,
      CLEAN_CHANNEL,
      SORTED_FOLDER
    }
    /// <summary>
    /// Поле:  (Первичный ключ)
    /// </summary>
    public long ISN_BUF_CHANNEL
    {
      // Ref builds a new BUF_CHANNEL_Ref from this value on every call, so changing it also
      // changes the record's reference.
      get { return (long )_values[(int)Fld.ISN_BUF_CHANNEL]; }
      set { SetVal((int)Fld.ISN_BUF_CHANNEL, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string NAME_CHANNEL
    {
      get { return (string )_values[(int)Fld.NAME_CHANNEL]; }
      set { SetVal((int)Fld.NAME_CHANNEL, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int TYPE_MESAGE
    {
      // A non-nullable unboxing cast, so a null in this slot throws InvalidCastException.
      get { return (int )_values[(int)Fld.TYPE_MESAGE]; }
      set { SetVal((int)Fld.TYPE_MESAGE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public long ISN_FOLDER
    {
      // ISN_FOLDER is stored as a plain long, and this class exposes no typed folder reference for
      // it.
      get { return (long )_values[(int)Fld.ISN_FOLDER]; }
      set { SetVal((int)Fld.ISN_FOLDER, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int RESTRICT_CHANNEL
    {
      get { return (int )_values[(int)Fld.RESTRICT_CHANNEL]; }
      set { SetVal((int)Fld.RESTRICT_CHANNEL, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int CLEAN_CHANNEL
    {
      get { return (int )_values[(int)Fld.CLEAN_CHANNEL]; }
      set { SetVal((int)Fld.CLEAN_CHANNEL, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int SORTED_FOLDER
    {
      get { return (int )_values[(int)Fld.SORTED_FOLDER]; }
      set { SetVal((int)Fld.SORTED_FOLDER, value); }
    }
  }
}

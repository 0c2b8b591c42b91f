using System;
using Briraria.Delo.Common;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Ссылка на сущность "buf_rule" - Буфер. Правила
  /// </summary>
  [Serializable]
  public class BUF_RULE_Ref : EntityLongRef<BUF_RULE_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public BUF_RULE_Ref(long ISN_BUF_RULE) : base(ISN_BUF_RULE) {}
    /// <summary>
    /// Ключ: (Первичный ключ)
    /// </summary>
    public long ISN_BUF_RULE { get { return Value; } }
  }

  /// <summary>
  /// Сущность "buf_rule" - Буфер. Правила
  /// </summary>
  [Serializable]
  public class BUF_RULE_Entity : EntityBase
  {
    /// <summary>
    /// Ссылка на сущность (Ссылка на сущность из обвертки)
    /// </summary>
    public override EntityBaseRef Ref { get { return new BUF_RULE_Ref(ISN_BUF_RULE); } }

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
      /// ISN_FOLDER sets the owner: OwnerRef returns BUF_FOLDER_Ref, which is built from that
      /// field.
      /// </summary>
      ISN_BUF_RULE = 2,
      ISN_FOLDER,
      DUE_DEP,
      SUBJECT,
      RESTRICT_CHANNEL,
      INCLUDE_MEMBERS,
      SOURCE,
      SUBJECT_EQUAL
    }
    /// <summary>
    /// Поле:  (Первичный ключ)
    /// </summary>
    public long ISN_BUF_RULE
    {
      get { return (long )_values[(int)Fld.ISN_BUF_RULE]; }
      set { SetVal((int)Fld.ISN_BUF_RULE, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public long ISN_FOLDER
    {
      // Changing this moves the rule to a different folder's collection, because OwnerRef is
      // rebuilt from it.
      get { return (long )_values[(int)Fld.ISN_FOLDER]; }
      set { SetVal((int)Fld.ISN_FOLDER, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public string DUE_DEP
    {
      get { return (string )_values[(int)Fld.DUE_DEP]; }
      set { SetVal((int)Fld.DUE_DEP, value); }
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
    /// Поле: 
    /// </summary>
    public string RESTRICT_CHANNEL
    {
      // A string here, while BUF_CHANNEL_Entity stores its RESTRICT_CHANNEL as an int, so the two
      // cannot be assigned to each other directly.
      get { return (string )_values[(int)Fld.RESTRICT_CHANNEL]; }
      set { SetVal((int)Fld.RESTRICT_CHANNEL, value); }
    }
    /// <summary>
    /// Поле: 
    /// </summary>
    public int INCLUDE_MEMBERS
    {
      // Non-nullable int, so a null in this slot throws on read.
      get { return (int )_values[(int)Fld.INCLUDE_MEMBERS]; }
      set { SetVal((int)Fld.INCLUDE_MEMBERS, value); }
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
    public int SUBJECT_EQUAL
    {
      get { return (int )_values[(int)Fld.SUBJECT_EQUAL]; }
      set { SetVal((int)Fld.SUBJECT_EQUAL, value); }
    }
  }
}

using System;
/// <summary>
/// Сущности системы
/// </summary>
namespace Briraria.Delo96.Api.Entities
{
  using Briraria.Delo.Common;
  /// <summary>
  /// Ссылка на сущность "ca_category" - Категории конфиденциальных документов (справочник)
  /// </summary>
  [Serializable]
  public class CA_CATEGORY_Ref : EntityLongRef<CA_CATEGORY_Entity>
  {
    /// <summary>
    /// Конструктор
    /// </summary>
    public CA_CATEGORY_Ref(long ISN_CA_CATEGORY) : base(ISN_CA_CATEGORY) {}
    /// <summary>
    /// Ключ: (Первичный ключ)
    /// </summary>
    public long ISN_CA_CATEGORY { get { return Value; } }

  }
}

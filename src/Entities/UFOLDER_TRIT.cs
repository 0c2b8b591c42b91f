using Briraria.Delo.Common;

#pragma warning disable 612
namespace Briraria.Delo96.Api.Entities
{
  /// <summary>
  /// Папка
  /// </summary>
  internal class UFOLDER_TRIT : Delo96ApiTRIT
  {
    #region -----------------------------  Конструкторы  --------------------------------
    /// <summary>
    /// Инициализирует новый экземпляр класса.
    /// </summary>
    /// <param name="entity">Экземпляр объекта, записи базы данных, сформированный по словарю данных.</param>
    /// <param name="original">Сохраняемый объект, состояние которого на момент загрузки из БД</param>
    public UFOLDER_TRIT(UFOLDER_Entity entity, UFOLDER_Entity original)
      : base(entity, original) { }
    #endregion Конструкторы
  }
}

using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    ///<summary>
    /// Класс правил поведения (интерфейс) для работы с обьектом типа SRCH_VIEW
    ///</summary>
    [System.SerializableAttribute()]
  public class SRCH_VIEW_TRule : SaveRule
  {
    /// <summary>
    /// Признак, указывающий, что можно сохранить представление списка
    /// в качестве системного
    /// </summary>
    public bool not_personal { get; set; }
  }
}

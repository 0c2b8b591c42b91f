using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    
  ///<summary>
  /// Класс правил поведения (интерфейс) для работы с обьектом типа RESOLUTION
  ///</summary>
  [System.SerializableAttribute()]
  public class RESOLUTION_TRule : SaveRule
  {
  
  
    
        /// <summary>
        /// Признак удаления дочерних записей при удалении резолюции
        /// </summary>
        public bool delete_children
      { get; set;}
        
        /// <summary>
        /// Признак необходимости использовать временные файлы из карточек, присоединённых к резолюции
        /// </summary>
        public bool use_temp_rc_files
      { get; set;}
        
        /// <summary>
        /// Признак необходимости не подставлять в DB-API автоматически соисполнителей к резолюции, 
        /// как это было при сохранении резолюции с помощью обычного диалога Обработки
        /// </summary>
        public bool not_fill_ref_send
      { get; set;}
      
    /// <summary>
    /// Parameterless constructor, so all three flags start as false.
    /// </summary>
    public RESOLUTION_TRule()
    {
    }
  }
}

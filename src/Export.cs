namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Describes an exported file and the stamp data used for it.
    /// </summary>
    public class Export
    {
        public class ExportedFile
        {
            public string name { get; set; }
            public string path { get; set; }
            public string type { get; set; }
            /// <summary>
            /// Stamp parameters for this file; see StampInfo.
            /// </summary>
            public StampInfo stampInfo { get; set; }
        }
        
        public class StampInfo
        {
            /// <summary>
            /// ISN регных документов на главном файле
            /// </summary>
            public long isn { get; set; }
            /// <summary>
            /// Регистрационный номер главного файла
            /// </summary>
            public string freeNum { get; set; }
            /// <summary>
            /// Дата регистрации главного файла
            /// </summary>
            public string date { get; set; }
            
            /// <summary>
            /// Признак PT_KIND_DOC регистрации главного файла 
            /// </summary>
            public int kindDoc { get; set; }
            
            /// <summary>
            /// В случае пустой главной регистрации исходящие данные 
            /// берутся из карточки регистрации (Исходящий регномер и Дата регистрации)
            /// </summary>
            public string outFreeNum { get; set; }
            
            /// <summary>
            /// В случае пустой главной регистрации исходящие данные 
            /// берутся из карточки регистрации (Исходящий регномер и Дата регистрации)
            /// </summary>
            public string outDate { get; set; }
            
            /// <summary>
            /// Нужен ли в этом файле усиленный штамп
            /// </summary>
            public bool applyEds { get; set; }
            
            /// <summary>
            /// Позиция штампа: 
            ///  0 - Не выбрано
            ///  1 - Следующая страница
            ///  2 - Поверх листа
            /// </summary>
            public int barcodePosition { get; set; }
        }
    }
}

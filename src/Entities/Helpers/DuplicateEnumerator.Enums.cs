namespace Briraria.Delo96.Api.Entities.Helpers
{
    public partial class DuplicateEnumerator
    {
        /// <summary>
        /// Вид экземпляра (JOURNAL.ORIG_FLAG, REF_SEND.FLAG_ORIGINAL): 1 - оригинал, 2 - копия,
        /// 3 - без номера экземпляра, 4 - отправлен в электронном виде.
        /// </summary>
        public enum Mark
        {
            Original = 1,
            Copy = 2,
            Referent = 3,
            Sent = 4
        }

        /// <summary>
        /// Тип записи журнала передачи (JOURNAL.REC_TYPE): 0 - пользовательская запись, 1 - рассылка,
        /// 2 - помещение в дело, 3 - передача в подразделение.
        /// </summary>
        public enum RecType
        {
            Root = 0,
            Main = 1,
            Task = 2,
            DepRelation = 3
        }
    }
}

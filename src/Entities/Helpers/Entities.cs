using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Entities;
using Briraria.Delo.Utils;
using System.Data;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    /// <summary>
    /// Класс работы с таблицей CUSTOM_STORAGE
    /// </summary>
    public static class CUSTOM_STORAGE_Helper
    {
        /// <summary>
        /// Получить значения
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        public static List<string> Load(string valueId)
        {
            List<EntityBase> values = new List<EntityBase>();
            DfaFillHelper generator = new DfaFillHelper(values, typeof(CUSTOM_STORAGE_Entity));
            WorkContext.Current.Head.Fill(
                "CUSTOM_STORAGE$FindByID",
                new TakeResult(generator.TakeResult),
                new object[] { valueId });

            return
                values
                    .OfType<CUSTOM_STORAGE_Entity>()
                    .Select(cs => cs.VALUE)
                    .ToList();
        }

        /// <summary>
        /// Сохранить значения
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        /// <param name="values">Значения для хранения</param>
        /// <param name="ownerKind">Тип объекта-владельца</param>
        /// <param name="ownerId">Объект-владелец</param>
        /// <returns>Прежние значения хранилища</returns>
        public static List<string> Save(string valueId, IEnumerable<string> values, int ownerKind, string ownerId)
        {
            IHead head = WorkContext.Current.Head;
            // A transaction is opened and finished here only when the caller has none; inside an
            // outer transaction Commit and Rollback are left to the caller.
            bool newTran = !head.InDbTran;
            if (newTran)
                head.BeginDbTran();
            try
            {
                // The lock on valueId is taken before reading the old values, so concurrent Save,
                // Append or Delete on the same storage cannot interleave between the read, delete
                // and re-insert.
                head.GetDBLock(valueId);

                CUSTOM_STORAGE_ID_Ref custom_storage_ref = new CUSTOM_STORAGE_ID_Ref(valueId);
                CUSTOM_STORAGE_ID_Entity custom_storage_entity = EntityHelper.Load<CUSTOM_STORAGE_ID_Entity>(custom_storage_ref);
                // The old values are read before the delete so they can be returned; a storage
                // that does not exist yet yields an empty list, not null.
                List<string> res = custom_storage_entity == null ? new List<string>() :
                    custom_storage_entity.CUSTOM_STORAGE_List.Select(cs => cs.VALUE).ToList();

                // All rows of the storage are removed and re-inserted, so the new values fully
                // replace the old ones and ORDERNUM restarts at 1.
                head.Execute("CUSTOM_STORAGE_ID_Entity$Deleted", valueId);

                int ordernum = 0;
                foreach (string val in values)
                {
                    // ORDERNUM is pre-incremented, so rows are numbered 1..n in the order of the
                    // input sequence; an empty sequence leaves the storage empty.
                    head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, val, ownerKind, ownerId, ++ordernum);
                }

                EntityHelper.RegisterChanged(custom_storage_ref);

                // Both the storage reference and the row-list reference are marked changed so
                // anything cached under either is refreshed.
                EntityHelper.RegisterChanged(new CUSTOM_STORAGE_Ref(valueId));

                if (newTran)
                    head.Commit();

                return res;
            }
            catch
            {
                if (newTran)
                    head.Rollback();
                // The exception is rethrown after rollback so callers still see the failure; an
                // outer transaction is not rolled back here.
                throw;
            }
        }

        /// <summary>
        /// Получить первое значение хранилища
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        public static string LoadSingle(string valueId)
        {
            // Returns null when the storage has no rows.
            return Load(valueId).FirstOrDefault();
        }

        /// <summary>
        /// Сохранить значение
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        /// <param name="value">Значение для хранения</param>
        /// <param name="ownerKind">Тип объекта-владельца</param>
        /// <param name="ownerId">Объект-владелец</param>
        /// <returns>Прежнее первое значение хранилища</returns>
        public static string SaveSingle(string valueId, string value, int ownerKind, string ownerId)
        {
            // The returned value is the first of the previous values, or null when the storage was
            // empty.
            return Save(valueId, Enumerable.Repeat(value, 1), ownerKind, ownerId).FirstOrDefault();
        }

        /// <summary>
        /// Получить значение, типа string, находящееся в хранилище CUSTOM_STORAGE c указанным идентификатором (collocation)
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        public static string LoadChunkBatch(string valueId)
        {
            List<string> storeValues = Load(valueId);

            // No rows gives null, so an absent value and an empty stored string can be told apart.
            if (!storeValues.Any())
                return null;

            // Parts are joined with no separator, so this only restores a value that was split by
            // SaveChunkBatch; values written by Save come back glued together.
            return string.Join(string.Empty, storeValues);
        }

        /// <summary>
        /// Сохранить значение, типа string, в хранилище CUSTOM_STORAGE c указанным идентификатором (collocation)
        /// Использовать только для таких значений, которые превышают по длине 2000 символов
        /// Значение разбивается на части по 2000 символов каждая, которые записываются в отдельные записи хранилища                
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        /// <returns>Прежнее значение хранилища</returns>
        public static string SaveChunkBatch(string valueId, string value, int ownerKind, string ownerId)
        {
            // Number of parts is Length / MAX_VALUE_LENGTH + 1, so an exact multiple gets a
            // trailing empty part: a 4000-character value gives 3 parts of 2000, 2000 and 0
            // characters, and an empty string gives one empty part. The Math.Min keeps the last
            // Substring inside the string.
            string[] values = new string[value.Length / MAX_VALUE_LENGTH + 1];
            for (int counter = 0; counter < values.Length; counter++)
            {
                // Each part starts at counter * MAX_VALUE_LENGTH; for a 4500-character value the
                // parts are 0–1999, 2000–3999 and 4000–4499 (length 500).
                values[counter] = value.Substring(counter * MAX_VALUE_LENGTH, Math.Min(MAX_VALUE_LENGTH, value.Length - counter * MAX_VALUE_LENGTH));
            }

            // Save writes parts with ORDERNUM 1, 2, 3…, which is the order LoadChunkBatch relies
            // on when it concatenates them back.
            var storeValues = Save(valueId, values, ownerKind, ownerId);

            // The previous content is rejoined the same way LoadChunkBatch does, so the return
            // value is null when the storage had no rows before.
            if (!storeValues.Any())
                return null;

            return string.Join(string.Empty, storeValues);
        }

        /// <summary>
        /// Удаление хранилища
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        public static void Delete(string valueId)
        {
            IHead head = WorkContext.Current.Head;
            bool newTran = !head.InDbTran;
            if (newTran)
                head.BeginDbTran();
            try
            {
                head.GetDBLock(valueId);                
                // Rows are removed under the same lock as Save so a delete cannot interleave with
                // a concurrent write.
                head.Execute("CUSTOM_STORAGE_ID_Entity$Deleted", valueId);                
                EntityHelper.RegisterChanged(new CUSTOM_STORAGE_ID_Ref(valueId));

                if (newTran)
                    head.Commit();
            }
            catch
            {
                if (newTran)
                    head.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Добавление значений
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        /// <param name="values">Значения для хранения</param>
        /// <param name="ownerKind">Тип объекта-владельца</param>
        /// <param name="ownerId">Объект-владелец</param>
        public static void Append(string valueId, IEnumerable<string> values, int ownerKind, string ownerId)
        {
            IHead head = WorkContext.Current.Head;
            bool newTran = !head.InDbTran;
            if (newTran)
                head.BeginDbTran();

            try
            {
                head.GetDBLock(valueId);

                object o = head.FetchScalar("CUSTOM_STORAGE$FindMaxOrdernumByID", new object[] { valueId });

                // Append continues numbering after the current maximum, so new rows follow
                // existing ones; an empty storage starts from 1.
                int ordernum = o == null || o is DBNull ? 0 : Convert.ToInt32(o);

                foreach (string val in values)
                {                    
                    // Appended rows are added without reading or changing earlier rows.
                    head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, val, ownerKind, ownerId, ++ordernum);
                }

                EntityHelper.RegisterChanged(new CUSTOM_STORAGE_ID_Ref(valueId));

                if (newTran)
                    head.Commit();
            }
            catch
            {
                if (newTran)
                    head.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Сохранить строку в одну запись
        /// (в случае, если строка не превышает MAX_VALUE_LENGTH)
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        /// <param name="values">Значения для хранения</param>
        /// <param name="ownerKind">Тип объекта-владельца</param>
        /// <param name="ownerId">Объект-владелец</param>
        /// <returns>Прежние значения хранилища</returns>
        public static List<string> SaveInRow(string valueId, IEnumerable<string> values, int ownerKind, string ownerId)
        {
            IHead head = WorkContext.Current.Head;
            bool newTran = !head.InDbTran;
            if (newTran)
                head.BeginDbTran();
            try
            {
                head.GetDBLock(valueId);

                CUSTOM_STORAGE_ID_Ref custom_storage_ref = new CUSTOM_STORAGE_ID_Ref(valueId);
                CUSTOM_STORAGE_ID_Entity custom_storage_entity = EntityHelper.Load<CUSTOM_STORAGE_ID_Entity>(custom_storage_ref);
                List<string> res = custom_storage_entity == null 
                    ? new List<string>() 
                    : custom_storage_entity.CUSTOM_STORAGE_List.Select(cs => cs.VALUE).ToList();

                head.Execute("CUSTOM_STORAGE_ID_Entity$Deleted", valueId);
                string currentValueLine = "";
                int ordernum = 0;
                int i = 0;
                // An empty values sequence writes nothing, so the call only clears the storage and
                // returns the old values.
                foreach (string val in values)
                {
                    //если добавление элемента не превысит ограничение в MAX_VALUE_LENGTH, добавляем построчно
                    if ((currentValueLine + ";" + val).Length < MAX_VALUE_LENGTH)
                    {
                        if (String.IsNullOrEmpty(currentValueLine)) currentValueLine = val;
                        else currentValueLine = currentValueLine + ";" + val;

                        //после подсчета длинны текущей строки, трансдуцируем ее в хранилище (если последняя итерация)
                        if (i == values.Count() - 1)
                        {
                            // Rows are written only when a line is closed or at the last value, so
                            // the row being built is held in memory until then.
                            head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, currentValueLine, ownerKind, ownerId, ++ordernum);
                        }
                    }
                    //если добавление элемента превысит ограничение в MAX_VALUE_LENGTH,
                    //трансдуцируем текущую строку, и записываем текущий элемент в новый массив
                    else
                    {
                        //1. трансдуцируем в хранилище
                        head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, currentValueLine, ownerKind, ownerId, ++ordernum);

                        //2. устанавливаем текущую строку как новую и добавляем ее в хранилище, если значение - последнее 
                        currentValueLine = val;
                        if (i == values.Count() - 1)
                        {
                            head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, currentValueLine, ownerKind, ownerId, ++ordernum);
                        }
                    }
                    i++;
                }

                EntityHelper.RegisterChanged(custom_storage_ref);

                if (newTran)
                    head.Commit();

                return res;
            }
            catch
            {
                if (newTran)
                    head.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Добавить значения в элемент хранилища, разделяя их по символу ;
        /// Условия: 
        /// 1) Если хранилище не содержит ни одной записи, добавляется одна запись
        /// 2) Если добавление следующего значения в стоку хранилищ не превысит MAX_VALUE_LENGTH,
        /// такое значение будет добавлено в строку хранилища
        /// 3) Если значение превысит лимит, добавляется новая строка в хранилище
        /// 4) Если строка хранилища пуста, значение записывается в новую запись
        /// </summary>
        /// <param name="valueId">идентификатор хранилища</param>
        /// <param name="values">Значения для хранения</param>
        /// <param name="ownerKind">Тип объекта-владельца</param>
        /// <param name="ownerId">Объект-владелец</param>
        public static void AppendInRow(string valueId, IEnumerable<string> values, int ownerKind, string ownerId)
        {
            IHead head = WorkContext.Current.Head;
            bool newTran = !head.InDbTran;
            if (newTran)
                head.BeginDbTran();

            try
            {
                head.GetDBLock(valueId);

                // The highest ORDERNUM identifies the row to continue filling; with no rows the
                // query gives null or DBNull and numbering starts from 0, so the first new row
                // gets 1.
                object o = head.FetchScalar("CUSTOM_STORAGE$FindMaxOrdernumByID", new object[] { valueId });

                int ordernum = o == null || o is DBNull ? 0 : Convert.ToInt32(o);

                List<EntityBase> values2 = new List<EntityBase>();
                DfaFillHelper generator = new DfaFillHelper(values2, typeof(CUSTOM_STORAGE_Entity));
                // Loads only the last row (by valueId and the maximum ORDERNUM) so its text can be
                // extended in place instead of rewriting earlier rows.
                WorkContext.Current.Head.Fill(
                    "CUSTOM_STORAGE$FindByIdAndOrder",
                    new TakeResult(generator.TakeResult),
                    new object[] { valueId, ordernum });

                string currentValueLine = "";

                if (values2.Count > 0)
                {
                    var csEntity = values2.OfType<CUSTOM_STORAGE_Entity>().FirstOrDefault();
                    // The existing last row becomes the line being extended; if it is empty the
                    // next fitting value goes to a new row, leaving the empty row in place.
                    if (csEntity != null) currentValueLine = csEntity.VALUE;
                }

                int i = 0;
                foreach (string val in values)
                {
                    //если добавление элемента не превысит ограничение в MAX_VALUE_LENGTH, добавляем построчно
                    if ((currentValueLine + ";" + val).Length < MAX_VALUE_LENGTH)
                    {
                        if (String.IsNullOrEmpty(currentValueLine))
                        {
                            currentValueLine = val;
                            //если хранилище пусто, добавляем значение в первую запись
                            head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, currentValueLine, ownerKind, ownerId, ++ordernum);
                        }
                        else
                        {
                            //уже имеется подсчитанное значение в текущей строке, присоединяем и обновляем запись
                            currentValueLine = currentValueLine + ";" + val;
                            //обновляем запись                            
                            head.Execute("CUSTOM_STORAGE_Entity$UpdateValue", valueId, ordernum, currentValueLine);
                        }
                    }
                    //если добавление элемента превысит ограничение в MAX_VALUE_LENGTH,
                    //записываем текущий элемент в новую запись
                    else
                    {
                        // A value that does not fit starts a new row, and later values are joined
                        // onto it by the update branch.
                        currentValueLine = val;
                        head.Execute("CUSTOM_STORAGE_Entity$Added", valueId, currentValueLine, ownerKind, ownerId, ++ordernum);
                    }
                    i++;
                }

                EntityHelper.RegisterChanged(new CUSTOM_STORAGE_ID_Ref(valueId));

                if (newTran)
                    head.Commit();
            }
            catch
            {
                if (newTran)
                    head.Rollback();
                throw;
            }
        }

        #region Find by..

        /// <summary>
        /// Найти хранилища, выполнив указанную команду
        /// </summary>
        /// <param name="cmdId">идентификатор команды</param>
        /// <param name="args">параметры команды</param>
        private static List<CUSTOM_STORAGE_ID_Entity> FindBy(string cmdId, params object[] args)
        {
            List<EntityBase> values = new List<EntityBase>();
            DfaFillHelper generator = new DfaFillHelper(values, typeof(CUSTOM_STORAGE_Entity));
            WorkContext.Current.Head.Fill(
                cmdId,
                new TakeResult(generator.TakeResult),
                args);

            // Rows from the command are grouped into one entity per VALUE_ID, each with its rows
            // sorted by ORDERNUM, so the row order does not depend on the command's result order.
            List<CUSTOM_STORAGE_ID_Entity> res =
                values
                    .OfType<CUSTOM_STORAGE_Entity>()
                    .GroupBy(cs => cs.VALUE_ID)
                    .Select(csg =>
                    {
                        CUSTOM_STORAGE_ID_Entity en = new CUSTOM_STORAGE_ID_Entity { VALUE_ID = csg.Key };
                        en.CUSTOM_STORAGE_List.AddRange(csg.OrderBy(cs => cs.ORDERNUM));
                        return en;
                    })
                    .ToList();

            return res;
        }

        public static List<CUSTOM_STORAGE_ID_Entity> FindByID(string valueId)
        {
            return FindBy("CUSTOM_STORAGE$FindByID", valueId);
        }

        public static List<CUSTOM_STORAGE_ID_Entity> FindByID(string valueId, string value)
        {
            return FindBy("CUSTOM_STORAGE$FindByIDAndValue", valueId, value);
        }

        public static List<CUSTOM_STORAGE_ID_Entity> FindByOwner(int ownerKind, string ownerId)
        {
            return FindBy("CUSTOM_STORAGE$FindByOwner", ownerKind, ownerId);
        }
        #endregion //Find by..

        public const int MAX_VALUE_LENGTH = 2000;

        /// <summary>
        /// Shared zero-length array; callers must not rely on it for anything but reading.
        /// </summary>
        public static readonly string[] EmptyValue = new string[] { };
    }
    
    /// <summary>
    /// Класс работы с таблицей DOC_DEFAULT_VALUE
    /// </summary>
    public class DOC_DEFAULT_VALUE_Helper
    {
        private List<DOC_DEFAULT_VALUE_Entity> _values;

        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// </summary>
        /// <param name="values">значения по умолчанию</param>
        public DOC_DEFAULT_VALUE_Helper(List<DOC_DEFAULT_VALUE_Entity> values)
        {
            _values = values;
        }

        private T ParmAs<T>(string valueName)
        {
            // A missing setting is treated as an entry with a null VALUE, so nullable types return
            // null and other types get whatever ValueAsBool, ValueAsInt or ValueAsLong give for
            // null.
            DOC_DEFAULT_VALUE_Entity de = _values
                .Where(dv => dv.DEFAULT_ID == valueName)
                .DefaultIfEmpty(new DOC_DEFAULT_VALUE_Entity { DEFAULT_ID = valueName, VALUE = null })
                .First();

            // Only string, bool, int, long and their nullable forms are supported; any other type
            // throws, so a new property must use one of these.
            if (typeof(T) == typeof(string))
                return (T)(object)de.VALUE;
            else if (typeof(T) == typeof(bool))
                return (T)(object)de.ValueAsBool();
            else if (typeof(T) == typeof(bool?))
                return (T)(de.VALUE == null ? null : (object)de.ValueAsBool());
            else if (typeof(T) == typeof(int))
                return (T)(object)de.ValueAsInt();
            else if (typeof(T) == typeof(long))
                return (T)(object)de.ValueAsLong();
            else if (typeof(T) == typeof(int?))
                return (T)(de.VALUE == null ? null : (object)de.ValueAsInt());
            else if (typeof(T) == typeof(long?))
                return (T)(de.VALUE == null ? null : (object)de.ValueAsLong());

            throw AppTrace.Err(
                "Преобразование значения к данному типу не возможно. Тип: {0}", typeof(T).Name);
        }

        /// <summary>
        /// MAN 
        /// Получает значение ANNOTAT_M
        /// </summary>
        public bool ANNOTAT_M { get { return ParmAs<bool>("ANNOTAT_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение CONSISTS_M
        /// </summary>
        public bool CONSISTS_M { get { return ParmAs<bool>("CONSISTS_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение CORRESP_M
        /// </summary>
        public bool CORRESP_M { get { return ParmAs<bool>("CORRESP_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение DOCSIGN_M
        /// </summary>
        public bool DOCSIGN_M { get { return ParmAs<bool>("DOCSIGN_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение DOCWHO_M
        /// </summary>
        public bool DOCWHO_M { get { return ParmAs<bool>("DOCWHO_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение DOC_DATE_M
        /// </summary>
        public bool DOC_DATE_M { get { return ParmAs<bool>("DOC_DATE_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение FREE_NUM_M
        /// </summary>
        public bool FREE_NUM_M { get { return ParmAs<bool>("FREE_NUM_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение ISN_CABINET_REG_M
        /// </summary>
        public bool ISN_CABINET_REG_M { get { return ParmAs<bool>("ISN_CABINET_REG_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение ISN_CARD_REG_M
        /// </summary>
        public bool ISN_CARD_REG_M { get { return ParmAs<bool>("ISN_CARD_REG_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение ISN_DELIVERY_M
        /// </summary>
        public bool ISN_DELIVERY_M { get { return ParmAs<bool>("ISN_DELIVERY_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение ISN_PERSON_EXE_M
        /// </summary>
        public bool ISN_PERSON_EXE_M { get { return ParmAs<bool>("ISN_PERSON_EXE_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение SECURLEVEL_M
        /// </summary>
        public bool SECURLEVEL_M { get { return ParmAs<bool>("SECURLEVEL_M"); } }
        
        /// <summary>
        /// MAN 
        /// Получает значение SND_M
        /// </summary>
        public bool SND_M { get { return ParmAs<bool>("SND_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение SPECIMEN_M
        /// </summary>
        public bool SPECIMEN_M { get { return ParmAs<bool>("SPECIMEN_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение TERM_EXEC_M
        /// </summary>
        public bool TERM_EXEC_M { get { return ParmAs<bool>("TERM_EXEC_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение FILE_M
        /// </summary>
        public bool FILE_M { get { return ParmAs<bool>("FILE_M"); } }

        /// <summary>
        /// MAN 
        /// Получает значение RUB_M
        /// </summary>
        public bool RUB_M { get { return ParmAs<bool>("RUB_M"); } }		

        /// <summary>
        /// ANNOTAT 
        /// Получает значение 
        /// </summary>
        public string ANNOTAT { get { return ParmAs<string>("ANNOTAT"); } }

        /// <summary>
        /// CONTROL_STATE 
        /// Получает значение 
        /// </summary>
        public int? CONTROL_STATE { get { return ParmAs<int?>("CONTROL_STATE"); } }
		
        /// <summary>
        /// ISN_DELIVERY 
        /// Получает значение 
        /// </summary>
        public long? ISN_DELIVERY { get { return ParmAs<long?>("ISN_DELIVERY"); } }

        /// <summary>
        /// JOURNAL_ISN_LIST 
        /// Получает значение 
        /// </summary>
        public long? JOURNAL_ISN_LIST { get { return ParmAs<long?>("JOURNAL_ISN_LIST"); } }

        /// <summary>
        /// JOURNAL_ISN_NOMENC 
        /// Получает значение 
        /// </summary>
        public long? JOURNAL_ISN_NOMENC { get { return ParmAs<long?>("JOURNAL_ISN_NOMENC"); } }

        /// <summary>
        /// JOURNAL_NOMENC_PARM 
        /// Получает значение 
        /// </summary>
        public int? JOURNAL_NOMENC_PARM { get { return ParmAs<int?>("JOURNAL_NOMENC_PARM"); } }

        /// <summary>
        /// JOURNAL_PARM 
        /// Получает значение 
        /// </summary>
        public int? JOURNAL_PARM { get { return ParmAs<int?>("JOURNAL_PARM"); } }

        /// <summary>
        /// SECURLEVEL 
        /// Получает значение 
        /// </summary>
        public long? SECURLEVEL { get { return ParmAs<long?>("SECURLEVEL"); } }

        /// <summary>
        /// SEND_DEP_PARM 
        /// Получает значение 
        /// </summary>
        public int? SEND_DEP_PARM { get { return ParmAs<int?>("SEND_DEP_PARM"); } }
		
        /// <summary>
        /// SEND_ISN_LIST_DEP 
        /// Получает значение 
        /// </summary>
        public long? SEND_ISN_LIST_DEP { get { return ParmAs<long?>("SEND_ISN_LIST_DEP"); } }

        /// <summary>
        /// SEND_ISN_LIST_ORGANIZ 
        /// Получает значение 
        /// </summary>
        public long? SEND_ISN_LIST_ORGANIZ { get { return ParmAs<long?>("SEND_ISN_LIST_ORGANIZ"); } }

        /// <summary>
        /// SEND_MARKSEND 
        /// Получает значение 
        /// </summary>
        public bool SEND_MARKSEND { get { return ParmAs<bool>("SEND_MARKSEND"); } }		

        /// <summary>
        /// SEND_ISN_DELIVERY 
        /// Получает значение 
        /// </summary>
		public long? SEND_ISN_DELIVERY { get { return ParmAs<long?>("SEND_ISN_DELIVERY"); } }

        /// <summary>
        /// SEND_OUTER_MARKSEND 
        /// Получает значение 
        /// </summary>
        public bool SEND_OUTER_MARKSEND { get { return ParmAs<bool>("SEND_OUTER_MARKSEND"); } }		

        /// <summary>
        /// SEND_CB_SENDING_TYPE 
        /// Получает значение 
        /// </summary>
        public int? SEND_CB_SENDING_TYPE { get { return ParmAs<int?>("SEND_CB_SENDING_TYPE"); } }

        /// <summary>
        /// SIGN_ISN_LIST 
        /// Получает значение 
        /// </summary>
        public long? SIGN_ISN_LIST { get { return ParmAs<long?>("SIGN_ISN_LIST"); } }		

        /// <summary>
        /// EXE_ISN_LIST 
        /// Получает значение 
        /// </summary>
        public long? EXE_ISN_LIST { get { return ParmAs<long?>("EXE_ISN_LIST"); } }

        /// <summary>
        /// SPECIMEN 
        /// Получает значение 
        /// </summary>
        public string SPECIMEN { get { return ParmAs<string>("SPECIMEN"); } }

        /// <summary>
        /// TERM_EXEC 
        /// Получает значение 
        /// </summary>
        public int? TERM_EXEC { get { return ParmAs<int?>("TERM_EXEC"); } }	
        
        /// <summary>
        /// TERM_EXEC_TYPE 
        /// Получает значение 
        /// </summary>
        public int? TERM_EXEC_TYPE { get { return ParmAs<int?>("TERM_EXEC_TYPE"); } }
		
        /// <summary>
        /// WHO_ISN_LIST 
        /// Получает значение 
        /// </summary>
        public long? WHO_ISN_LIST { get { return ParmAs<long?>("WHO_ISN_LIST"); } }
		
        /// <summary>
        /// FILE 
        /// Получает значение 
        /// </summary>
        public long? FILE { get { return ParmAs<long?>("FILE"); } }
		
        /// <summary>
        /// CONSISTS 
        /// Получает значение 
        /// </summary>
        public string CONSISTS { get { return ParmAs<string>("CONSISTS"); } }

        /// <summary>
        /// NOTE 
        /// Получает значение 
        /// </summary>
        public string NOTE { get { return ParmAs<string>("NOTE"); } }
		
        /// <summary>
        /// RUBRIC_LIST 
        /// Получает значение 
        /// </summary>
        public long? RUBRIC_LIST { get { return ParmAs<long?>("RUBRIC_LIST"); } }

        /// <summary>
        /// SECURLEVEL_FILE 
        /// Получает значение 
        /// </summary>
        public long? SECURLEVEL_FILE { get { return ParmAs<long?>("SECURLEVEL_FILE"); } }

        #region REF_FILE_ACCESS_LIST_MAN
        /// <summary>
        /// REF_FILE_ACCESS 
        /// Получает значение 
        /// </summary>
        public long? REF_FILE_ACCESS_LIST { get { return ParmAs<long?>("REF_FILE_ACCESS_LIST"); } }
        #endregion //REF_FILE_ACCESS_LIST_MAN

        #region REGOUT_SEND_W

        /// <summary>
        /// FORWARD_ISN_LIST_DEP_W
        /// Получает значение 
        /// </summary>
        public long? FORWARD_ISN_LIST_DEP_W { get { return ParmAs<long?>("FORWARD_ISN_LIST_DEP_W"); } }

        /// <summary>
        /// FORWARD_SIGN_W 
        /// Получает значение 
        /// </summary>
        public bool FORWARD_SIGN_W { get { return ParmAs<bool>("FORWARD_SIGN_W"); } }

        /// <summary>
        /// FORWARD_EXEC_W 
        /// Получает значение 
        /// </summary>
        public bool FORWARD_EXEC_W { get { return ParmAs<bool>("FORWARD_EXEC_W"); } }

        /// <summary>
        /// FORWARD_WHO_W 
        /// Получает значение 
        /// </summary>
        public bool FORWARD_WHO_W { get { return ParmAs<bool>("FORWARD_WHO_W"); } }

        /// <summary>
        /// FORWARD_WHO_EMPTY_W 
        /// Получает значение 
        /// </summary>
        public long? FORWARD_WHO_EMPTY_W { get { return ParmAs<long?>("FORWARD_WHO_EMPTY_W"); } }

        /// <summary>
        /// FORWARD_WHERE_REDIRECTION_W 
        /// Получает значение 
        /// </summary>
        public long? FORWARD_WHERE_REDIRECTION_W { get { return ParmAs<long?>("FORWARD_WHERE_REDIRECTION_W"); } }

        /// <summary>
        /// FORWARD_WHO_REDIRECTION_W 
        /// Получает значение 
        /// </summary>
        public long? FORWARD_WHO_REDIRECTION_W { get { return ParmAs<long?>("FORWARD_WHO_REDIRECTION_W"); } }

        /// <summary>
        /// ISN_CARD_REG_FORWARD_W 
        /// Получает значение 
        /// </summary>
        public bool ISN_CARD_REG_FORWARD_W { get { return ParmAs<bool>("ISN_CARD_REG_FORWARD_W"); } }

        /// <summary>
        /// ISN_CARD_REG_CURR_W 
        /// Получает значение 
        /// </summary>
        public bool ISN_CARD_REG_CURR_W { get { return ParmAs<bool>("ISN_CARD_REG_CURR_W"); } }

        /// <summary>
        /// ISN_CARD_REG_W 
        /// Получает значение 
        /// </summary>
        public long? ISN_CARD_REG_W { get { return ParmAs<long?>("ISN_CARD_REG_W"); } }

        /// <summary>
        /// ISN_CABINET_REG_CURR_W 
        /// Получает значение 
        /// </summary>
        public bool ISN_CABINET_REG_CURR_W { get { return ParmAs<bool>("ISN_CABINET_REG_CURR_W"); } }

        /// <summary>
        /// ISN_CABINET_REG_W 
        /// Получает значение 
        /// </summary>
        public long ISN_CABINET_REG_W { get { return ParmAs<long>("ISN_CABINET_REG_W"); } }

        /// <summary>
        /// CARD_ISN_W 
        /// Получает значение 
        /// </summary>
        public long? CARD_ISN_W { get { return ParmAs<long?>("CARD_ISN_W"); } }

        /// <summary>
        /// CARD_WHO_W 
        /// Получает значение 
        /// </summary>
        public bool CARD_WHO_W { get { return ParmAs<bool>("CARD_WHO_W"); } }

        /// <summary>
        /// CARD_SIGN_W 
        /// Получает значение 
        /// </summary>
        public bool CARD_SIGN_W { get { return ParmAs<bool>("CARD_SIGN_W"); } }

        /// <summary>
        /// CARD_EXEC_W 
        /// Получает значение 
        /// </summary>
        public bool CARD_EXEC_W { get { return ParmAs<bool>("CARD_EXEC_W"); } }

        /// <summary>
        /// CARD_VISA_W 
        /// Получает значение 
        /// </summary>
        public bool CARD_VISA_W { get { return ParmAs<bool>("CARD_VISA_W"); } }

        /// <summary>
        /// TERM_EXEC_W 
        /// Получает значение 
        /// </summary>
        public int? TERM_EXEC_W { get { return ParmAs<int?>("TERM_EXEC_W"); } }

		/// <summary>
		/// JOURNAL_PARM_W
		/// Получает значение 
		/// </summary>
		public int JOURNAL_PARM_W { get { return ParmAs<int>("JOURNAL_PARM_W"); } }
		
        /// <summary>
        /// JOURNAL_ISN_LIST_W 
        /// Получает значение 
        /// </summary>
        public long? JOURNAL_ISN_LIST_W { get { return ParmAs<long?>("JOURNAL_ISN_LIST_W"); } }

		/// <summary>
		/// JOURNAL_FROM_WHO_W
		/// Получает значение 
		/// </summary>
		public bool JOURNAL_FROM_WHO_W { get { return ParmAs<bool>("JOURNAL_FROM_WHO_W"); } }

        /// <summary>
        /// JOURNAL_WHO_EMPTY_W 
        /// Получает значение 
        /// </summary>
		public long? JOURNAL_WHO_EMPTY_W { get { return ParmAs<long?>("JOURNAL_WHO_EMPTY_W"); } }

        /// <summary>
        /// JOURNAL_WHERE_REDIRECTION_W 
        /// Получает значение 
        /// </summary>
		public long? JOURNAL_WHERE_REDIRECTION_W { get { return ParmAs<long?>("JOURNAL_WHERE_REDIRECTION_W"); } }
		
        /// <summary>
        /// JOURNAL_WHO_REDIRECTION_W 
        /// Получает значение 
        /// </summary>
		public long? JOURNAL_WHO_REDIRECTION_W { get { return ParmAs<long?>("JOURNAL_WHO_REDIRECTION_W"); } }
		
        /// <summary>
        /// JOURNAL_FROM_FORWARD_W 
        /// Получает значение 
        /// </summary>
		public bool JOURNAL_FROM_FORWARD_W { get { return ParmAs<bool>("JOURNAL_FROM_FORWARD_W"); } }
		
        /// <summary>
        /// JOURNAL_ISN_NOMENC_W 
        /// Получает значение 
        /// </summary>
		public long? JOURNAL_ISN_NOMENC_W { get { return ParmAs<long?>("JOURNAL_ISN_NOMENC_W"); } }
		
        /// <summary>
        /// JOURNAL_NOMENC_PARM_W 
        /// Получает значение 
        /// </summary>
		public int JOURNAL_NOMENC_PARM_W { get { return ParmAs<int>("JOURNAL_NOMENC_PARM_W"); } }
		
        /// <summary>
        /// FOLDER2_DEST_W 
        /// Получает значение 
        /// </summary>
		public bool FOLDER2_DEST_W { get { return ParmAs<bool>("FOLDER2_DEST_W"); } }
		
        /// <summary>
        /// FOLDER6_DEST_W 
        /// Получает значение 
        /// </summary>
		public bool FOLDER6_DEST_W { get { return ParmAs<bool>("FOLDER6_DEST_W"); } }
			
        #endregion //REGOUT_SEND_W
	}
}

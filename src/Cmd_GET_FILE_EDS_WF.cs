using System;
using System.Collections.Generic;
using Briraria.Delo.Common;
using System.IO;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Класс, который обрабатывает команду Briraria.Delo96.Api/GET_FILE_EDS_WF.
    /// </summary>
    internal class Cmd_GET_FILE_EDS_WF : IClrCmd
    {
        /// <summary>
        /// Реализация команды выполняется через интерфейс IClrCmd.
        /// Этот метод должен быть описан в проекте БД следующим образом:
        /// <code>
        /// create procedure EOSDEV.GET_FILE_EDS_WF(@aISN_REF_FILE_EDS int, @aFilename nvarchar(512))
        /// as
        /// external name API.Cmd_GET_FILE_EDS_WF.Execute
        /// </code>
        /// </summary>
        /// <param name="head">
        /// Соединение с БД, для которой выполняется команда.
        /// В системе может быть открыто только одно соединение 
        /// и именно оно заведомо переедет сюда как <c>head</c>.
        /// </param>
        /// <param name="args">
        /// Аргументы команды. Структура аргументов SP не меняется.
        /// (коды аргументов см. ниже описание CmdArgs)
        /// </param>
        /// <returns>
        /// На момент завершения метода файлы выгрузки обязаны уже быть созданы!
        /// В случае ошибки следует кидать исключение. Если все хорошо -
        /// рекомендуется возвращать 1 - следует делать коммит транзакции 
        /// или ROLLBACK в противном случае.
        /// </returns>
        public int Execute(IHead head, IDictionary<string, object> args)
        {
            // The command only runs on the connection that WorkContext holds as current.
            if (head == null || head != WorkContext.Current.Head)
                throw AppTrace.Err("Метод Cmd_SAVE_FILE_EDS_WF.Execute вызван без открытого текущего соединения с БД.");

            int aISN_REF_FILE_EDS = (int)args["aISN_REF_FILE_EDS"];
            // File.WriteAllBytes creates or overwrites aFilename. A null or DBNull result throws
            // before the file is touched, and the fetched value must be a byte array.
            string aFilename = (string)args["aFilename"];
            // Запрашиваем данные их базы данных
            object scalar = head.FetchScalar("GET_EDS_DATA", aISN_REF_FILE_EDS);
            // Проверяем их наличие
            if (scalar == null || scalar is DBNull)
                throw AppTrace.Err("В БД отсутствует ЭЦП для заданного идентификатора: {0}.", aISN_REF_FILE_EDS);
            // Сохраняем в файл
            File.WriteAllBytes(aFilename, (byte[])scalar);
            // This returns 1 after the file is written; no transaction is opened here.
            return 1;
        }
    }
}

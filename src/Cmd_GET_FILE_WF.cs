using System.Collections.Generic;
using Briraria.Delo.Common;
using System.IO;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Класс, который обрабатывает команду Briraria.Delo96.Api/GET_FILE_WF.
    /// </summary>
    internal class Cmd_GET_FILE_WF : IClrCmd
    {
        /// <summary>
        /// Реализация команды выполняется через интерфейс IClrCmd.
        /// Этот метод должен быть описан в проекте БД следующим образом:
        /// <code>
        /// create procedure EOSDEV.GET_FILE_WF (@aISN_REF_FILE int, @aFilename nvarchar(512))
        /// as
        /// external name API.Cmd_GET_FILE_WF.Execute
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
        /// Возвращается всегда ноль, что соответствует OK.
        /// </returns>
        public int Execute(IHead head, IDictionary<string, object> args)
        {
            // The command only runs on the connection that WorkContext holds as current.
            if (head == null || head != WorkContext.Current.Head)
                throw AppTrace.Err("Метод Cmd_SAVE_FILE_WF.Execute вызван без открытого текущего соединения с БД.");

            int aISN_REF_FILE = (int)args["aISN_REF_FILE"];
            string aFilename = (string)args["aFilename"];

            // FileMode.CreateNew throws if aFilename already exists, so an existing file is never
            // overwritten. The using block closes the stream even if OpenFile throws, but a partly
            // written file stays on disk.
            using (var outFile = File.Open(aFilename, FileMode.CreateNew))
            {
                RefFileHelper.OpenFile(new REF_FILE_Ref(aISN_REF_FILE), outFile);
            }

            // This returns 0, whereas Cmd_GET_FILE_EDS_WF returns 1.
            return 0;
        }
    }
}

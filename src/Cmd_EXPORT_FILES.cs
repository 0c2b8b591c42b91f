using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Класс, который обрабатывает команду Briraria.Delo96.Api/EXPORT_FILE.
    /// </summary>
    /// <remarks>
    /// Этот аргумент появился только в DELO 9.6 и вряд ли сможет
    /// работать в версиях БД предыдущих поколений.
    /// </remarks>
    internal class Cmd_EXPORT_FILES : IClrCmd
    {
        /// <summary>
        /// Реализация команды выполняется через интерфейс IClrCmd.
        /// Этот метод должен быть описан в проекте БД следующим образом:
        /// <code>
        /// create procedure EOSDEV.EXPORT_FILES(@aExportDir nvarchar(512) = N'', @aExportInfo xml)
        /// as
        /// external name API.Cmd_EXPORT_FILE.Execute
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
                throw AppTrace.Err("Метод Cmd_EXPORT_FILE.Execute вызван без открытого текущего соединения с БД.");
            string aExportDir = (string)args["aExportDir"];
            // aExportInfo must already arrive as an ExportInfo object; any other value, such as
            // raw text, fails the cast.
            Briraria.Delo.XSD.ExportInfo aExportInfo = (Briraria.Delo.XSD.ExportInfo)args["aExportInfo"];
            // The third argument is the export version, the same slot that Cmd_EXPORT_OBJECTS
            // fills from aExportVersion.
            ExportBuilder builder = new ExportBuilder(aExportInfo, "Export.xml", int.MaxValue);
            // File contents are exported before Save, the same order Cmd_EXPORT_OBJECTS uses.
            builder.ExportFileContents(aExportDir);
            builder.Save(aExportDir);

            // This returns 1 on success; no transaction is opened here.
            return 1;
        }
    }
}

using System;
using System.Collections.Generic;
using Briraria.Delo.Common;
using System.IO;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Класс, который обрабатывает команду Briraria.Delo96.Api/SAVE_FILE_WF.
    /// </summary>
    /// <remarks>
    /// Тонкости: аргумент aFilename позволяет указать полное имя файла, 
    /// из которого во временное хранилище следует будет грузить сканированное 
    /// тело документа, обрабатываемого этой командой.
    /// </remarks>
    internal class Cmd_SAVE_FILE_WF : IClrCmd
    {
        /// <summary>
        /// Реализация команды выполняется через интерфейс IClrCmd.
        /// Этот метод должен быть описан в проекте БД следующим образом:
        /// <code>
        /// create procedure EOSDEV.SAVE_FILE_WF (
        ///   @action int,
        ///		@aISN_REF_FILE int out, 
        ///		@aISN_RC int = null,
        ///		@aKind_Doc int,
        ///		@aFileExt nvarchar(100),
        ///		@aDescription nvarchar(100) = N'',
        ///		@aCategory int = null,
        ///		@aSecur int,
        ///		@aLockFlag bit,
        ///		@aFilename nvarchar(512) = N'',
        ///		@aFileSize int = null,
        ///		@aGR_Storage nvarchar(15)=null) --Код группы хранения
        /// as
        /// external name RegressionTests.[Briraria.Delo96.Api.Cmd_SAVE_FILE_WF].Execute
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
        /// 
        /// РЕД. ДОПОЛНЕНИЕ ОТ 17/01/2017
        /// Ключи для словаря core-аргументов команды:
        /// action, 
        /// aISN_REF_FILE, 
        /// aISN_RC, 
        /// aKind_Doc, 
        /// aFileExt, 
        /// aDescription, 
        /// aCategory, 
        /// aSecur, 
        /// aLockFlag, 
        /// aFilename, 
        /// aFileSize, 
        /// aGR_Storage
        /// </param>
        /// <returns>
        /// В случае ошибки следует кидать исключение. Если все хорошо -
        /// рекомендуется возвращать 1 - следует делать коммит транзакции 
        /// или ROLLBACK в противном случае.
        /// </returns>
        public int Execute(IHead head, IDictionary<string, object> args)
        {
            if (head == null || head != WorkContext.Current.Head)
                throw AppTrace.Err("Метод Cmd_SAVE_FILE_WF.Execute вызван без открытого текущего соединения с БД.");

            // If the caller already holds a transaction, the command joins it and leaves commit
            // and rollback to the caller. It only begins, commits and rolls back a transaction of
            // its own.
            bool inTransaction = head.InDbTran;
            string aFilename = null;
            FileStream inFile = null;
            int? aFileSize = null;

            int action = (int)args["action"];
            // Only actions 1 and 2 read content from aFilename. Other actions send no content and
            // a null file size.
            bool loadFileUsingClrApi = (action == 1 ||
                                        action == 2);

            if (!inTransaction) head.BeginDbTran();
            try
            {
                if (loadFileUsingClrApi)
                {
                    aFilename = (string)args["aFilename"];
                    // The file is opened read-only with FileShare.Read. It stays open until
                    // finally, because LoadFile reads it after SAVE_FILE has run.
                    inFile = File.Open(aFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                    aFileSize = RefFileHelper.CalculateRefFileSize(inFile.Length);
                }
                //расширение файла
                string fileExt = Path.GetExtension(aFilename);
                // For other actions aFilename stays null, so Path.GetExtension returns null and
                // fileExt is null. For example, ".pdf" becomes "pdf".
                if (!string.IsNullOrEmpty(fileExt))
                    fileExt = fileExt.Substring(1);

                // 3-й аргумент: наличие? - т.е. 
                // если словарь аргументов не содержит запрашиваемого ключа, 
                // возвращает false.
                object aFileAccessDues = null;
                // aFileAccessDues is optional; when the key is absent it stays null and is passed
                // on as null.
                args.TryGetValue("aFileAccessDues", out aFileAccessDues);

                // Новый набор аргументов для вызова SAVE_FILE.
                // ! Сохранил имена старых ключей.
                CmdArguments saveFileArgs = new CmdArguments(
                    "action", args["action"],
                    "aISN_REF_FILE", args["aISN_REF_FILE"],
                    "aISN_RC", args["aISN_RC"],
                    "aKind_Doc", args["aKind_Doc"],
                    "aFileExt", loadFileUsingClrApi || !args.ContainsKey("aFileExt") ? fileExt : args["aFileExt"],
                    "aDescription", args["aDescription"],
                    "aCategory", args["aCategory"],
                    "aSecur", args["aSecur"],
                    "aLockFlag", args["aLockFlag"],
                    "aFileSize", aFileSize,
                    "aGR_Storage", null,
                    "aFileAccessDues",(string) aFileAccessDues);
                //выполнение команды Briraria.Delo.API/SAVE_FILE
                head.Execute("SAVE_FILE", saveFileArgs);

                // SAVE_FILE hands the file id back through saveFileArgs, and it is copied into
                // args so the caller's out parameter sees it. Convert.ToInt32 turns a null value
                // into 0.
                int aISN_REF_FILE = Convert.ToInt32(saveFileArgs["aISN_REF_FILE"]);
                args["aISN_REF_FILE"] = aISN_REF_FILE;
                //для нового файла или для обновления файла сохраняем файл в БД
                if (loadFileUsingClrApi)
                {
                    // The content is loaded only after SAVE_FILE, since loading needs the id that
                    // SAVE_FILE returns.
                    RefFileHelper.LoadFile(new REF_FILE_Ref(aISN_REF_FILE), inFile);
                }

                // The command commits only a transaction it began itself.
                if (!inTransaction) head.Commit();
            }
            catch
            {
                if (!inTransaction) head.Rollback();
                throw;
            }
            finally
            {
                // The input file is closed on success and on failure alike.
                if (inFile != null)
                    inFile.Close();
            }
            // This always returns 0 when it returns; failures reach the caller as exceptions.
            return 0;
        }
    }
}

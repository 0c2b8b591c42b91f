using System;
using System.Collections.Generic;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Класс, который обрабатывает команду Briraria.Delo96.Api/ADD_SEV_REPORT.
    /// </summary>
	/// <remarks>
	/// В текущей реализации адресатом не может быть должностное лицо, 
	/// заполнение доверителя не предусмотрено, эти аргументы не используются.
	/// </remarks>
	/// 
    internal class Cmd_ADD_SEV_REPORT : IClrCmd
    {
        /// <summary>
        /// Реализация команды выполняется через интерфейс IClrCmd.
        /// Этот метод должен быть описан в проекте БД следующим образом:
        /// <code>
        /// create procedure EOSDEV.ADD_SEV_REPORT(
        ///		 @ISN_DOC int -- Идентификатор редактируемого документа
        ///		,@DUE_ORGANIZ nvarchar(10) -- Адресат.
        ///		,@ISN_REPORT_EVENT int  -- Способ доставки. \BRIRARIA\Справочники\Справочники\Документы\Способы доставки о доставке (см. SHORTNAME = IS_ACQUITTED)
        ///		,@RETURN_ID nvarchar(255) -- 
        ///		,@EVENT_DATE datetime = null -- 
        ///		,@INFO nvarchar(1024) = N''  -- 
        ///		,@ISN_RESOLUTION int = null -- Резолюция
        ///		 )
        ///	as
        ///	external name API.Cmd_ADD_SEV_REPORT.Execute
        /// </code>
        /// <code>
        /// Создаваемый элемент коллекции
        /// (SEV_REPORT b)
        ///-- [Idaa03XPmM0EB4l3l95x077172384416640]
        ///ISN_REPORT_TYPE     int 4
        ///B.ISN_INCOMING_DOC  int 4
        ///+B.ISN_REPORT_EVENT int 4
        ///B.ISN_AUTHOR        int 4
        ///B.ISN_CONTRACT      int 4
        ///-- !!! В одном из этих последних двух полей - id корр-та; в каком именно  - зависит от его типа. 
        ///B.ISN_NONSTAND      int 4   >0 <---> DUE_DEPART в DOC_ACCESS 
        ///B.ISN_ORGANIZ       int 4   >0 <---> DUE_ORGANIZ в DOC_ACCESS
        ///B.ISN_REPORT_TASK   int 4
        ///B.RETURN_UID        uid     
        ///B.RETURN_ID         nvarchar(255)
        ///+B.EVENT_DATE        datetime
        ///+B.INFO              nvarchar(1024)
        ///-- B.AUTHOR         lnvarchar(50) - ФИО должностного лица, участвующего в событии. ??? Не заполняется команадми ADD_SEV_REPORT.
        ///--B.CONTRACTOR_TYPE nvarchar(50) - Тип доверителя.??? Не заполняется команадми ADD_SEV_REPORT.
        ///--B.CONTRACTOR      nvarchar(50) - Доверитель (ФИО или организация).??? Не заполняется команадми ADD_SEV_REPORT.
        ///+B.ISN_RESOLUTION    int.     4   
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
            // The command only runs on the connection that WorkContext holds as current. A null or
            // different head is rejected before any argument is read.
            if (head == null || head != WorkContext.Current.Head)
                throw AppTrace.Err("Метод Cmd_ADD_SEV_REPORT.Execute вызван без открытого текущего соединения с БД.");

            // These are direct unboxing casts, so a missing key throws. A DBNull or wrongly typed
            // value also throws; the nullable casts accept only null or the exact type.
            int isn_doc = (int)args["ISN_DOC"];
			string dueOrganiz = (string)args["DUE_ORGANIZ"];
			int isnReportEvent = (int)args["ISN_REPORT_EVENT"];
			string returnId = (string)args["RETURN_ID"];
			DateTime? eventDate = (DateTime?)args["EVENT_DATE"];
			string info = (string)args["INFO"];
			int? isnResolution = (int?)args["ISN_RESOLUTION"];

            IHead head1 = WorkContext.Current.Head;
            // Loading the document, appending the report and saving all run in one transaction. A
            // missing document or organization therefore leaves nothing written.
            head1.BeginDbTran();
            try
            {
                // Создаем вспомогательный объект для загрузки и сохранения документа
                DOC_RC_Entity doc = EntityHelper.LoadForEdit(new DOC_RC_Ref(isn_doc));
                if (doc == null)
                    throw AppTrace.Err("Документ не найден (ISN_DOC = {0})", isn_doc);
                DOC_RC_Helper helper = new DOC_RC_Helper()
                {
                    ViewContext = DOC_RCSaveContext.Current,
                    Changes = new Changes(),
                    DocRc = doc
                };
                helper.Changes.Put(helper.DocRc);

                // Получаем организацию-адресата.
                ORGANIZ_CL_Entity organiz = EntityHelper.Load(new ORGANIZ_CL_Ref(dueOrganiz));
                // If DUE_ORGANIZ matches no organization, the command aborts before any report is
                // appended.
                if (organiz == null)
                    throw AppTrace.Err("Организация не найдена (DUE_ORGANIZ = {0})", dueOrganiz);

				// Создаем новую отметку.
				SEV_REPORT_Entity meta = helper.Append_SEV_REPORT((ORGANIZ_CL_Ref)organiz.Ref);
				meta.ISN_REPORT_EVENT = isnReportEvent;
				meta.RETURN_ID = returnId;
				// A missing EVENT_DATE defaults to the server's local time at execution, not UTC.
				meta.EVENT_DATE = eventDate ?? DateTime.Now;
				// A null INFO is stored as an empty string, never as null.
				meta.INFO = info ?? string.Empty;
				// ISN_RESOLUTION stays null when it is not supplied.
				meta.ISN_RESOLUTION = isnResolution;
				helper.Changes.Save();
                head1.Commit();
            }
            catch
            {
                // The bare throw after the rollback keeps the original exception and its stack
                // trace for the caller.
                head1.Rollback();
                throw;
            }

            // This always returns 0 when it returns; failures reach the caller only as exceptions.
            return 0;
        }
    }


}

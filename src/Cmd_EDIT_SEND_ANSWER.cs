using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.Update;

namespace Briraria.Delo96.Api
{
	/// <summary>
	/// Класс, который обрабатывает команду Briraria.Delo96.Api/EDIT_SEND_ANSWER.
	/// Команда меняет сведения об исполнении блока корреспондентов.
	/// </summary>
	internal class Cmd_EDIT_SEND_ANSWER : IClrCmd
	{
		/// <summary>
		/// Реализация команды выполняется через интерфейс IClrCmd.
		/// Этот метод должен быть описан в проекте БД следующим образом:
		/// <code>
		/// create procedure EOSDEV.EDIT_SEND_ANSWER(
		///		 @ISN_DOC int /* Идентификатор редактируемого документа */
		///		,@ISN_REF_SEND int /* Идентификатор блока, в котором требуется отметить исполнение */
		///	    ,@ANSWER int -- Состояние квитка.
		///         
		///          -- 0	Нет квитка	Ответ не требуется
		///			-1	Требуется	Ответ на квиток не прислан
		///			-2	Получен
		///			-3	Переадресован
		///			-4	Не прислан
		///		,@ANSWER_DATE datetime = null — дата и время, когда был прислан квиток
		///     ,@DOC_REG_NUMBER nvarchar(50) = N''   -- 
		///     ,@DOC_REG_DATE datetime = null -- 
		///		 )
		///	as
		///	external name RegressionTests.[Briraria.Delo96.Api.Cmd_EDIT_SEND_ANSWER].Execute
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
				throw AppTrace.Err("Метод Cmd_EDIT_SEND_ANSWER.Execute вызван без открытого текущего соединения с БД.");

			int isn_doc = (int)args["ISN_DOC"];
			int isnRefSend = (int)args["ISN_REF_SEND"];
			int answer = (int)args["ANSWER"];
			// These nullable casts accept null or a value of the exact type; a DBNull fails the
			// cast.
			DateTime? answerDate = (DateTime?)args["ANSWER_DATE"];
			string docRegNumber = (string)args["DOC_REG_NUMBER"];
			DateTime? docRegDate = (DateTime?)args["DOC_REG_DATE"];

			IHead h = WorkContext.Current.Head;
			// The lookup, the edit and the save share one transaction, which is rolled back on any
			// exception.
			h.BeginDbTran();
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

				// Проверяем наличие блока корреспондента.
				REF_SEND_Entity sendEnity = helper.DocRc.REF_SEND_List.FirstOrDefault(s => s.ISN_REF_SEND == isnRefSend);
				// The block must belong to this document's REF_SEND_List. An id from another
				// document is not found here and aborts the command.
				if (sendEnity == null)
					throw AppTrace.Err("В документе № {0} от {1} не найден адресат (ISN_REF_SEND = {2})", helper.DocRc.FREE_NUM, helper.DocRc.DOC_DATE, isnRefSend);

				// Отмечаем реквизиты
				sendEnity.ANSWER = answer;
				// Seconds and milliseconds are subtracted, so the answer time keeps only hours and
				// minutes. For example, 14:35:47.250 becomes 14:35:00.
				sendEnity.ANSWER_DATE = (answerDate.HasValue) ? (DateTime?) answerDate.Value.AddSeconds(-answerDate.Value.Second).AddMilliseconds(-answerDate.Value.Millisecond) : null;
				// A null registration number is stored as an empty string.
				sendEnity.REG_N = docRegNumber ?? string.Empty;
				// Only the date part of REG_DATE is kept, with the time of day cut to midnight;
				// null stays null.
				sendEnity.REG_DATE = (docRegDate.HasValue) ? docRegDate.Value.Date : (DateTime?)null;
				helper.Changes.Save();
				h.Commit();
			}
			catch
			{
				h.Rollback();
				throw;
			}

			return 0;
		}
	}
}

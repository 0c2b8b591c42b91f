using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Тучка-Сведения об обращ. граждан:3.0 - помощник
	/// </summary>
	public static class SstuHelper
	{
		#region  SSTU Const

		/// <summary>
		/// СС - Статус
		/// </summary>
		public const string SSTU_STATUS = "BRIRARIA_SSTU_STATUS";
		/// <summary>
		/// СС - В Минкомсвязь необходимо направить
		/// </summary>
		public const string SSTU_NEED_REPORT = "BRIRARIA_SSTU_NEED_REPORT";
		/// <summary>
		/// СС - Пункт решения
		/// </summary>
		public const string SSTU_ITEM = "BRIRARIA_SSTU_ITEM";
		/// <summary>
		/// СС - Наименование организации
		/// </summary>
		public const string SSTU_ORGANIZ = "BRIRARIA_SSTU_ORGANIZ";
		/// <summary>
		/// СС - Совершенные действия
		/// </summary>
		public const string SSTU_ACTIONS = "BRIRARIA_SSTU_ACTIONS";
		/// <summary>
		/// СС - Не поступил ответ
		/// </summary>
		public const string SSTU_NO_REPLY = "BRIRARIA_SSTU_NO_REPLY";
		/// <summary>
		/// СС - Реквизиты направленного сообщения
		/// </summary>
		public const string SSTU_SEND_REPORT = "BRIRARIA_SSTU_SEND_REPORT";
		/// <summary>
		/// СС - Корпоративные обращения
		/// </summary>
		public const string SSTU_BATCH = "BRIRARIA_SSTU_BATCH";
		/// <summary>
		/// СС - Связанные документы ответов
		/// </summary>
		public const string SSTU_LINK = "BRIRARIA_SSTU_LINK";

		#endregion

		/// <summary>
		/// Ленивый список реквизитов
		/// </summary>
		public static string[] SstuArNames
			=> _SstuArNames.Value;

		/// <summary>
		/// Ленивый список реквизитов
		/// </summary>
		public static string[] SstuNeededArNames
			=> _SstuNeededArNames.Value;


		/// <summary>
		/// Признак, что устройство имеет все реквизиты Сведений об обращ. граждан:3.0(для рубрик которые подойдут под AbstractDataSstu)
		/// </summary>
		public static bool IsSstuAllAr(DOCGROUP_CL_Entity docGroup)
		{
			var arRubNames = ClassifHelper.GetRubricARDescriptList(docGroup)
				.Select(a => a.API_NAME)
				.ToList();
			// True only when every name in SstuArNames is present among the rubric's attribute API
			// names.
			return SstuArNames.All(a => arRubNames.Contains(a));
		}

		/// <summary>
		/// Признак, что документ может иметь минимальное представиние Сведений об обращ. граждан:3.0
		/// </summary>
		public static bool IsSstuNeededAr(DOCGROUP_CL_Entity docGroup)
		{
			var arRubNames = ClassifHelper.GetRubricARDescriptList(docGroup)
				.Select(a => a.API_NAME)
				.ToList();
			// Checks only status, item and need-report, the minimum set.
			return SstuNeededArNames.All(a => arRubNames.Contains(a));
		}

		/// <summary>
		/// Try to Get Sstu ExchangeShot based on ar values
		/// </summary>
		public static SSTU_DECISION_HISTORY_Entity GetSstuShot(REF_RUBRIC_Entity rub, AR_RUBRIC_VALUE_Entity ar)
		{
			// Without both the rubric and its values there is no history record to build.
			if (rub == null || ar == null) { return null; }
			object val = null;
			string organiz = ar.TryGetValue(SSTU_ORGANIZ, out val) ? (string)val : null;
			// An empty organisation name is treated as null, so the lookup and any new record
			// match on "no organisation".
			if (string.IsNullOrEmpty(organiz)) { organiz = null; }
			SSTU_DECISION_HISTORY_Entity result = null;
			// A stored record is searched for only if the rubric or its values already exist; for
			// two freshly created ones a new record is always built.
			if (rub._State != EntityStateEnum.Created || ar._State != EntityStateEnum.Created)
			{
				var query = new Query<SSTU_DECISION_HISTORY_Entity>(Briraria.Delo.Common.LoadMode.ForList);
				query.SetCriterion(e => e.ISN_DOC, rub.ISN_REF_DOC);
				query.SetCriterion(e => e.ISN_REF_RUBRIC, rub.ISN_REF_RUBRIC);
				// A record is matched by document, rubric and organisation name together, so each
				// organisation keeps its own history row.
				query.TextCriterion(e => e.BRIRARIA_SSTU_ORGANIZ, organiz, true);
				result = Briraria.Delo.Common.EntityHelper.Search(query).FirstOrDefault();
			}
			if (result == null)
			{
				result = EntityUpdateHelper.CreateEmpty<SSTU_DECISION_HISTORY_Entity>();
				result.ISN_DOC = rub.ISN_REF_DOC;
				result.ISN_REF_RUBRIC = rub.ISN_REF_RUBRIC;
				result.BRIRARIA_SSTU_ORGANIZ = organiz;
			}
			else
			{
				// The found record is marked as existing so that saving updates it instead of
				// inserting it.
				result._State = EntityStateEnum.Existed;
			}
			// Status, item and need-report are read by indexer without TryGetValue, so they are
			// expected on every rubric passed here.
			result.BRIRARIA_SSTU_STATUS = (string)ar[SSTU_STATUS];
			result.BRIRARIA_SSTU_ITEM = (int?)ar[SSTU_ITEM];
			result.BRIRARIA_SSTU_NEED_REPORT = (int?)ar[SSTU_NEED_REPORT];
			val = null; result.BRIRARIA_SSTU_ACTIONS = ar.TryGetValue(SSTU_ACTIONS, out val) ? (int?)val : null;
			val = null; result.BRIRARIA_SSTU_BATCH = ar.TryGetValue(SSTU_BATCH, out val) ? (string)val : null;
			val = null; result.BRIRARIA_SSTU_LINK = ar.TryGetValue(SSTU_LINK, out val) ? (string)val : null;
			val = null; result.BRIRARIA_SSTU_NO_REPLY = ar.TryGetValue(SSTU_NO_REPLY, out val) ? (DateTime?)val : null;
			val = null; result.BRIRARIA_SSTU_SEND_REPORT = ar.TryGetValue(SSTU_SEND_REPORT, out val) ? (string)val : null;
			// Transfer fields are kept only for this exact status text; any other status clears
			// them.
			if (result.BRIRARIA_SSTU_STATUS != "Направлено по компетенции")
			{
				result.TRANSFER = null;
				result.DEPARTMENT_ID = null;
			}
			result.UPD_DATE = DbDateTime.Now;
			result.REF_RUBRIC_VALUE = rub.RUBRIC_Ref?.Entity?.CLASSIF_NAME;
			return result;
		}

		/// <summary>
		/// Clear link if equal document changed
		/// </summary>
		public static void AdjustSstuLink(AR_RUBRIC_VALUE_Entity ar, AR_RUBRIC_VALUE_Entity arOrig)
		{
			// With no saved version there is nothing to compare against.
			if (arOrig == null) { return; }
			object val = null, valOrig = null;
			ar.TryGetValue(SSTU_ORGANIZ, out val);
			arOrig.TryGetValue(SSTU_ORGANIZ, out valOrig);
			// Null and empty count as equal, so going from null to "" is not a change.
			if (Equals(val ?? string.Empty, valOrig ?? string.Empty))
			{
				return;
			}
			object isnDoc = null, isnDocOrig = null;
			ar.TryGetValue(SSTU_LINK, out isnDoc);
			if (string.IsNullOrEmpty(isnDoc as string))
			{
				return;
			}
			arOrig.TryGetValue(SSTU_LINK, out isnDocOrig);
			// The link is cleared only when the organisation changed but the link still holds the
			// saved value; a link that was also edited is kept.
			if (!Equals(isnDoc, isnDocOrig))
			{
				return;
			}
			ar.SetVal(SSTU_LINK, null);
		}

		/// <summary>
		/// Выставить реквизиты, связанные с отправкой, в null (при изменения Наименования организации)
		/// </summary>
		public static void AdjustSstuRequisites(AR_RUBRIC_VALUE_Entity ar, AR_RUBRIC_VALUE_Entity arOrig)
		{
			object val = null, valOrig = null;
			ar.TryGetValue(SSTU_ORGANIZ, out val);
			arOrig.TryGetValue(SSTU_ORGANIZ, out valOrig);

			// Выставить SEND_REPORT и BATCH в null (если изменилось значения поля ORGANIZ)
			if (Equals(val, valOrig)) { return; }
			ar.SetVal(SSTU_SEND_REPORT, null);
			ar.SetVal(SSTU_BATCH, null);
		}

		/// <summary>
		/// Установить NEED_REPORT = 1 (если SSTU_ITEM == 1 и (нарочно только в сохраненной версии NEED_REPORT != 1 или аргументы SSTU_ORGANIZ, SSTU_STATUS, SEND_REPORT отличаются))
		/// </summary>
		public static void AdjustSstuNeedReport(AR_RUBRIC_VALUE_Entity ar, AR_RUBRIC_VALUE_Entity arOrig)
		{
			// Applies only when the decision item equals 1.
			if (ar[SSTU_ITEM] == null || (int)ar[SSTU_ITEM] != 1) { return; }
			if (arOrig == null) { return; }
			// A value explicitly lowered from 1 to 0 by the user is respected and left alone.
			if ((int?)arOrig[SSTU_NEED_REPORT] == 1 && (int?)ar[SSTU_NEED_REPORT] == 0) { return; }
			if ((int?)ar[SSTU_NEED_REPORT] == 1) { return; }
			object val = null, valOrig = null;
			ar.TryGetValue(SSTU_ORGANIZ, out val);
			arOrig.TryGetValue(SSTU_ORGANIZ, out valOrig);
			// With neither status nor organisation changed (null equal to empty), the flag is not
			// raised.
			if (Equals(ar[SSTU_STATUS] ?? string.Empty, arOrig[SSTU_STATUS] ?? string.Empty))
			{
				if (Equals(val ?? string.Empty, valOrig ?? string.Empty))
				{
					return;
				}
			}
			val = null; ar.TryGetValue(SSTU_SEND_REPORT, out val);
			var sendReport = (val as string ?? string.Empty).Trim();
			string status = null;
			// The status is taken from the text between the first "(«" and the next "»)"; for
			// example "No 5 («Рассмотрено»)" gives "Рассмотрено".
			if (sendReport.Length > 0)
			{
				var pre = "(«";
				var post = "»)";
				var iLBrace = sendReport.IndexOf(pre, StringComparison.OrdinalIgnoreCase);
				if (iLBrace >= 0)
				{
					var iRBrace = sendReport.IndexOf(post, iLBrace + pre.Length, StringComparison.OrdinalIgnoreCase);
					if (iRBrace >= 0) { status = sendReport.Substring(iLBrace + pre.Length, iRBrace - iLBrace - pre.Length).Trim(); }
				}
			}
			// A report is needed when none was sent, or when the sent one names a status other
			// than the current one; text without the brackets leaves status null and does not
			// raise the flag.
			if (sendReport.Length == 0 || status != null && !status.Equals(ar[SSTU_STATUS]))
			{
				ar.SetVal(SSTU_NEED_REPORT, 1);
			}
		}

		/// <summary>
		/// The full attribute set required by IsSstuAllAr.
		/// </summary>
		private static Lazy<string[]> _SstuArNames = new Lazy<string[]>(() =>
			new[]
			{ 
				SSTU_STATUS, 
				SSTU_ACTIONS, 
				SSTU_NO_REPLY, 
				SSTU_ITEM, 
				SSTU_ORGANIZ, 
				SSTU_NEED_REPORT, 
				SSTU_SEND_REPORT, 
				SSTU_BATCH, 
				SSTU_LINK
			});

		/// <summary>
		/// The minimum attribute set required by IsSstuNeededAr.
		/// </summary>
		private static Lazy<string[]> _SstuNeededArNames = new Lazy<string[]>(() =>
			new[]
			{ 
				SSTU_STATUS, 
				SSTU_ITEM, 
				SSTU_NEED_REPORT
			});
	}
}

/*
 * Holds string ids for mandatory-field settings of projects and documents. Each constant's value
 * is the same as its name. PRJ_DEFAULT_ID also exposes AllMandatory, a read-only list of all
 * thirteen project ids, and DOC_DEFAULT_ID has no such list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Briraria.Delo96.Api;

public static class Enums
{
	public static class PRJ_DEFAULT_ID
	{
		public const string ANNOTAT_M = "ANNOTAT_M";
		public const string CONSISTS_M = "CONSISTS_M";
		public const string DOC_DATE_M = "DOC_DATE_M";
		public const string FREE_NUM_M = "FREE_NUM_M";
		public const string ISN_PERSON_EXE_M = "ISN_PERSON_EXE_M";
		public const string PSND_M = "PSND_M";
		public const string SECURLEVEL_M = "SECURLEVEL_M";
		public const string SIGN_ISN_LIST_M = "SIGN_ISN_LIST_M";
		public const string TERM_EXEC_M = "TERM_EXEC_M";
		public const string VISA_ISN_LIST_M = "VISA_ISN_LIST_M";
		public const string FILE_M = "FILE_M";
		public const string PRUB_M = "PRUB_M";
		public const string ISN_NOMENKL_M = "ISN_NOMENKL_M";

		/// <summary>
		/// The ReadOnlyCollection wrapper rejects Add, Remove and item set through IList. Its order
		/// follows the constants above, so a new project id must be added here as well to be
		/// listed.
		/// </summary>
		public static IEnumerable<string> AllMandatory = new ReadOnlyCollection<string>(new[]
			{ANNOTAT_M, CONSISTS_M, DOC_DATE_M, FREE_NUM_M, ISN_PERSON_EXE_M, PSND_M, SECURLEVEL_M, SIGN_ISN_LIST_M,
				TERM_EXEC_M, VISA_ISN_LIST_M, FILE_M, PRUB_M, ISN_NOMENKL_M});
	}

	/// <summary>
	/// ANNOTAT_M, CONSISTS_M, DOC_DATE_M, FREE_NUM_M, ISN_PERSON_EXE_M, SECURLEVEL_M, TERM_EXEC_M
	/// and FILE_M hold the same strings as their project counterparts, so comparing strings cannot
	/// tell the two apart.
	/// </summary>
	public static class DOC_DEFAULT_ID
	{
		public const string ANNOTAT_M = "ANNOTAT_M";
		public const string CONSISTS_M = "CONSISTS_M";
		public const string CORRESP_M = "CORRESP_M";
		public const string DOCSIGN_M = "DOCSIGN_M";
		public const string DOCWHO_M = "DOCWHO_M";
		public const string DOC_DATE_M = "DOC_DATE_M";
		public const string FREE_NUM_M = "FREE_NUM_M";
		public const string ISN_CABINET_REG_M = "ISN_CABINET_REG_M";
		public const string ISN_CARD_REG_M = "ISN_CARD_REG_M";
		public const string ISN_DELIVERY_M = "ISN_DELIVERY_M";
		public const string ISN_PERSON_EXE_M = "ISN_PERSON_EXE_M";
		public const string SECURLEVEL_M = "SECURLEVEL_M";
		public const string SND_M = "SND_M";
		public const string SPECIMEN_M = "SPECIMEN_M";
		public const string TERM_EXEC_M = "TERM_EXEC_M";
		public const string FILE_M = "FILE_M";
		public const string RUB_M = "RUB_M";
	}
}

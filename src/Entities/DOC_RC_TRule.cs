/*
 * Serializable save-rule settings for registration cards, plus a rule that toggles number
 * creation. GetSpecialAnnotat merges the deletion reason into an annotation.
 */
using Briraria.Delo.Common;
using System;

#nullable disable

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Default save rule for DOC_RC_Entity
	/// </summary>
	[Serializable]
	public class DOC_RC_TRule : SaveRule
	{
		public string rc_save_mode { get; set; }

		public string[] SkipUserParms { get; set; }

		public bool return_num { get; set; }

		public string[] SkipMandatoryRules { get; set; }

		public string[] ForLoggingFileDeletion { get; set; }
		public string RcSaveSpecmode { get; set; }
		public string RcDeleteSpecmode { get; set; }

		public bool clear_ctrl_res { get; set; }

		public bool print_reestr2journal { get; set; }

		public string[] NumReplaces { get; set; }

		/// <summary>
		/// Причина удаления карточки
		/// </summary>
		public string DeletionReason { get; set; }

		/// <summary>
		/// The reason is cut to 1999 characters, joined to the annotation by U+007F, and the result
		/// is capped at 2000. For example, a 2500-character reason gives 1999 + 1 = 2000, which
		/// drops the annotation. A 5-character reason with a null annotation gives 6 characters.
		/// </summary>
		internal string GetSpecialAnnotat(string annotat)
		{
			if (string.IsNullOrEmpty(DeletionReason))
				return annotat;

			annotat = (DeletionReason.Length > 1999 ? DeletionReason.Substring(0, 1999) : DeletionReason) + "\u007F" + (annotat ?? string.Empty);
			return annotat.Length <= 2000 ? annotat : annotat.Substring(0, 2000);
		}
	}

	/// <summary>
	/// Rule SkipNumcreationSaveRule for DOC_RC_Entity
	/// </summary>
	[Serializable]
	public class DOC_RC_SkipNumcreation_TRule : SaveRule
	{
		/// <summary>
		/// включает/выключает правило
		/// </summary>
		public bool Enable { get; set; }
		/// <summary>
		/// номер для генерации 
		/// </summary>
		public int TEST_UNIQ_FLAG { get; set; }
	}

}

/*
 * Serializable SaveRule that only carries settable options: a flag, an optional isn_doc_reg, and
 * two string arrays.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

[Serializable]
public class PRJ_RC_TRule : SaveRule
{
	public bool return_num { get; set; }

	public long? isn_doc_reg { get; set; }

	public string[] SkipMandatoryRules { get; set; }

	public bool restoreVersion { get; set; }

	public string[] NumReplaces { get; set; }
}

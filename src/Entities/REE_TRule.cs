/*
 * Serializable save rule with one string, pi_mode, which REESTR_NEW_TRIT reads.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;

[Serializable]
public class REE_TRule : SaveRule
{
	public string pi_mode { get; set; }
}

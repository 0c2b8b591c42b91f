/*
 * Obsolete enum of operation codes; the attribute names its replacement.
 */
using System;

namespace Briraria.Delo.Wapi
{
	[Obsolete("заменен Briraria.Delo.Abstractions.ExtProt.ExtProtOperation")]
	public enum ExtProtOperation
	{
		View = 3,
		Create = 5,
		Update = 4,
		Delete = 6,
	}
}

/*
 * Flag sets where composite members combine bits, for example ProjectAndSent = 0x04 | 0x01 | 0x02
 * = 7.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers;

[Flags]
public enum ResolutionKind
{
	Item = 0x01,
	Resolution = 0x02,
	Sent = Item | Resolution,
	Project = 0x04,
	ProjectAndSent = Project | Sent,
}

[Flags]
public enum ResolutionFilter
{
	None = 0x00,

	OneLevel = 0x10,

	ByCard = 0x20,

	OnlyGranted = 0x40,

	/// <summary>
	/// 0x40 | 0x80 = 0xC0, so this value also contains OnlyGranted.
	/// </summary>
	GrantedAndInterim = OnlyGranted | 0x80
}

/*
 * Mark modes, plus flag sets of mandatory rules for documents and projects.
 */
using Briraria.Delo.Common;
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace Briraria.Delo96.Api.Entities.Helpers;

public enum MarkMode
{
	Journal = 0,
	Send = 1,
	Resolution = 2,
	Forward = 3
}

/// <summary>
/// норм документ
/// </summary>
[Flags]
public enum DocMandatoryRules
{
	/// <summary>
	/// ALL is 0, so HasFlag(ALL) is true for any value and ALL cannot be tested as a bit.
	/// </summary>
	ALL = 0,
	RC = 1,
	SEND = 2,
	CORRESP = 4,
	SIGN = 8,
	WHO = 16,
	FILE = 32,
	AR = 64,
	EXE = 128,
	RUBRIC = 256
}
/// <summary>
/// норм проект
/// </summary>
[Flags]
public enum PrjMandatoryRules
{
	ALL = 0,
	PRJ = 1,
	SEND = 2,
	VISA = 4,
	SIGN = 8,
	FILE = 32,
	AR = 64,
	/// <summary>
	/// With error set to true, any reference to EXE fails to compile.
	/// </summary>
	[Obsolete("НЕ используется для валидации", true)]
	EXE = 128,
	RUBRIC = 256
}

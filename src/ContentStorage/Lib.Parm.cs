using System;
using System.Linq;

namespace Briraria.Delo96.Api.ContentStorage;

internal abstract partial class Lib
{
	/// <summary>
	/// Значение параметра библиотеки (LIB_PARAM) по имени без учёта регистра; null, если не задан.
	/// </summary>
	protected string Parm(string name)
	{
		return Library.LibParams.FirstOrDefault(p => string.Equals(p.ParamName, name, StringComparison.OrdinalIgnoreCase))?.ParamValue;
	}
}

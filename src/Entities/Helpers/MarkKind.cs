using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.Entities.Helpers;
/// <summary>
/// No explicit values, so the members count up from 0 in order; inserting a member shifts every
/// later value.
/// </summary>
public enum MarkKind
{
	/// <summary>
	/// Подлинники
	/// </summary>
	Originals,
	/// <summary>
	/// Копии
	/// </summary>
	Copies,
	/// <summary>
	/// Подлинник первый
	/// </summary>
	OriginalFirst,
	/// <summary>
	/// Гриф выбранный пользователем
	/// </summary>
	UserSelected,
	/// <summary>
	/// Отметка электронного подлинника
	/// </summary>
	EOriginals
}

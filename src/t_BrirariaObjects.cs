namespace Briraria.Delo96.Api;

/// <summary>
/// Kinds of system objects: the codes are the keys (ISN_BRIRARIA_OBJECTS) of the table
/// briraria_object, so they must not change.
/// </summary>
public enum t_BrirariaObjects
{
	doc = 1,
	Case = 2,
	CaseGroup = 3,
	PersonEmployee = 4,
	Preview = 5
}

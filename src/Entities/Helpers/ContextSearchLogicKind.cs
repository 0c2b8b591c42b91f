/*
 * Context-search logic options, where 0 is the enum's default value.
 */
namespace Briraria.Delo96.Api.Entities.Helpers;

public enum ContextSearchLogicKind
{
	UseSpaceAndPlusPartSeparator = 0,
	AllParts = 1,
	AnyPart = 2,
	WholePhrase = 3
}

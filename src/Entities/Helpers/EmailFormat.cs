/*
 * E-mail format codes, where Text, 0, is the default value.
 */
namespace Briraria.Delo96.Api.Entities.Helpers;

public enum EmailFormat
{
	Text = 0,
	Html = 1,
	Android = 2
}

/*
 * Subscription event codes numbered 1 to 13. No member has 0, so default(SEV_SUBSCRIPTION) matches
 * no name.
 */
namespace Briraria.Delo96.Api.Entities.Helpers;

public enum SEV_SUBSCRIPTION
{
	RECEPTION = 1,
	REGISTRATION = 2,
	FORWARDING = 3,
	CONSIDERATION = 4,
	REPORT = 5,
	REDIRECTION = 6,
	ANSWER = 7,
	VISADIRECTION = 8,
	SIGNDIRECTION = 9,
	VISAINFORMATION = 10,
	SIGNINFORMATION = 11,
	PROJECTREGISTRATION = 12,
	ADDRESSEREGISTRATION = 13
}

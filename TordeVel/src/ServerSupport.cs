/*
 * Internal enums give named integer codes for logon kinds and providers; values are explicit, and
 * LogonType skips 6, so 6 has no name.
 */
namespace TordeVel
{
	internal enum LogonType
	{
		LOGON32_LOGON_INTERACTIVE = 2,
		LOGON32_LOGON_NETWORK = 3,
		LOGON32_LOGON_BATCH = 4,
		LOGON32_LOGON_SERVICE = 5,
		LOGON32_LOGON_UNLOCK = 7,
		LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
		LOGON32_LOGON_NEW_CREDENTIALS = 9,
	}

	internal enum ProviderType
	{
		LOGON32_PROVIDER_DEFAULT = 0,
		LOGON32_PROVIDER_WINNT35 = 1,
		LOGON32_PROVIDER_WINNT40 = 2,
		LOGON32_PROVIDER_WINNT50 = 3,
	}
}

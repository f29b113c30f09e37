/*
 * Builds registration-service clients: Create uses an auth token, and CreateWithInternalApiKey
 * sends the key as an API key.
 */
using TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

public interface IRegistrationServiceApiClientFactory
{
    IRegistrationServiceApiClient Create(string apiKey, SipCallDebugConfig sipCallDebugConfig = null);
    IRegistrationServiceApiClient CreateWithInternalApiKey(string apiKey);
}

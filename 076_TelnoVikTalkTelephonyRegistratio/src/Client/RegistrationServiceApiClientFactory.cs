/*
 * Holds the shared sender, configuration and logger, and builds a new client on each call. Create
 * returns the plain client when no debug config is given, and the prefix-rewriting proxy
 * otherwise. Both use AuthToken authentication. CreateWithInternalApiKey always returns the plain
 * client with ApiKey authentication.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Client;

public class RegistrationServiceApiClientFactory : IRegistrationServiceApiClientFactory
{
    public RegistrationServiceApiClientFactory(ITalkApiSender sender, RegistrationServiceApiClientConfiguration configuration, ILogger<RegistrationServiceApiClientFactory> logger)
    {
        _sender = sender;
        _configuration = configuration;
        _logger = logger;
    }

    /// <summary>
    /// The null default lives only on the interface, so callers holding this class type must pass
    /// the argument explicitly.
    /// </summary>
    public IRegistrationServiceApiClient Create(string apiKey, SipCallDebugConfig sipCallDebugConfig)
    {
        if (sipCallDebugConfig == null)
            return new RegistrationServiceApiClient(_sender, _configuration, apiKey, AuthTokenType.AuthToken);
        return new ProxyRegistrationServiceApiClient(_sender, _configuration, apiKey, AuthTokenType.AuthToken, sipCallDebugConfig: sipCallDebugConfig, _logger);
    }

    public IRegistrationServiceApiClient CreateWithInternalApiKey(string apiKey)
    {
        return new RegistrationServiceApiClient(_sender, _configuration, apiKey, AuthTokenType.ApiKey);
    }

    private readonly ITalkApiSender _sender;
    private readonly RegistrationServiceApiClientConfiguration _configuration;
    private readonly ILogger<RegistrationServiceApiClientFactory> _logger;
}

/*
 * Passes the service collection, the configuration and the section name
 * "RegistrationServiceClient" to an AddOptions extension for
 * RegistrationServiceApiClientConfiguration. It then returns that extension's result so the
 * registration calls can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Configuration;

namespace TelnoVik.Talk.Telephony.RegistrationService.Api.Extensions;

public static class RegistrationServiceApiClientConfigurationExtensions
{
    public static IServiceCollection AddRegistrationServiceApiClientSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<RegistrationServiceApiClientConfiguration>(configuration, section: "RegistrationServiceClient");
    }
}

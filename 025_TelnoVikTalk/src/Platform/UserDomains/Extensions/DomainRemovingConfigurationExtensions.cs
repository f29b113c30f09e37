/*
 * Registers DomainRemovingConfiguration options by handing the DomainSettings section path to a
 * shared AddOptions overload, and returns the collection for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Configuration;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class DomainRemovingConfigurationExtensions
{
    public static IServiceCollection AddDomainRemovingSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<DomainRemovingConfiguration>(configuration, "DomainSettings");
    }
}

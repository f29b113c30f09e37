/*
 * Registers DomainRemovingConfiguration options through the shared AddOptions overload, pointed at
 * the "DomainSettings" configuration section.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.UserDomains.Configuration;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class DomainRemovingConfigurationExtensions
    {
        public static IServiceCollection AddDomainRemovingSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            return dependencies.AddOptions<DomainRemovingConfiguration>(configuration, "DomainSettings");
        }
    }
}

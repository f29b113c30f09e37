/*
 * Registers DomainEmailTemplates options through the shared AddOptions overload, pointed at the
 * "EmailSender:Templates" configuration section.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.UserDomains.Configuration;

namespace TelnoVik.Talk.UserDomains.Extensions
{
    public static class DomainEmailTemplatesExtensions
    {
        public static IServiceCollection AddDomainEmailTemplates(this IServiceCollection dependencies, IConfiguration configuration)
        {
            return dependencies.AddOptions<DomainEmailTemplates>(configuration, "EmailSender:Templates");
        }
    }
}

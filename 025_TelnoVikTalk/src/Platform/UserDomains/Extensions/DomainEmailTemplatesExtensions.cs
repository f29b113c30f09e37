/*
 * Registers DomainEmailTemplates options by handing the EmailSender:Templates section path to a
 * shared AddOptions overload, and returns the collection for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Configuration;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions;

public static class DomainEmailTemplatesExtensions
{
    public static IServiceCollection AddDomainEmailTemplates(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<DomainEmailTemplates>(configuration, "EmailSender:Templates");
    }
}

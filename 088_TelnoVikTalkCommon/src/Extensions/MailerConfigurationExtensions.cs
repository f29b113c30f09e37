/*
 * Registers MailerConfiguration options bound from the "Mailer" configuration section, using an
 * AddOptions overload that takes the configuration and section name, and returns the collection
 * for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class MailerConfigurationExtensions
    {
        public static IServiceCollection AddMailerSettings(this IServiceCollection dependencies, IConfiguration configuration)
        {
            return dependencies.AddOptions<MailerConfiguration>(configuration, "Mailer");
        }
    }
}

/*
 * Registers WebhookIntegrationConfiguration with dependency injection, reading it from the
 * "WebhookIntegration" section of the given configuration through the shared AddOptions helper.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Webhooks.Configuration;

namespace TelnoVik.Talk.Webhooks.Extensions;

public static class WebhookIntegrationConfigurationExtensions
{
    public static IServiceCollection AddWebhookIntegrationSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        // Returns the collection, so registrations can be chained.
        return dependencies.AddOptions<WebhookIntegrationConfiguration>(configuration, "WebhookIntegration");
    }
}

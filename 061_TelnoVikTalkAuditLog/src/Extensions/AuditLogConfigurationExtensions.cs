/*
 * Registers AuditLogConfiguration as options through the shared AddOptions extension, passing the
 * configuration and the key "AuditLogService", and returns its result for chaining.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.AuditLog.Configuration;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.AuditLog.Extensions;

public static class AuditLogConfigurationExtensions
{
    public static IServiceCollection AddAuditLogSettings(this IServiceCollection dependencies, IConfiguration configuration)
    {
        return dependencies.AddOptions<AuditLogConfiguration>(configuration, "AuditLogService");
    }
}

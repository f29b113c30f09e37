/*
 * Maps readiness and liveness endpoints, each running only the checks that carry its tag. An
 * untagged check runs on neither endpoint; a check with both tags runs on both.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Microsoft.AspNetCore.Routing;

namespace TelnoVik.Talk.Common.Configuration;

public static class HealthCheckConfiguration
{
    public static void MapTalkHealthChecks(this IEndpointRouteBuilder builder)
    {
        builder.MapHealthChecks("/health/ready", new HealthCheckOptions
            {
                Predicate = check => check.Tags.Contains("ready")
            });

        builder.MapHealthChecks("/health/live", new HealthCheckOptions
            {
                Predicate = check => check.Tags.Contains("live")
            });
    }
}

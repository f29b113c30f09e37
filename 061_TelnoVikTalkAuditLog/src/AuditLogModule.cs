/*
 * Registers the audit log reader and writer as singletons, each resolved through
 * RegisterOptOnPremSingleton with the Elasticsearch service and the on-prem service as its two
 * candidates.
 */
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.AuditLog.Services;
using TelnoVik.Talk.Common.Configuration;

namespace TelnoVik.Talk.AuditLog;

public class AuditLogModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IAuditLogReader>(sp => sp.RegisterOptOnPremSingleton<IAuditLogReader, ElasticSearchAuditLogService, OnPremAuditLogService>());
        dependencies.AddSingleton<IAuditLogWriter>(sp => sp.RegisterOptOnPremSingleton<IAuditLogWriter, ElasticSearchAuditLogService, OnPremAuditLogService>());
    }
}

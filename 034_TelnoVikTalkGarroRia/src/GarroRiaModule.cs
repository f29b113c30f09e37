/*
 * Registers the portal-facing services in the dependency container. Tracing and metrics are
 * pointed at no-op implementations. ILog calls are routed into Microsoft logging through
 * VostokLoggerAdapter, which the client factories receive. Each of the three portal services is
 * resolved through RegisterOptOnPremSingleton, which gets the real implementation and the Noop one
 * as type arguments.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Portal.Common;
using Portal.OpenIdConnect.Client;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.GarroRia.Configuration;
using TelnoVik.Talk.GarroRia.Services;
using Vostok.Logging.Abstractions;
using Vostok.Metrics;
using Vostok.Tracing.Abstractions;

namespace TelnoVik.Talk.GarroRia;

public class GarroRiaModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        // These provider calls run while dependencies are being registered, not when a service is
        // resolved, so they take effect as soon as the module is configured.
        TracerProvider.Configure(new DevNullTracer(), true);
        MetricContextProvider.Configure(new DevNullMetricContext(), true);
        dependencies.AddSingleton<ILog, VostokLoggerAdapter>();

        dependencies.AddSingleton<IPortalClientFactory, PortalClientFactory>();
        dependencies.AddSingleton<IPortalIdentityClientFactory, PortalIdentityClientFactory>();
        dependencies.AddSingleton<IPortalOpenIdConnectService>(sp =>
                                                                   sp.RegisterOptOnPremSingleton<IPortalOpenIdConnectService, PortalOpenIdConnectService,
                                                                       NoopPortalOpenIdConnectService>());
        dependencies.AddSingleton<IPortalRequisitesService>(sp =>
                                                                sp.RegisterOptOnPremSingleton<IPortalRequisitesService, PortalRequisitesService,
                                                                    NoopPortalRequisitesService>());
        dependencies.AddSingleton<IPortalSessionProviderFactory>(sp =>
                                                                     sp.RegisterOptOnPremSingleton<IPortalSessionProviderFactory, PortalSessionProviderFactory,
                                                                         NoopPortalSessionProviderFactory>());
    }
}

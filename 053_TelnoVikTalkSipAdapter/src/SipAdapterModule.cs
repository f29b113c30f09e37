/*
 * Registers the adapter's services in the dependency container as singletons and declares the
 * modules this module depends on. Three interfaces (context, PBX config and API key manager) are
 * resolved through RegisterOptOnPremSingleton, which is given both a regular implementation type
 * and an OnPrem one. Every other interface is bound to a single implementation.
 */
using Backyard.Modules;
using Backyard.Telemetry.AspNetCore;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Common.WebRtc.Certificate;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Sip.Common.Telemetry;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Context;
using TelnoVik.Talk.SipAdapter.Services;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.ConferenceTools.Certificate;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.SipAdapter;

[DependsOn(
    typeof(TalkClientCommonModule),
    typeof(TelemetryMetricsModule),
    typeof(AspNetCoreTelemetryModule),
    typeof(RegistrationServiceApiModule),
    typeof(AuditLogModule),
    typeof(PrometheusMetricsModule),
    typeof(OpenTelemetryMetricsModule),
    typeof(AuditLogModule)
)]
public class SipAdapterModule : Module
{
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<ISipAdapterContext>(sp => 
            sp.RegisterOptOnPremSingleton<ISipAdapterContext, SipAdapterContext, OnPremSipAdapterContext>());
        dependencies.AddSingleton<ISipAdapterPbxConfig>(sp => 
            sp.RegisterOptOnPremSingleton<ISipAdapterPbxConfig, SipAdapterPbxConfig, OnPremSipAdapterPbxConfig>());
        
        // For API keys, the two candidates are ApiKeyManager, which takes the key from each
        // request's auth token, and OnPremApiKeyManager, which returns the configured key for
        // every request.
        dependencies.AddSingleton<IApiKeyManager>(sp => 
            sp.RegisterOptOnPremSingleton<IApiKeyManager, ApiKeyManager, OnPremApiKeyManager>());
        
        dependencies.AddSingleton<ISipTelemetryService, SipTelemetryService>();
        dependencies.AddSingleton<ISipCallsTelemetryService, SipCallsTelemetryService>();
        dependencies.AddSingleton<ICertificateResolver, CertificateResolver>();
        dependencies.AddSingleton<IConferenceBridgeService, ConferenceBridgeService>();
        // SipServer depends on IApiKeyManager, IConferenceBridgeService, IDdosProtection,
        // ISipTelemetryService and ISipCallsTelemetryService registered here. Because it is a
        // singleton, one server instance is shared by all its consumers.
        dependencies.AddSingleton<ISipServer, SipServer>();
        dependencies.AddSingleton<IDdosProtection, DdosProtection>();
        dependencies.AddSingleton<ISipAdapterRegistrationProcess, SipAdapterRegistrationProcess>();
        dependencies.AddSingleton<IExecutionContext, Context.ExecutionContext>();
        dependencies.AddSingleton<ICertificateProvider, ConferenceCertificateProvider>();
        dependencies.AddSingleton<ICertificateManager, CertificateManager>();
    }
}

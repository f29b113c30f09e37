/*
 * Declares the gateway's Backyard module, listing the modules it depends on and registering the
 * gateway's services. Each registration is a singleton, so the SIP server, WebRTC server, session
 * storage and the other services are shared by every consumer for the lifetime of the host.
 */
using Backyard.Modules;
using Backyard.Telemetry.Graphite;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using TelnoVik.Talk.Client;
using TelnoVik.Talk.Common.WebRtc;
using TelnoVik.Talk.Common.WebRtc.Net;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.Sip.Common.Sip;
using TelnoVik.Talk.Sip.Common.Telemetry;
using TelnoVik.Talk.SipGateway.Api;
using TelnoVik.Talk.SipGateway.Api.Handlers;
using TelnoVik.Talk.SipGateway.HttpServices;
using TelnoVik.Talk.SipGateway.Services;
using TelnoVik.Talk.TelemetryMetrics;

namespace TelnoVik.Talk.SipGateway;

[DependsOn(typeof(TalkClientModule), typeof(SipGatewayHttpApiModule), typeof(TelemetryMetricsModule), typeof(GraphiteTelemetryModule), typeof(OpenTelemetryMetricsModule))]
internal class SipGatewayModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<ISipTelemetryService, SipTelemetryService>();
        dependencies.AddSingleton<ISipCallsTelemetryService, SipCallsTelemetryService>();
        // Registered as a hosted service, so the host calls its StartAsync and StopAsync along
        // with the application lifetime.
        dependencies.AddSingleton<IHostedService, SipGatewayService>();
        dependencies.AddSingleton<ISipServer, SipServer>();
        dependencies.AddSingleton<IBridgeSessionsStorage, BridgeSessionsStorage>();
        dependencies.AddSingleton<IWebRtcServer, WebRtcServer>();
        dependencies.AddSingleton<INetworkNameResolver, NetworkNameResolver>();
        dependencies.AddSingleton<ICertificateResolver, CertificateResolver>();
        dependencies.AddSingleton<IStatHandler, StatHandler>();
        dependencies.AddSingleton<IDdosProtection, DdosProtection>();
    }
}

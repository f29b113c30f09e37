/*
 * Builds the web host for the adapter on top of TalkWebHostBase. After the base registrations,
 * ConfigureServices adds health checks, telemetry and settings bindings, the STUN endpoint
 * resolver, the SipAdapterService hosted service and the HTTP client factory. Setup configures
 * Kestrel to listen for HTTPS on the configured port on all addresses, using a certificate from
 * ICertificateResolver, and then hands the builder to the base.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Common.Host;
using TelnoVik.Talk.Common.Host.Extensions;
using TelnoVik.Talk.Common.WebRtc.Extensions;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.SipAdapter.Configuration;
using TelnoVik.Talk.SipAdapter.Extensions;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Extensions;
using TelnoVik.Talk.TelemetryMetrics.Extensions;

namespace TelnoVik.Talk.SipAdapter;

internal class SipAdapterServiceHost : TalkWebHostBase<Program, SipAdapterModule, Startup>
{
    public SipAdapterServiceHost(string[] programArgs)
        : base(programArgs)
    {
    }

    protected override void ConfigureServices(HostBuilderContext context, IServiceCollection services)
    {
        base.ConfigureServices(context, services);

        services.AddHealthChecks();
        services
            // metric
            .AddGraphiteTelemetrySettings(context.Configuration, context.HostingEnvironment)
            // configurations
            .AddSipAdapterSettings(context.Configuration)
            .AddTalkInternalApiSettings(context.Configuration)
            .AddRegistrationServiceApiClientSettings(context.Configuration)
            .UseStunEndPointResolver(context.Configuration);
        // user code
        services.AddHostedService<SipAdapterService>();
        services.AddHttpClient();
    }

    protected override void Setup(IHostBuilder hostBuilder)
    {
        hostBuilder.ConfigureWebHostDefaults(
            webBuilder =>
            {
                webBuilder.UseKestrel(
                    serverOptions =>
                    {
                        // These services are read from ApplicationServices inside the Kestrel
                        // callback, so SipAdapterConfiguration and ICertificateResolver must be
                        // resolvable by the time the Kestrel options are built.
                        var sipAdapterConfiguration = serverOptions.ApplicationServices.GetRequiredService<SipAdapterConfiguration>();

                        var certificateResolver = serverOptions.ApplicationServices.GetRequiredService<ICertificateResolver>();
                        // Only the certificate element of the resolver's result tuple is used. It
                        // is resolved once here and reused for every HTTPS connection on this
                        // port.
                        X509Certificate2 serverCertificate = certificateResolver.ResolveServerCertificate().certificate;

                        serverOptions.ListenAnyIP(sipAdapterConfiguration.HttpsPort, options =>
                        {
                            options.UseHttps(httpsOptions =>
                            {
                                httpsOptions.ClientCertificateValidation = (_, _, _) => true;
                                httpsOptions.ServerCertificate = serverCertificate;
                            });
                        });
                    });
            });

        base.Setup(hostBuilder);
    }
}

/*
 * Builds a generic host around Kestrel in the constructor and runs it on demand. The constructor
 * resolves the server certificate once and listens with HTTPS on the configured port on every
 * local address. It hands the stats handler and logger it was given into the host's own service
 * container, so controllers in this host receive those same instances. Run awaits until shutdown;
 * Dispose stops the host synchronously before releasing it.
 */
using System.Security.Cryptography.X509Certificates;

using JetBrains.Annotations;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using Serilog;
using Serilog.Settings.Configuration;

using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Sip.Common.Certificate;
using TelnoVik.Talk.SipGateway.Api.Configuration;
using TelnoVik.Talk.SipGateway.Api.Handlers;

namespace TelnoVik.Talk.SipGateway.Api;

[UsedImplicitly]
internal class SipGatewayApiServer : ISipGatewayApiServer
{
    public SipGatewayApiServer(ISipGatewayApiConfiguration configuration,
                               IStatHandler statHandler,
                               ILogger<SipGatewayApiServer> logger,
                               ICertificateResolver certificateResolver)
    {
        // Resolved before the host is built, so an exception from resolving surfaces from the
        // constructor; the lambdas below capture the result.
        var serverCertificate = certificateResolver.ResolveServerCertificate();
        _webApplication = Host.CreateDefaultBuilder()
                              .ConfigureWebHostDefaults(webBuilder =>
                              {
                                  webBuilder.UseKestrel(serverOptions =>
                                  {
                                      // This HTTPS listener is the only endpoint configured;
                                      // ListenAnyIP binds all local addresses.
                                      serverOptions.ListenAnyIP(configuration.HttpsPort, options =>
                                      {
                                          options.UseHttps(httpsOptions =>
                                          {
                                              httpsOptions.ClientCertificateValidation = (_, _, _) => true;
                                              httpsOptions.ServerCertificate = serverCertificate.certificate;
                                          });
                                      });
                                  }).ConfigureServices(services =>
                                  {
                                      services.AddHealthChecks();

                                      // Registers the instance passed in, so this host shares it
                                      // instead of creating its own.
                                      services.AddSingleton(statHandler);
                                      // Controllers take the non-generic ILogger, which has no
                                      // default registration, so the injected logger is registered
                                      // under that type.
                                      services.AddSingleton<ILogger>(logger);
                                      // A second configuration instance, built from this host's
                                      // own IConfiguration; the key filter resolves it from
                                      // request services.
                                      services.AddSingleton<ISipGatewayApiConfiguration, SipGatewayApiConfiguration>();
                                      services.AddHttpClient();
                                      services.AddMemoryCache();
                                      services.AddControllers()
                                              .AddJsonOptions(opt =>
                                              {
                                                  // Never means null properties, such as unset entity
                                                  // arrays, are still written as JSON null.
                                                  opt.JsonSerializerOptions.DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.Never;
                                                  // Enums are written as camelCase names; the true
                                                  // argument also lets integer values be read.
                                                  opt.JsonSerializerOptions.Converters.Add(
                                                      new System.Text.Json.Serialization.JsonStringEnumConverter(System.Text.Json.JsonNamingPolicy.CamelCase, true)
                                                  );
                                              });
                                  }).Configure(app =>
                                  {
                                      app.UseForwardedHeaders();
                                      app.UseRouting().UseEndpoints(config =>
                                      {
                                          config.MapControllers();
                                          config.MapTalkHealthChecks();
                                      });
                                  });
                              })
                              .UseSerilog((hostingContext, loggerConfig) => loggerConfig.ReadFrom.Configuration(hostingContext.Configuration))
                              .Build();
    }

    public Task Run()
    {
        // Completes only when the host shuts down, for example on Ctrl+C or after StopAsync.
        return _webApplication.RunAsync();
    }

    public void Dispose()
    {
        // Blocks on stop so the server shuts down before the host's services are disposed.
        _webApplication.StopAsync().GetAwaiter().GetResult();
        _webApplication.Dispose();
    }

    private readonly IHost _webApplication;
}

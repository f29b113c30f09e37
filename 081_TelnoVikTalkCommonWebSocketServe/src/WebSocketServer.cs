/*
 * Hosts an ASP.NET Core app on Kestrel that listens over HTTPS on every address at the given port,
 * using the supplied certificate. Every request passes through the WebSockets middleware and then
 * WebSocketMiddleware, which receives the caller's callback. Everything is wired in the
 * constructor, after which Run starts serving and Stop requests shutdown.
 */
using System;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common.WebSocketServer
{
    public class WebSocketServer
    {
        private readonly WebApplication _webApplication;

        public WebSocketServer(X509Certificate2 serverCertificate, int serverPort, ILogger logger, Func<HttpContext, Task<bool>> webSocketCallback)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.ConfigureKestrel(options =>
            {
                options.ConfigureHttpsDefaults(httpsOptions =>
                {
                    httpsOptions.ServerCertificate = serverCertificate;
                    // Allows TLS 1.0 through 1.3 for all HTTPS endpoints that use these defaults.
                    httpsOptions.SslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13;
                });
            });
            // Registered under the ILogger type, so services that ask for ILogger get this
            // instance.
            builder.Services.AddSingleton(logger);
            _webApplication = builder.Build();
            // The wildcard host binds all interfaces, and the https scheme makes the endpoint use
            // the certificate from the HTTPS defaults.
            _webApplication.Urls.Add($"https://*:{serverPort}");
            // UseWebSockets comes first so context.WebSockets can see the upgrade. The callback
            // becomes the second constructor argument.
            _webApplication.UseWebSockets().UseMiddleware<WebSocketMiddleware>(webSocketCallback);
        }

        public Task Run()
        {
            // The returned task completes only once the host shuts down.
            return _webApplication.RunAsync();
        }

        public Task Stop()
        {
            return _webApplication.StopAsync();
        }
    }
}

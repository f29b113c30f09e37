/*
 * Checks two pieces of the GarroRia module: the session provider for the configured service user,
 * and the adapter that passes Vostok log events to a Microsoft ILogger. For the session test, an
 * HttpListener on loopback answers /gateway with its own URL as the auth service. It answers every
 * other request with a fixed session id and refresh token, and records those requests. After two
 * GetSession calls the test expects exactly one sign-in with the expected path, login, API key
 * header and body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.GarroRia.Services;
using Xunit;

namespace Tests.TelnoVikTalkGarroRia
{
    /// <summary>
    /// Portal session of the configured service user (GarroRiaModule through Backyard hosting): the portal client the
    /// module builds finds the auth service through the gateway (ValdavoUri) and signs in by password on a loopback
    /// stand-in of the Portal.
    /// </summary>
    public class PortalSessionTests
    {
        [Fact]
        public async Task Service_user_signs_in_once_and_the_session_id_is_kept()
        {
            // Port 0 makes the OS pick a free port; the probe is stopped so the HttpListener can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using var listener = new HttpListener {Prefixes = {url}};
            listener.Start();
            var signIns = new List<string>();
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // The gateway answer names this listener as the auth service, so the client's
                    // sign-in comes back here.
                    var answer = context.Request.RawUrl == "/gateway"
                        ? $"{{\"Auth\":\"{url}\"}}"
                        : "{\"Sid\":\"sid-1\",\"RefreshToken\":\"refresh-1\"}";
                    // Gateway lookups are not recorded, so signIns holds sign-in calls only; the
                    // list is filled on the background task, hence the lock.
                    if (context.Request.RawUrl != "/gateway")
                        lock (signIns)
                            signIns.Add($"{context.Request.HttpMethod} {context.Request.RawUrl} key={context.Request.Headers["X-Kontur-Apikey"]} {body}");
                    context.Response.ContentType = "application/json";
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            using var host = Host.CreateDefaultBuilder()
                                 .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                                     {
                                         ["PortalSettings:PortalApiKey"] = "talk-key",
                                         ["PortalSettings:PortalUserLogin"] = "robot@talk",
                                         ["PortalSettings:PortalUserPassword"] = "pass",
                                         ["PortalSettings:ValdavoUri"] = url + "gateway",
                                     }))
                                 .ConfigureServices((context, services) => services.AddPortalServiceSettings(context.Configuration))
                                 .UseBackyard<GarroRiaModule>()
                                 .Build();
            var sessions = host.Services.GetRequiredService<IPortalSessionProviderFactory>().CreateForPortalUser();

            Assert.Equal("sid-1", await sessions.GetSession());
            // The same session id on the second call, with still a single recorded sign-in, shows
            // the session from the first sign-in is kept.
            Assert.Equal("sid-1", await sessions.GetSession());
            var signIn = Assert.Single(signIns);
            // The login travels URL-encoded in the query, so '@' arrives as %40; the recorded line
            // ends with the API key header and then the body, which is the configured password.
            Assert.StartsWith("POST /auth/v5.19/authenticate-by-pass?login=robot%40talk", signIn);
            Assert.EndsWith(" key=talk-key pass", signIn);
        }

        [Fact]
        public void An_exception_logged_alone_through_the_vostok_log_reaches_the_logger()
        {
            var logger = new ErrorsLogger();
            var failure = new InvalidOperationException("portal down");

            // The event carries an exception but no message template, and the adapter is expected
            // to hand that exception to the logger anyway.
            VostokLoggerAdapter.Wrap(logger).Log(new Vostok.Logging.Abstractions.LogEvent(Vostok.Logging.Abstractions.LogLevel.Error, DateTimeOffset.Now, null, null, failure));

            Assert.Same(failure, Assert.Single(logger.Errors));
        }

        /// <summary>
        /// Records only the exception of each Log call, ignoring level and state, and reports every
        /// level as enabled so no call is filtered out.
        /// </summary>
        private class ErrorsLogger : Microsoft.Extensions.Logging.ILogger
        {
            public readonly List<Exception> Errors = new List<Exception>();
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel) => true;
            public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) => Errors.Add(exception);
        }
    }
}

/*
 * Checks that the GarroRia module's OpenID Connect service gets access tokens for users from a
 * token endpoint. It uses a client id and secret from in-memory configuration and a self-signed
 * RSA client certificate. IdentityStandIn runs an HttpListener on loopback that checks the client
 * credentials and validates the JWT assertion posted in the form against that certificate. It then
 * answers with a token string built from the subject and scope, or with the error it was given.
 * The tests compare the returned token with that string, and expect the user_not_found error to
 * give null and any other error to throw.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;
using TelnoVik.Talk.GarroRia;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.GarroRia.Services;
using Xunit;

namespace Tests.TelnoVikTalkGarroRia
{
    /// <summary>
    /// Portal OpenID Connect access of part 034 (GarroRiaModule through Backyard hosting) against a plain loopback
    /// stand-in for the Portal identity server's token endpoint.
    /// </summary>
    public class PortalOpenIdConnectTests
    {
        /// <summary>
        /// Loopback identity server: checks the client's credentials and the signed assertion (issuer, subject,
        /// signature by the client's certificate), then issues a token for the subject; the test may refuse instead.
        /// </summary>
        private sealed class IdentityStandIn : IDisposable
        {
            private readonly HttpListener listener = new();

            public IdentityStandIn(X509Certificate2 clientCertificate, string refusal = null)
            {
                // A TcpListener on port 0 receives a free port from the OS and is stopped again,
                // so the HttpListener can bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // Requests are served one at a time on a background task; GetContextAsync throws
                // once Dispose closes the listener, and that ends the loop.
                Task.Run(async () =>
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

                        // The body is parsed as a URL-encoded form carrying client_id,
                        // client_secret, token and scope.
                        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                        var (code, json) = Answer(context.Request, form, clientCertificate, refusal);
                        context.Response.StatusCode = code;
                        context.Response.ContentType = "application/json";
                        var bytes = Encoding.UTF8.GetBytes(json);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            public string Url { get; }

            private static (int, string) Answer(HttpListenerRequest request, System.Collections.Specialized.NameValueCollection form, X509Certificate2 certificate, string refusal)
            {
                var basic = request.Headers["Authorization"];
                // Credentials come from a Basic Authorization header when there is one,
                // base64-decoded after the six-character "Basic " prefix; otherwise they are
                // joined from the form's client_id and client_secret fields. Either way they must
                // match the configured pair.
                var credentials = basic != null && basic.StartsWith("Basic ")
                    ? Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6)))
                    : $"{form["client_id"]}:{form["client_secret"]}";
                if (request.HttpMethod != "POST" || request.Url!.AbsolutePath != "/connect/token" || credentials != "talk:secret")
                    return (400, "{\"error\":\"invalid_client\"}");
                // The refusal is returned only after the client has been accepted, so bad
                // credentials are still answered with invalid_client first.
                if (refusal != null)
                    return (400, $"{{\"error\":\"{refusal}\"}}");
                // The assertion must name the issuer "talk" and be signed by the client
                // certificate's key. Only the public certificate is exported for the check, and
                // the audience is not validated.
                var principal = new JwtSecurityTokenHandler().ValidateToken(form["token"], new TokenValidationParameters
                    {
                        ValidIssuer = "talk",
                        ValidateAudience = false,
                        IssuerSigningKey = new X509SecurityKey(new X509Certificate2(certificate.Export(X509ContentType.Cert)))
                    }, out _);
                // The subject is read from "sub", with NameIdentifier as a fallback because the
                // JWT handler can map sub to that claim type. For example, subject user-1 with
                // scope talk.api gives the token at-user-1-talk.api.
                var subject = principal.FindFirst("sub")?.Value ?? principal.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)!.Value;
                return (200, $"{{\"access_token\":\"at-{subject}-{form["scope"]}\",\"token_type\":\"Bearer\",\"expires_in\":3600}}");
            }

            public void Dispose() => listener.Close();
        }

        /// <summary>
        /// The validity runs from a day before now to a day after, so small clock differences do
        /// not matter.
        /// </summary>
        private static X509Certificate2 CreateClientCertificate()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=talk", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        }

        /// <summary>
        /// The certificate enters configuration as a base64 PFX, which carries the private key the
        /// client signs assertions with; the token server checks signatures with the same
        /// certificate.
        /// </summary>
        private static IHost StartHost(string identityUrl, X509Certificate2 certificate) =>
            Host.CreateDefaultBuilder()
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                    {
                        ["PortalOpenIdConnectSettings:ClientId"] = "talk",
                        ["PortalOpenIdConnectSettings:ClientSecret"] = "secret",
                        ["PortalOpenIdConnectSettings:IdentityServiceUri"] = identityUrl,
                        ["PortalOpenIdConnectSettings:RsaCertificateBase64"] = Convert.ToBase64String(certificate.Export(X509ContentType.Pfx)),
                    }))
                .ConfigureServices((context, services) => services.AddPortalOpenIdConnectSettings(context.Configuration))
                .UseBackyard<GarroRiaModule>()
                .Build();

        [Fact]
        public async Task Access_token_of_a_portal_user_is_issued_for_the_signed_assertion()
        {
            using var certificate = CreateClientCertificate();
            using var identity = new IdentityStandIn(certificate);
            using var host = StartHost(identity.Url, certificate);

            var token = await host.Services.GetRequiredService<IPortalOpenIdConnectService>().GetAccessToken("user-1", "talk.api");

            Assert.Equal("at-user-1-talk.api", token);
        }

        [Fact]
        public async Task Unknown_user_gets_no_token_and_any_other_refusal_throws()
        {
            using var certificate = CreateClientCertificate();
            // Two servers, one refusing with user_not_found and one with invalid_grant, each
            // behind its own host, so each outcome is checked on its own.
            using var unknown = new IdentityStandIn(certificate, "user_not_found");
            using var refusing = new IdentityStandIn(certificate, "invalid_grant");
            using var unknownHost = StartHost(unknown.Url, certificate);
            using var refusingHost = StartHost(refusing.Url, certificate);

            Assert.Null(await unknownHost.Services.GetRequiredService<IPortalOpenIdConnectService>().GetAccessToken("user-2", "talk.api"));
            await Assert.ThrowsAnyAsync<Exception>(() => refusingHost.Services.GetRequiredService<IPortalOpenIdConnectService>().GetAccessToken("user-2", "talk.api"));
        }
    }
}

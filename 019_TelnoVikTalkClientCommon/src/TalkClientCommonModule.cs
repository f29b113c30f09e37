/*
 * Registers the Talk API sender and its factory as singletons, plus three named HttpClient
 * configurations matching the HttpClientTypes names. They differ in whether server certificate
 * checks are skipped and whether a proxy is used.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.WebProxy.Services;

namespace TelnoVik.Talk.Client.Common;

public class TalkClientCommonModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<ITalkApiSender, TalkApiSender>();
        dependencies.AddSingleton<IApiSenderFactory, ApiSenderFactory>();

        // DangerousAcceptAnyServerCertificateValidator makes this client accept any server
        // certificate without validation.
        dependencies.AddHttpClient(HttpClientTypes.NoValidateServerCertificate)
                    .ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler
                    {
                        ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator,
                    });

        // The proxy comes from IWebProxyService each time the handler is built, so that service
        // must be registered elsewhere, or GetRequiredService throws when the client is first
        // created.
        dependencies.AddHttpClient(HttpClientTypes.WithProxy.ValidateServerCertificate)
                    .ConfigurePrimaryHttpMessageHandler(sp =>
                         new HttpClientHandler
                         {
                             Proxy = sp.GetRequiredService<IWebProxyService>().Get()!,
                         });

        // Combines the proxy from IWebProxyService with accepting any server certificate.
        dependencies.AddHttpClient(HttpClientTypes.WithProxy.NoValidateServerCertificate)
                    .ConfigurePrimaryHttpMessageHandler(sp =>
                         new HttpClientHandler
                         {
                             Proxy = sp.GetRequiredService<IWebProxyService>().Get()!,
                             ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator,
                         });
    }
}

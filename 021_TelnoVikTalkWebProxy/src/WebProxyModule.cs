/*
 * Wires the proxy feature into the application: registers WebProxyService as one shared instance
 * behind IWebProxyService, and adds the bypass-host entity with its Mongo class map to the MongoDB
 * context.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.WebProxy.Entities;
using TelnoVik.Talk.WebProxy.Maps;
using TelnoVik.Talk.WebProxy.Services;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;

namespace TelnoVik.Talk.WebProxy;

public class WebProxyModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.AddSingleton<IWebProxyService, WebProxyService>();

        dependencies.ConfigureMongoDbContext(builder =>
        {
            builder.TryAddEntity<WebProxyBypassHost, WebProxyBypassHostMap>(dependencies);
        });
    }
}

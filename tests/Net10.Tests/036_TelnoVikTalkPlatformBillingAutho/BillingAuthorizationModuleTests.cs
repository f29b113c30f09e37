using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Talk.GarroRia.Extensions;
using TelnoVik.Talk.Platform.Billing.Authorization;
using TelnoVik.Talk.Platform.Billing.Authorization.Client;
using Tests.TelnoVikBilly;
using Xunit;

namespace Tests.TelnoVikTalkPlatformBillingAutho
{
    /// <summary>
    /// Billing authorization of part 036 (BillingAuthorizationModule through Backyard hosting): the client finds the
    /// billing authorization API by its service name in cluster config, which points at the loopback billing stand-in.
    /// </summary>
    public class BillingAuthorizationModuleTests
    {
        [Fact]
        public async Task Subscription_is_read_as_unpaid_from_the_billing_service()
        {
            using var billing = new BillingStandIn();
            var topology = Path.Combine(AppContext.BaseDirectory, "settings", "singular", "default", "Billy.Billing.AuthorizationApi");
            // CreateDirectory creates each missing folder on the path and does nothing for folders
            // that exist, so repeated runs do not fail here.
            Directory.CreateDirectory(Path.GetDirectoryName(topology)!);
            // WriteAllText overwrites the file, so each run points the client at its own
            // BillingStandIn and not at the URL of an earlier run.
            File.WriteAllText(topology, billing.Url + Environment.NewLine);
            var apiKey = Guid.NewGuid();
            // The API key is a new Guid for each run, so finding it in the headers shows it came
            // from this configuration.
            using var host = Host.CreateDefaultBuilder()
                                 .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> {["PortalSettings:PortalApiKey"] = apiKey.ToString()}))
                                 .ConfigureServices((context, services) => services.AddPortalServiceSettings(context.Configuration))
                                 .UseBackyard<BillingAuthorizationModule>()
                                 .Build();
            var subscriptionId = Guid.NewGuid();

            var result = await host.Services.GetRequiredService<IBillingAuthorizationClient>().GetSubscriptionAsync(subscriptionId);

            Assert.Equal(SubscriptionState.Inactive, result.EnsuredValue.State);
            var request = billing.Requests.Single();
            Assert.Equal($"auth/subscriptions/{subscriptionId}", request.Path);
            // The key is searched for in the whole header text and not under a single header name.
            Assert.Contains(apiKey.ToString(), request.Headers.ToString());
        }
    }
}

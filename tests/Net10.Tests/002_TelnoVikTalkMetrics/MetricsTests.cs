using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json.Linq;
using TelnoVik.Talk.Metrics;
using TelnoVik.Talk.Metrics.Enums;
using TelnoVik.Talk.Metrics.Extensions;
using Tests.KonturMetrikaApiProducer;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.TelnoVikTalkMetrics;

public class MetricsTests
{
    [Fact]
    public void A_metric_sent_by_a_service_reaches_the_metrika_topic()
    {
        using var metrika = new MetrikaStandIn();
        // A 100 ms send period keeps the batch flush well inside the 10-second wait below; Topic
        // and Key end up in the posted path.
        var settings = new Dictionary<string, string>
        {
            ["Metric:Endpoint"] = metrika.Url.ToString(),
            ["Metric:Topic"] = "talk-metrics",
            ["Metric:Key"] = "talk",
            ["Metric:BufferCapacity"] = "100",
            ["Metric:SendPeriodInMs"] = "100",
        };
        using var host = new HostBuilder()
                         .ConfigureAppConfiguration(c => c.AddInMemoryCollection(settings))
                         .ConfigureServices((context, services) =>
                         {
                             services.AddMetricsSettings(context.Configuration);
                             services.AddSingleton<ILog>(new SilentLog());
                         })
                         .UseBackyard<MetricsModule>()
                         .Build();

        var metrics = host.Services.GetRequiredService<IMetricsService>();
        // The service refuses an action name it does not list, and it does so before anything is
        // queued.
        Assert.Throws<ArgumentOutOfRangeException>(() => metrics.Send("unlisted", new MetricsParameters()));
        metrics.Send(MetricAction.SetPinCode, new MetricsParameters { DomainId = "team-1", RoomName = "blue" });

        var request = metrika.Next(TimeSpan.FromSeconds(10));
        // The path is built from Topic, then Key: /v1/sources/talk-metrics/topics/talk/events.
        Assert.Equal("/v1/sources/talk-metrics/topics/talk/events", request.Path);
        // The body is a JSON array; Single shows that the refused call added no event to the
        // batch.
        var sent = (JObject)JArray.Parse(request.Body).Single();
        Assert.Equal("settings", (string)sent["path"]["category"]);
        Assert.Equal("setPinCode", (string)sent["path"]["action"]);
        Assert.Equal("blue", (string)sent["variables"]["roomName"]["value"]);
        Assert.Equal("team-1", (string)sent["variables"]["domainId"]["value"]);
    }
}

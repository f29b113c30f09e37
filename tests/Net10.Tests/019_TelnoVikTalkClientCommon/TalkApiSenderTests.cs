/*
 * Checks the Talk API sender against the loopback server. A POST with a path template, a query
 * parameter and an API key must arrive as expected, with its JSON answer read back. A 404 with an
 * error body must map to TalkApiNotFoundException carrying the error code. The host runs the
 * client common module and is started before the sender is resolved.
 */
using System.Net;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Client.Common.Exceptions;
using Xunit;

namespace Tests.TelnoVikTalkClientCommon;

public class TalkApiSenderTests
{
    public class Item
    {
        public string Name { get; set; }
    }

    [Fact]
    public async Task Sender_posts_with_the_api_key_and_maps_an_error_answer_to_its_exception()
    {
        // Paths starting with /api/items/known get a 200 with an item, and any other path gets a
        // 404 with an error body.
        using var server = new LoopbackHttpServer(request => request.PathAndQuery.StartsWith("/api/items/known")
                                                                 ? (200, "{\"name\":\"answered\"}")
                                                                 : (404, "{\"errorCode\":\"ItemNotFound\",\"errorMessage\":\"нет такого\"}"));
        using var host = new HostBuilder().UseBackyard<TalkClientCommonModule>().Build();
        await host.StartAsync();
        var sender = host.Services.GetRequiredService<ITalkApiSender>();
        var config = new TalkApiClientConfiguration(new Uri(server.Url), "secret-key", AuthTokenType.ApiKey, TimeSpan.FromSeconds(10));

        var found = await sender.Post<Item, Item>(config, "api/items/{id}", new Item { Name = "asked" },
                                                  new Dictionary<string, string> { ["id"] = "known" }, queryParameters: ("q", "a b"));
        Assert.Equal("answered", found.EnsureResponse("get item")!.Name);
        var request = Assert.Single(server.Requests);
        Assert.Equal("POST", request.Method);
        Assert.Equal("/api/items/known?q=a%20b", request.PathAndQuery);
        Assert.Equal("secret-key", request.Headers["X-API-Key"]);
        Assert.Contains("\"name\":\"asked\"", request.Body);

        var missing = await sender.Get<Item>(config, "api/items/other");
        var error = Assert.Throws<TalkApiNotFoundException>(() => missing.EnsureResponse("get item", forwardBusinessErrors: true));
        Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
        Assert.Equal("ItemNotFound", error.Error!.ErrorCode);
        // Assert.Throws checks the exact type, so EnsureSuccessful on the same 404 raises exactly
        // TalkApiException, unlike EnsureResponse with forwarded business errors.
        Assert.Throws<TalkApiException>(() => missing.EnsureSuccessful("get item"));
        await host.StopAsync();
    }
}

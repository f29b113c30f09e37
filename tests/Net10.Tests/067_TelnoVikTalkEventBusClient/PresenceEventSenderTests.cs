/*
 * Checks two ways presence events reach the event bus. In the first, a real host with the event
 * bus client module sends a status change, and the test plays the bus with a local HttpListener.
 * It accepts one request, reads it, answers 200, and only then awaits the send. In the second, the
 * queued sender is built directly over a fake bus that holds back its first answer. That lets a
 * second event be queued while a post is still in flight. The test and the fake bus order their
 * steps through two shared TaskCompletionSource objects.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Talk.Platform.EventBus.Api.Client;
using Talk.Platform.EventBus.Api.Models;
using Talk.Platform.EventBus.Api.Models.Presence;
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.EventBus.Client;
using TelnoVik.Talk.EventBus.Client.Extensions;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Services;
using Xunit;

namespace Tests.TelnoVikTalkEventBusClient;

public class PresenceEventSenderTests
{
    [Fact]
    public async Task Presence_status_change_is_posted_to_the_event_bus_state_endpoint()
    {
        // Binding to port 0 makes the OS pick a free port. The probe is stopped at once so that
        // HttpListener can take the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var eventBus = new HttpListener();
        // HttpListener requires prefixes that end with a slash. The same URL goes into
        // EventBus:ServiceUrl, so the client posts to this listener.
        eventBus.Prefixes.Add($"http://127.0.0.1:{port}/");
        eventBus.Start();

        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["EventBus:ServiceUrl"] = $"http://127.0.0.1:{port}/",
                ["EventBus:ApiKey"] = "event-bus-key",
            })
            .Build();
        using var host = new HostBuilder()
            .ConfigureServices(services => services.AddEventBusSettings(configuration))
            .UseBackyard<EventBusClientModule>()
            .Build();
        // The host has to be started before the sender is resolved and used.
        await host.StartAsync();

        // The send task is kept rather than awaited. The test needs to accept and answer the
        // request first, and awaits this task only after answering.
        var sending = host.Services.GetRequiredService<IPresenceEventSender>()
                          .SendStatusChange("domain-1", "user-1", "login@domain-1", PresenceEvent.EnterMeeting, "device-1", "room-1");
        // WaitAsync bounds the wait, so a request that never arrives fails the test with a
        // TimeoutException instead of hanging it.
        var context = await eventBus.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
        var method = context.Request.HttpMethod;
        var path = context.Request.Url!.AbsolutePath;
        var apiKey = context.Request.Headers["X-API-Key"];
        using var body = await JsonDocument.ParseAsync(context.Request.InputStream);
        // Clone copies the root element so that it no longer depends on the JsonDocument, whose
        // buffers are released when the document is disposed.
        var json = body.RootElement.Clone();
        context.Response.StatusCode = 200;
        // Closing the response with status 200 completes the sender's HTTP call, which lets the
        // awaited send finish.
        context.Response.Close();
        await sending.WaitAsync(TimeSpan.FromSeconds(10));
        await host.StopAsync();

        Assert.Equal("POST", method);
        Assert.Equal("/v1/state", path);
        Assert.Equal("event-bus-key", apiKey);
        // The body is a JSON array, and it must hold exactly one state update.
        var update = Assert.Single(json.EnumerateArray());
        Assert.Equal(1, update.GetProperty("eventType").GetInt32()); // PresenceStatus
        Assert.Equal("domain-1", update.GetProperty("domainId").GetString());
        Assert.Equal("user-1", update.GetProperty("userId").GetString());
        var payload = update.GetProperty("payload");
        // The event is compared as the integer value of the enum, since that is how it appears in
        // the JSON payload.
        Assert.Equal((int)PresenceEvent.EnterMeeting, payload.GetProperty("event").GetInt32());
        Assert.Equal("device-1", payload.GetProperty("deviceId").GetString());
        Assert.Equal("room-1", payload.GetProperty("roomName").GetString());
    }

    [Fact]
    public async Task Events_queued_while_a_flush_is_sending_are_sent_when_the_sender_is_disposed()
    {
        var eventBus = new HeldEventBus();
        // The sender is built by hand. AllExperimentsOn answers every IsExperimentEnabled call
        // with true.
        var sender = new QueuedPresenceEventSender(eventBus, new AllExperimentsOn(), NullLogger<QueuedPresenceEventSender>.Instance);

        sender.EnqueueOnline("domain-1", "user-1", "device-1");
        // FirstPost completes once the fake bus has recorded user-1 and is about to wait on
        // Answer. From here on, a flush is in flight.
        await eventBus.FirstPost.Task.WaitAsync(TimeSpan.FromSeconds(10));
        sender.EnqueueOffline("domain-1", "user-2", "device-2");
        // Disposal starts while the first post is still held. Answer is released only afterwards,
        // so user-2 is queued behind a flush that has not finished.
        var disposing = sender.DisposeAsync().AsTask();
        eventBus.Answer.SetResult();
        await disposing.WaitAsync(TimeSpan.FromSeconds(10));

        // Both users must be posted, in order: user-1 by the first flush and user-2 during
        // disposal.
        Assert.Equal(["user-1", "user-2"], eventBus.Posted);
    }

    /// <summary>The event bus holding its answer to the first post until the test lets it go.</summary>
    private sealed class HeldEventBus : IEventBusApiClient
    {
        /// <summary>
        /// RunContinuationsAsynchronously keeps waiters from running inline on the thread that
        /// completes the source. Otherwise, TrySetResult inside PostStateUpdate could run the
        /// test's continuation before the post reaches its await on Answer.
        /// </summary>
        public TaskCompletionSource FirstPost { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public TaskCompletionSource Answer { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// Posted is filled under a lock because posts may run on different threads.
        /// </summary>
        public List<string> Posted { get; } = [];

        public async Task<TalkApiResponse> PostStateUpdate<TPayload>(List<StateUpdateRequest<TPayload>> requests)
        {
            lock (Posted)
                Posted.AddRange(requests.Select(r => r.UserId));
            // TrySetResult succeeds only on the first call. So only the first post waits for
            // Answer, and every later post returns at once.
            if (FirstPost.TrySetResult())
                await Answer.Task;
            return new TalkApiResponse { IsSuccessful = true, StatusCode = HttpStatusCode.OK };
        }

        /// <summary>
        /// Members the tests never call throw NotSupportedException.
        /// </summary>
        public Task<TalkApiResponse<TResponse>> GetState<TResponse>(EventType eventType, string domainId, string userId, params (string parameter, string value)[] queryParameters) => throw new NotSupportedException();
        public Task<TalkApiResponse> PostEvent<TPayload>(EventType eventType, string domainId, TPayload payload) => throw new NotSupportedException();
        public Task<IEventBusSubscription> Subscribe(string consumerId, EventType[] eventTypes, SubscribeFilters filters = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }

    /// <summary>
    /// Both IsExperimentEnabled overloads return true. The remaining members throw
    /// NotSupportedException.
    /// </summary>
    private sealed class AllExperimentsOn : IExperimentService
    {
        public Task<bool> IsExperimentEnabled(string experimentName, string userId, string domainAddress) => Task.FromResult(true);
        public Task<bool> IsExperimentEnabled(string experimentName, ExperimentOptions options) => Task.FromResult(true);
        public Task<UserExperiments> GetExperiments(string userId, string domainAddress) => throw new NotSupportedException();
        public Task<UserExperiments> GetExperiments(ExperimentOptions options) => throw new NotSupportedException();
        public Task<string> GetExperimentData(string experimentName) => throw new NotSupportedException();
    }
}

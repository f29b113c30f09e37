/*
 * Tests the Talk messaging extensions over MassTransit on a live RabbitMQ broker. StartBus builds
 * a host from a Backyard module that registers consumers and waits until the bus is up. The tests
 * then publish or send events and wait on the static TaskCompletionSource fields that the
 * consumers complete. TalkConsumerVersion attributes decide which versioned consumer endpoints
 * exist, and one test resolves the generated consumer definitions without a broker to check their
 * endpoint names. Each static Received source can be completed only once per test process, so each
 * is awaited by one test only.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Backyard.Modules;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Messaging.Extensions.Attribute;
using TelnoVik.Talk.Messaging.Extensions.Endpoints;
using TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;
using TelnoVik.Talk.Messaging.Extensions.Extensions;
using TelnoVik.Talk.Messaging.Extensions.Services;
using Xunit;

namespace Tests.TelnoVikTalkMessagingExtensions;

// Needs RabbitMQ on loopback (.ci/run starts it); TALK_TEST_RABBITMQ gives another bus address.
public class BusSenderTests
{
    /// <summary>
    /// When the variable is unset, the tests use a local broker on the default AMQP port.
    /// </summary>
    private static readonly string BusAddress = Environment.GetEnvironmentVariable("TALK_TEST_RABBITMQ") ?? "amqp://127.0.0.1:5672/";

    [Fact]
    public async Task Published_event_reaches_broadcasting_consumer_on_the_broker()
    {
        var text = Guid.NewGuid().ToString();
        // PingModule registers only PingConsumer, so PingConsumer is the only consumer this host
        // runs.
        using var host = await StartBus<PingModule>();
        try
        {
            // The event goes through the Talk IMessageSender, not through IBus directly.
            await host.Services.GetRequiredService<IMessageSender>().PublishEventAsync(new PingEvent { Text = text });

            // The Guid text ties the received message to this publish, and 30 seconds leaves room
            // for a slow broker.
            var received = await PingConsumer.Received.Task.WaitAsync(TimeSpan.FromSeconds(30));
            Assert.Equal(text, received);
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public async Task Event_reaches_each_of_two_consumers_that_both_deduplicate_it()
    {
        var text = Guid.NewGuid().ToString();
        using var host = await StartBus<TwoVersionsModule>();
        try
        {
            // One event with one id, delivered to the first consumer's endpoint and, once handled
            // there, to the second's, as a publish reaches both.
            var bus = host.Services.GetRequiredService<IBus>();
            // Both sends use one MessageId, and the second consumer still receives the event, so
            // deduplication is kept separately for each consumer.
            var messageId = NewId.NextGuid();
            // The exchange name comes from the same formatter that names the consumer endpoints,
            // so the send reaches that consumer's endpoint.
            var first = await bus.GetSendEndpoint(new Uri("exchange:" + MassTransitExtensions.EndpointNameFormatter.Consumer<FirstAuditConsumer>()));
            await first.Send(new AuditedEvent { Text = text }, x => x.MessageId = messageId);
            Assert.Equal(text, await FirstAuditConsumer.Received.Task.WaitAsync(TimeSpan.FromSeconds(30)));

            var second = await bus.GetSendEndpoint(new Uri("exchange:" + MassTransitExtensions.EndpointNameFormatter.Consumer<SecondAuditConsumer>()));
            await second.Send(new AuditedEvent { Text = text }, x => x.MessageId = messageId);
            Assert.Equal(text, await SecondAuditConsumer.Received.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        }
        finally
        {
            await host.StopAsync();
        }
    }

    [Fact]
    public void Old_version_of_a_consumer_gets_its_own_versioned_endpoint()
    {
        // A container with only options and the consumer registration is enough, and no bus is
        // started.
        using var provider = new ServiceCollection().AddOptions().AddRegularBroadcastingConsumer<LegacyAuditConsumer>().BuildServiceProvider();
        var formatter = MassTransitExtensions.EndpointNameFormatter;
        var name = formatter.Consumer<LegacyAuditConsumer>();

        // OldVersion V1 and NewVersion V2 on LegacyAuditConsumer give two definitions whose
        // endpoint names are the consumer's name with _V1 and _V2 added.
        Assert.Equal(name + "_V1", provider.GetRequiredService<IConsumerDefinition<OldVersionConsumer<LegacyAuditConsumer, AuditedEvent>>>().GetEndpointName(formatter));
        Assert.Equal(name + "_V2", provider.GetRequiredService<IConsumerDefinition<NewVersionConsumer<LegacyAuditConsumer, AuditedEvent>>>().GetEndpointName(formatter));
    }

    // A host with the messaging of the given module on the broker, started once its bus is.
    private static async Task<IHost> StartBus<TModule>() where TModule : IModule
    {
        // The config keys give the broker address and the guest credentials. WaitUntilStarted
        // makes StartAsync return only once the bus has started, so the tests do not send before
        // it is connected.
        var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MassTransit:BusAddress"] = BusAddress,
                ["MassTransit:Username"] = "guest",
                ["MassTransit:Password"] = "guest",
            }))
            .ConfigureServices((context, services) => services
                .AddMessaging(context.Configuration.GetMessagingSettings())
                .Configure<MassTransitHostOptions>(o => o.WaitUntilStarted = true))
            .UseBackyard<TModule>()
            .Build();
        // Starting gives up after 60 seconds if the broker cannot be reached.
        using var startTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        await host.StartAsync(startTimeout.Token);
        return host;
    }

    /// <summary>
    /// Message shared by the two audit consumers and the legacy one.
    /// </summary>
    public class AuditedEvent
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Registers two consumers of the same message, each on its own endpoint.
    /// </summary>
    private class TwoVersionsModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddRegularBroadcastingConsumer<FirstAuditConsumer>();
            dependencies.AddRegularBroadcastingConsumer<SecondAuditConsumer>();
        }
    }

    // Old and new versions both consumed, so the idempotency guard is on for each consumer.
    [TalkConsumerVersion(NewVersion = "V2", OldConsumerDefinitionType = typeof(RegularBroadcastingConsumerDefinition<>))]
    public class FirstAuditConsumer(ILogger<FirstAuditConsumer> logger) : AuditConsumer(logger)
    {
        /// <summary>
        /// RunContinuationsAsynchronously keeps the awaiting test code from running inline, inside
        /// TrySetResult, on the consumer's thread.
        /// </summary>
        public static readonly TaskCompletionSource<string> Received = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public override Task ConsumeAsync(AuditedEvent message, CancellationToken token)
        {
            Received.TrySetResult(message.Text);
            return Task.CompletedTask;
        }
    }

    [TalkConsumerVersion(NewVersion = "V2", OldConsumerDefinitionType = typeof(RegularBroadcastingConsumerDefinition<>))]
    public class SecondAuditConsumer(ILogger<SecondAuditConsumer> logger) : AuditConsumer(logger)
    {
        public static readonly TaskCompletionSource<string> Received = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public override Task ConsumeAsync(AuditedEvent message, CancellationToken token)
        {
            Received.TrySetResult(message.Text);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// It is the only consumer here that sets both OldVersion and NewVersion, and this is what
    /// produces the _V1 and _V2 endpoints checked above.
    /// </summary>
    [TalkConsumerVersion(OldVersion = "V1", NewVersion = "V2", OldConsumerDefinitionType = typeof(RegularBroadcastingConsumerDefinition<>))]
    public class LegacyAuditConsumer(ILogger<LegacyAuditConsumer> logger) : AuditConsumer(logger)
    {
        public override Task ConsumeAsync(AuditedEvent message, CancellationToken token) => Task.CompletedTask;
    }

    /// <summary>
    /// Shared base that gives every audit consumer the log properties and error text that
    /// TalkConsumer asks for.
    /// </summary>
    public abstract class AuditConsumer(ILogger logger) : TalkConsumer<AuditedEvent>(logger)
    {
        /// <summary>
        /// Logs the message text under the key text.
        /// </summary>
        protected override (string, object)[] GetLogProperties(AuditedEvent message) => [("text", message.Text)];

        protected override (string, object[]) GetErrorLogInfo(AuditedEvent message, Exception exception) => ("Audit failed", []);
    }

    public class PingEvent
    {
        public string Text { get; set; }
    }

    private class PingModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddRegularBroadcastingConsumer<PingConsumer>();
        }
    }

    /// <summary>
    /// Declares only NewVersion V1 and turns PublishOldVersion off.
    /// </summary>
    [TalkConsumerVersion(NewVersion = "V1", PublishOldVersion = false)]
    public class PingConsumer : TalkConsumer<PingEvent>
    {
        public static readonly TaskCompletionSource<string> Received = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public PingConsumer(ILogger<PingConsumer> logger) : base(logger)
        {
        }

        public override Task ConsumeAsync(PingEvent message, CancellationToken token)
        {
            Received.TrySetResult(message.Text);
            return Task.CompletedTask;
        }

        protected override (string, object)[] GetLogProperties(PingEvent message) => [("text", message.Text)];

        protected override (string, object[]) GetErrorLogInfo(PingEvent message, Exception exception) => ("Ping failed", []);
    }
}

/*
 * Publishes events to RabbitMQ through the MassTransit bus behind a Polly circuit breaker, giving
 * each publish a fresh message id and a ten-second cap. PublishWithIdAsync does the work and lets
 * timeouts, cancellations and open-circuit errors reach the caller. PublishEventAsync wraps it and
 * only logs those three. The breaker lives in an instance field, and AddMessaging registers this
 * class as a singleton, so all publishers in one container share its state.
 */
using Backyard.Messaging;
using MassTransit;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.CircuitBreaker;
using Polly.Timeout;

namespace TelnoVik.Talk.Messaging.Extensions.Services;

/// <summary>
/// События отбрасываются при недоступности MQ, не задерживая контроллер:
/// публикация ограничена таймаутом, за RabbitMQ следит автомат: после серии отказов он
/// прекращает попытки и начинает отбрасывать события сразу на 10s
/// </summary>
public class BusSender(
    IBus bus,
    ILogger<BusSender> logger) : IMessageSender
{
    private static readonly TimeSpan DefaultPublishTimeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Only these two exception types count toward opening the breaker; other exceptions from
    /// Publish do not.
    /// </summary>
    private static readonly PredicateBuilder<object> PublishFailurePredicate = new PredicateBuilder<object>()
                                                                               .Handle<TimeoutRejectedException>()
                                                                               .Handle<OperationCanceledException>();

    /// <summary>
    /// With MinimumThroughput 3, FailureRatio 1 and a 10-second window, the breaker opens only when
    /// at least three calls within 10 seconds all failed. Three timeouts in a row open it, while
    /// two timeouts and one success keep it closed.
    /// </summary>
    private readonly ResiliencePipeline _pipeline = BuildPipeline(logger);

    public Task SendCommandAsync<TCommand>(TCommand command, string serviceName, CancellationToken token = default)
        where TCommand : class, new()
    {
        throw new NotSupportedException();
    }

    public async Task PublishEventAsync<TEvent>(TEvent evt, CancellationToken token = default)
        where TEvent : class, new()
    {
        // Timeouts, cancellation and an open circuit are logged and swallowed so the caller
        // carries on; any other exception from the publish propagates.
        try
        {
            await PublishWithIdAsync(evt, token);
        }
        catch (Exception e) when (e is TimeoutRejectedException or BrokenCircuitException or OperationCanceledException)
        {
            logger.LogError(e, "Failed to publish {EventType}: {Reason}", typeof(TEvent).Name, e.Message);
        }
    }

    /// <summary>
    /// В отличие от PublishEventAsync не подавляет исключения: в будущем сервисы
    /// смогут требовать гарантированную публикацию
    /// </summary>
    public async Task<Guid> PublishWithIdAsync<TEvent>(TEvent evt, CancellationToken token = default)
        where TEvent : class, new()
    {
        // The id is generated before publishing and stamped on the message, so the caller gets the
        // same id that consumers will see.
        var messageId = NewId.NextGuid();
        // A cancellable caller token is linked so either side can cancel; otherwise a standalone
        // source is made. CancelAfter then caps both cases at ten seconds, e.g. a caller token
        // with a 30-second deadline still stops the publish at 10 seconds.
        using var timeoutCts = token.CanBeCanceled
            ? CancellationTokenSource.CreateLinkedTokenSource(token)
            : new CancellationTokenSource(DefaultPublishTimeout);
        timeoutCts.CancelAfter(DefaultPublishTimeout);
        var timeoutToken = timeoutCts.Token;

        // Only the publish receives timeoutToken, so an expired timeout surfaces as
        // OperationCanceledException inside the pipeline and counts as a breaker failure.
        await _pipeline.ExecuteAsync(
            async _ => await bus.Publish(evt, x => { x.MessageId = messageId; }, timeoutToken),
            // Здесь обязательно не передавать оригинальный токен, это может нарушить логику CircuitBreaker
            CancellationToken.None);
        return messageId;
    }

    /// <summary>
    /// Автоматический выключатель
    /// </summary>
    private static ResiliencePipeline BuildPipeline(ILogger<BusSender> logger) =>
        new ResiliencePipelineBuilder()
            .AddCircuitBreaker(new CircuitBreakerStrategyOptions
            {
                ShouldHandle = PublishFailurePredicate,
                MinimumThroughput = 3,
                FailureRatio = 1,
                SamplingDuration = TimeSpan.FromSeconds(10),
                /*
                * Пока автомат разомкнут (10s) события сразу получают BrokenCircuitException, лишних попыток с таймаутами нет
                */
                BreakDuration = TimeSpan.FromSeconds(10),
                OnOpened = args =>
                           {
                               logger.LogError("Circuit breaker opened. RabbitMQ publish disabled for {BreakDuration}s", args.BreakDuration.TotalSeconds);
                               return default;
                           },
                OnClosed = _ =>
                           {
                               logger.LogInformation("Circuit breaker: closed");
                               return default;
                           },
                OnHalfOpened = _ =>
                               {
                                   // Half-open lets a trial publish through, and its outcome
                                   // decides whether the breaker closes or opens again.
                                   logger.LogInformation("Circuit breaker: half-open, probing RabbitMQ");
                                   return default;
                               }
            })
            .Build();
}

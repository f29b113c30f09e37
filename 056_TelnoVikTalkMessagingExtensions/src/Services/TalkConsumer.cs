/*
 * Base class for message consumers that adds duplicate suppression, logging and audit context
 * around a subclass's ConsumeAsync. Consume first asks MessageIdempotencyGuard whether the message
 * was already handled. It then opens log and audit scopes that last through processing, and on
 * failure it logs, clears the guard entry and rethrows.
 */
using MassTransit;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.AuditLog.Context;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Messaging.Extensions.Services;

public abstract class TalkConsumer<TMessage> : IConsumer<TMessage>
    where TMessage : class
{
    protected readonly ILogger Logger;

    protected TalkConsumer(ILogger logger)
    {
        Logger = logger;
    }

    public abstract Task ConsumeAsync(TMessage message, CancellationToken token);

    async Task IConsumer<TMessage>.Consume(ConsumeContext<TMessage> context)
    {
        var message = context.Message;
        // A missing MessageId becomes Guid.Empty, so the guard always gets a string key.
        var messageId = context.MessageId ?? Guid.Empty;
        // Duplicates return before any scope or log is opened, and the guard answers false for
        // consumer and message pairs that were never enabled.
        if (MessageIdempotencyGuard.Instance.IsMessageProcessed(GetType(), typeof(TMessage), messageId.ToString()))
            return;

        using var _ = LogTopLevelContextScope.Create(
        [
            ("entryType", "messaging"),
            ("eventHandler", GetType().FullName),
            ("eventType", typeof(TMessage).Name),
            ("eventMessageId", context.MessageId),
        ]);
        var auditData = new AuditData
                        {
                            ActorType = "Internal",
                            ActorId = GetType().Name,
                        };
        using var _1 = AuditContextScope.Create(auditData);

        LogTopLevelContextScope.Context.Set(GetLogProperties(message));

        try
        {
            Logger.LogDebug("Старт обработки сообщения события {MessageType}", message.GetType());
            await ConsumeAsync(context.Message, context.CancellationToken);
            Logger.LogDebug("Финиш обработки сообщения события {MessageType}", message.GetType());
        }
        catch (Exception exception)
        {
            var (errorMessage, errorParameters) = GetErrorLogInfo(message, exception);
            Logger.ErrorExceptionWithProperties(errorMessage, exception, errorParameters);
            // Clearing the entry lets a redelivery after this rethrow be processed instead of
            // being skipped as a duplicate.
            MessageIdempotencyGuard.Instance.ResetMessageProcessed(messageId.ToString());
            throw;
        }
    }

    protected abstract (string, object)[] GetLogProperties(TMessage message);
    protected abstract (string, object[]) GetErrorLogInfo(TMessage message, Exception exception);
}

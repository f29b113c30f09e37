/*
 * Builds AuditLogEvent records and hands them to an IAuditLogWriter. The WriteEventParams
 * overloads read the ambient AuditContextScope at write time, optionally overridden by an
 * AuditLogActorInfo. The AuditLogInfo overloads use a snapshot taken earlier by
 * AuditLogInfo.Create, including its timestamp. Success and failure variants mark the data with
 * IsOperationSuccess as the string "True" or "False", and failures also add ErrorMessage.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Context;
using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.AuditLog.Services;

namespace TelnoVik.Talk.AuditLog.Extensions;

public static class AuditLogWriterExtensions
{
    public static void WriteEvent(this IAuditLogWriter auditLogWriter, WriteEventParams writeEventParams, ILogger logger, AuditLogActorInfo? actorInfo = null)
    {
        var context = AuditContextScope.Current;
        // With neither source there is no actor to record, so the error is logged with a stack
        // trace and the event is dropped.
        if (context is null && actorInfo is null)
        {
            logger.LogError("Не задан контекст для аудит-логирования. {StackTrace}", Environment.StackTrace);
            return;
        }

        // Each field falls back on its own: an actorInfo with ActorId set but Email null still
        // takes Email from the context.
        var domainId = actorInfo?.DomainId ?? context?.DomainId;
        var actorId = actorInfo?.ActorId ?? context?.ActorId;
        var actorType = actorInfo?.ActorType ?? context?.ActorType;
        var sessionId = actorInfo?.SessionIdHash ?? context?.SessionIdHash;
        var email = actorInfo?.Email ?? context?.Email;
        var ip = actorInfo?.ClientIp ?? context?.ClientIp;
        var deviceId = actorInfo?.DeviceId ?? context?.DeviceId;

        // The email goes into the caller's own UserDataEvent dictionary and overwrites any Email
        // entry there; a null or empty email leaves the dictionary untouched.
        if (!string.IsNullOrEmpty(email))
            writeEventParams.UserDataEvent["Email"] = email;
        // DomainId from the params wins over both actorInfo and context, and Timestamp is the
        // moment of writing.
        var logEvent = new AuditLogEvent
        {
            ActorId = actorId,
            ActorType = actorType,
            Timestamp = DateTime.UtcNow,
            Product = "vcs",
            EventType = writeEventParams.AuditLogEventType.ToString(),
            DomainId = writeEventParams.DomainId ?? domainId,
            ActorIp = ip,
            DeviceId = deviceId,
            SessionId = sessionId,
            Data = writeEventParams.UserDataEvent,
        };

        auditLogWriter.WriteEvent(logEvent);
    }

    public static void WriteSuccessEvent(this IAuditLogWriter auditLogWriter, WriteEventParams writeEventParams, ILogger logger)
    {
        writeEventParams.UserDataEvent["IsOperationSuccess"] = true.ToString();
        auditLogWriter.WriteEvent(writeEventParams, logger);
    }

    /// <summary>
    /// There is no actor override and no domain id here, so the event depends on an ambient
    /// context; without one, only the missing-context error is logged.
    /// </summary>
    public static void WriteFailedEvent(this IAuditLogWriter auditLogWriter, AuditLogEventType auditLogEventType, string errorMessage, ILogger logger)
    {
        var userDataEvent = new Dictionary<string, object>
        {
            ["IsOperationSuccess"] = false.ToString(),
            ["ErrorMessage"] = errorMessage,
        };
        var writeEventParams = new WriteEventParams(auditLogEventType)
        {
            UserDataEvent = userDataEvent,
        };
        auditLogWriter.WriteEvent(writeEventParams, logger);
    }

    public static void WriteSuccessEvent(this IAuditLogWriter auditLogWriter, AuditLogEventType auditLogEventType, AuditLogInfo auditLogInfo)
    {
        var trackingUserDataEvent = new Dictionary<string, object>
        {
            ["IsOperationSuccess"] = true.ToString(),
            ["Email"] = auditLogInfo.Email,
        };

        auditLogWriter.WriteEvent(auditLogEventType, auditLogInfo, trackingUserDataEvent);
    }

    /// <summary>
    /// A null errorMessage or Email is stored as a null value under its key instead of being left
    /// out.
    /// </summary>
    public static void WriteFailedEvent(this IAuditLogWriter auditLogWriter, AuditLogEventType auditLogEventType, AuditLogInfo auditLogInfo, string? errorMessage = null)
    {
        var trackingUserDataEvent = new Dictionary<string, object>
        {
            ["IsOperationSuccess"] = false.ToString(),
            ["ErrorMessage"] = errorMessage,
            ["Email"] = auditLogInfo.Email,
        };

        auditLogWriter.WriteEvent(auditLogEventType, auditLogInfo, trackingUserDataEvent);
    }

    private static void WriteEvent(this IAuditLogWriter auditLogWriter, AuditLogEventType auditLogEventType, AuditLogInfo auditLogInfo, Dictionary<string, object>? userDataEvent)
    {
        // Entries are copied into a new dictionary, so the event does not share the dictionary
        // passed in; a null userDataEvent gives empty data.
        var dictionary = new Dictionary<string, object>();
        if (userDataEvent != null)
        {
            foreach (var kv in userDataEvent)
                dictionary[kv.Key] = kv.Value;
        }

        // Timestamp comes from the snapshot, not the write time, so it is default(DateTime) when
        // Create found no context.
        var logEvent = new AuditLogEvent
        {
            ActorId = auditLogInfo.ActorId,
            ActorType = auditLogInfo.ActorType,
            Timestamp = auditLogInfo.Timestamp,
            Product = "vcs",
            EventType = auditLogEventType.ToString(),
            DomainId = auditLogInfo.DomainId,
            ActorIp = auditLogInfo.ActorIp,
            DeviceId = auditLogInfo.DeviceId,
            SessionId = auditLogInfo.SessionId,
            Data = dictionary,
        };

        auditLogWriter.WriteEvent(logEvent);
    }
}

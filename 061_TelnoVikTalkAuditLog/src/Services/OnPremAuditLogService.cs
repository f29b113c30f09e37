/*
 * Implements the audit reader and writer with no storage behind them. Writes only put the
 * serialized event in the application log, with no event filter or buffering. Reads return an
 * empty page with TotalCount 0, whatever the arguments.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.Common.Extensions;

using JsonSerializer = System.Text.Json.JsonSerializer;

namespace TelnoVik.Talk.AuditLog.Services;

public class OnPremAuditLogService : IAuditLogReader, IAuditLogWriter, IDisposable
{
    private readonly ILogger<OnPremAuditLogService> _logger;

    public OnPremAuditLogService(ILogger<OnPremAuditLogService> logger)
    {
        _logger = logger;
    }

    public Task<AuditLogResponse> GetEvents(string domainId, DateTime startTime, DateTime endTime, int offset, int limit)
    {
        //дефолтное состояние в OnPrem версии
        return Task.FromResult(new AuditLogResponse
        {
            Events = [],
            TotalCount = 0,
        });
    }

    public void WriteEvent(AuditLogEvent logEvent)
    {
        var eventJson = JsonSerializer.Serialize(logEvent, JsonExtensions.Options);
        _logger.LogInformation("Аудит событие {auditEventType}: {serializedEvent}", logEvent.EventType, eventJson);
    }

    /// <summary>
    /// Holds no resources, so there is nothing to release.
    /// </summary>
    public void Dispose()
    {
    }
}

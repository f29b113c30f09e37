/*
 * Stores audit events in Elasticsearch and reads them back by domain and time range. WriteEvent
 * filters and logs each event, then queues it in a concurrent bag. A periodic task, started in the
 * constructor with a 500 ms interval, swaps that bag out and bulk-indexes its contents in chunks
 * with retries, so writes return before anything reaches the server. GetEvents queries the index
 * directly and maps stored documents back to AuditLogEvent, with fallbacks for fields that older
 * documents lack.
 */
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Nest;

using TelnoVik.Talk.AuditLog.Configuration;
using TelnoVik.Talk.AuditLog.Entities;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Common.Extensions;

using JsonSerializer = System.Text.Json.JsonSerializer;

namespace TelnoVik.Talk.AuditLog.Services;

internal class ElasticSearchAuditLogService : IAuditLogReader, IAuditLogWriter
{
    /// <summary>
    /// Not readonly because SendEvents replaces it atomically with a fresh bag on each flush;
    /// writers add to whichever bag the field holds at that moment.
    /// </summary>
    private ConcurrentBag<AuditLogEvent> _logEventsBag = new();
    private readonly ILogger<ElasticSearchAuditLogService> _logger;
    private static readonly TimeSpan SendEventsInterval = TimeSpan.FromMilliseconds(500);
    /// <summary>
    /// Number of IndexManyAsync calls tried per chunk before that chunk is given up.
    /// </summary>
    private const int MaxWriteAttemptsCount = 5;
    /// <summary>
    /// Events per bulk request, so 2,500 queued events go out as chunks of 1,000, 1,000 and 500.
    /// </summary>
    private const int ChunkSize = 1000;

    private readonly ElasticClient _elasticClient;

    /// <summary>
    /// Event type names that WriteEvent drops before logging or queueing.
    /// </summary>
    private readonly string[] _forbiddenEvents = ["UserConnectedToRoom", "UserDisconnectedFromRoom"];

    public ElasticSearchAuditLogService(AuditLogConfiguration auditLogConfiguration, ILogger<ElasticSearchAuditLogService> logger)
    {
        _logger = logger;
        // IndexTemplate becomes the client's default index, which both the search and the bulk
        // writes use because neither names an index.
        var connectionSettings = new ConnectionSettings(new Uri(auditLogConfiguration.Host !))
                                 .DefaultIndex(auditLogConfiguration.IndexTemplate !)
                                 .BasicAuthentication(auditLogConfiguration.Login, auditLogConfiguration.Password);
        _elasticClient = new ElasticClient(connectionSettings);

        // Starts the flush loop as soon as the service is constructed, passing
        // CancellationToken.None as its token.
        TelnoVik.Talk.Common.Extensions.TaskExtensions.RunPeriodicTask(SendEvents, SendEventsInterval, CancellationToken.None);
    }

    public async Task<AuditLogResponse> GetEvents(string domainId, DateTime startTime, DateTime endTime, int offset, int limit)
    {
        var elasticResponse = await Search(domainId, startTime, endTime, offset, limit);
        // A transport failure or a server error surfaces as ExternalServiceErrorException instead
        // of an empty result.
        if (!elasticResponse.IsValid || elasticResponse.ServerError != null)
            throw new ExternalServiceErrorException("Error occured while reading data");

        return ConvertElasticResponseToAuditLogResponse(elasticResponse);
    }

    public void WriteEvent(AuditLogEvent logEvent)
    {
        // Forbidden types are dropped without a trace, not even in the application log.
        if (_forbiddenEvents.Contains(logEvent.EventType))
            return;

        // An empty default index leaves the bulk writes without a target, so the event is logged
        // as a configuration error and dropped.
        if (string.IsNullOrEmpty(_elasticClient.ConnectionSettings.DefaultIndex))
        {
            _logger.LogError("Некорректная конфигурация для аудит логов. Индекс не задан.");
            return;
        }

        // Each accepted event also goes to the application log as JSON before it is queued, so it
        // appears there even if indexing fails later.
        var eventJson = JsonSerializer.Serialize(logEvent, JsonExtensions.Options);
        _logger.LogInformation("Аудит событие {auditEventType}: {serializedEvent}", logEvent.EventType, eventJson);
        _logEventsBag.Add(logEvent);
    }

    private async Task<ISearchResponse<ElasticAuditLogEvent>> Search(string domainId, DateTime startTime, DateTime endTime, int offset, int limit)
    {
        // Pages with From and Size over hits sorted by timestamp ascending, requiring AuditLog
        // true and a DomainId match. The date filter excludes startTime and includes endTime, so
        // for 10:00 to 11:00 an event at exactly 10:00 is left out and one at 11:00 is kept.
        return await _elasticClient.SearchAsync<ElasticAuditLogEvent>(s => s
                                                                           .From(offset)
                                                                           .Size(limit)
                                                                           .Sort(sort => sort
                                                                                 .Ascending(logEvent => logEvent.Timestamp))
                                                                           .Query(q => q
                                                                                  .Bool(b => b
                                                                                        .Must(
                                                                                             mu => mu
                                                                                                 .Match(m => m
                                                                                                        .Field(f => f.Fields.AuditLog)
                                                                                                        .Query("true")),
                                                                                             mu => mu
                                                                                                 .Match(m => m
                                                                                                        .Field(f => f.Fields.DomainId)
                                                                                                        .Query(domainId)))
                                                                                        .Filter(
                                                                                             bf => bf
                                                                                                 .DateRange(r => r
                                                                                                                .Field(f => f.Timestamp)
                                                                                                                .GreaterThan(startTime)
                                                                                                                .LessThanOrEquals(endTime)))
                                                                                 )));
    }

    private AuditLogResponse ConvertElasticResponseToAuditLogResponse(ISearchResponse<ElasticAuditLogEvent> searchResponse)
    {
        return new AuditLogResponse
        {
            TotalCount = searchResponse.Total,
            Events = searchResponse
                     .Hits.Select(e =>
                                  {
                                      // A document without eventTypeString falls back to the enum
                                      // eventType field, and a missing product defaults to "vcs".
                                      var eventType = string.IsNullOrEmpty(e.Source.Fields.EventTypeString) ? e.Source.Fields.EventType.ToString() : e.Source.Fields.EventTypeString;
                                      var product = string.IsNullOrEmpty(e.Source.Fields.Product) ? "vcs" : e.Source.Fields.Product;
                                      return new AuditLogEvent
                                      {
                                          Product = product,
                                          EventType = eventType,
                                          Timestamp = e.Source.Timestamp.ToUniversalTime(),
                                          ActorId = e.Source.Fields.ActorId,
                                          ActorType = e.Source.Fields.ActorType,
                                          ActorIp = e.Source.Fields.UserRealIp,
                                          DeviceId = e.Source.Fields.DeviceId,
                                          SessionId = e.Source.Fields.SessionId,
                                          Data = e.Source.Fields.Data,
                                          DomainId = e.Source.Fields.DomainId,
                                      };
                                  }),
        };
    }

    private async Task SendEvents()
    {
        // Swapping the field first lets WriteEvent keep adding to a new bag while this one is
        // sent; an empty bag skips the round trip.
        var logBag = Interlocked.Exchange(ref _logEventsBag, new ConcurrentBag<AuditLogEvent>());
        if (logBag.IsEmpty)
            return;

        // An exception ends this flush for all remaining chunks and is only logged; the
        // swapped-out events are not put back.
        try
        {
            await LogAuditEvents(logBag);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Ошибка логирования аудит события");
        }
    }

    private async Task LogAuditEvents(IEnumerable<AuditLogEvent> logEvents)
    {
        foreach (var batch in logEvents.Chunk(ChunkSize))
        {
            var writeErrorsCount = 0;

            // Ids are made once per chunk, before the retry loop, so each retry resends the same
            // documents under the same ids, which NEST takes from the Id property.
            var elasticEvents = batch
                                .Select(ConvertToElasticAuditLogEvent)
                                .ToDictionary(x => x.Id, x => x);

            // Each chunk is retried on its own; after five invalid responses it is abandoned, and
            // the next chunk is still sent.
            while (writeErrorsCount < MaxWriteAttemptsCount)
            {
                var indexManyResponse = await _elasticClient.IndexManyAsync(elasticEvents.Values);
                if (indexManyResponse.IsValid)
                    break;

                writeErrorsCount++;
                LogBulkResponseErrors(indexManyResponse);
            }
        }
    }

    /// <summary>
    /// Fills only eventTypeString, leaving the enum eventType at its default, and flags the
    /// document with AuditLog true so the search can find it.
    /// </summary>
    private static ElasticAuditLogEvent ConvertToElasticAuditLogEvent(AuditLogEvent logEvent)
    {
        return new ElasticAuditLogEvent
        {
            Id = Guid.NewGuid(),
            Timestamp = logEvent.Timestamp,
            Fields = new ElasticAuditLogField
            {
                ActorId = logEvent.ActorId,
                ActorType = logEvent.ActorType,
                DomainId = logEvent.DomainId,
                Product = logEvent.Product,
                EventTypeString = logEvent.EventType,
                Data = logEvent.Data,
                AuditLog = true,
                UserRealIp = logEvent.ActorIp,
                DeviceId = logEvent.DeviceId,
                SessionId = logEvent.SessionId,
            },
        };
    }

    private void LogBulkResponseErrors(BulkResponse response)
    {
        // Logs the transport exception, if any, and each item-level error the bulk response
        // reports.
        if (response.OriginalException != null)
            _logger.LogError("Ошибка при записи аудит лога. {error}", response.OriginalException);
        if (response.ItemsWithErrors.Any())
        {
            foreach (var errorItem in response.ItemsWithErrors)
                _logger.LogError("Ошибка при записи аудит лога. {error}", errorItem.Error);
        }
    }
}

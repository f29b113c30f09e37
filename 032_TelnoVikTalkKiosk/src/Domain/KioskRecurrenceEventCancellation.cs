/*
 * Tracks, for each kiosk and recurrence event, how many occurrences were skipped and which one was
 * skipped last, together with its repository types. A record starts with an initial count and
 * time. Each AddSkip then adds one to the count, records the newest skipped event id and restamps
 * UpdatedAt with UtcNow. For example, a record created with skipCount 1 holds 3 after two AddSkip
 * calls.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain;

public class KioskRecurrenceEventCancellation: IHasPrimaryKey<string>
{
    internal KioskRecurrenceEventCancellation()
    {
    }

    /// <summary>
    /// The creation time goes into UpdatedAt, because the record has no separate creation field.
    /// </summary>
    public KioskRecurrenceEventCancellation(string domainId, string kioskId, string lastSkippedEventId, string recurrenceEventId, int skipCount, DateTime createdAt)
    {
            DomainId = domainId;
            KioskId = kioskId;
            LastSkippedEventId = lastSkippedEventId;
            RecurrenceEventId = recurrenceEventId;
            SkipCount = skipCount;
            UpdatedAt = createdAt;
    }

    public void AddSkip(string lastSkippedEventId)
    {
            SkipCount++;
            LastSkippedEventId = lastSkippedEventId;
            UpdatedAt = DateTime.UtcNow;
        }

    public string Id { get; private set; }
    public string DomainId { get; private set; }
    public string KioskId { get; private set; }
    public string LastSkippedEventId { get; private set; }
    public string RecurrenceEventId { get; private set; }
    public int SkipCount { get; private set; }
    public DateTime UpdatedAt { get; private set; }
}

public class KioskRecurrenceEventCancellationRepository : ExtendedRepository<KioskRecurrenceEventCancellation>, IKioskRecurrenceEventCancellationRepository
{
    public KioskRecurrenceEventCancellationRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
}

public interface IKioskRecurrenceEventCancellationRepository : IExtendedRepository<KioskRecurrenceEventCancellation>
{
}

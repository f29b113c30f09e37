/*
 * An event record that ties a kiosk in a domain to a news type and an optional comment, stored
 * through the matching repository. The constructor stamps CreateDate with the current UTC time and
 * copies its Ticks into Timestamp, so the two always agree for a new item. Timestamp is that date
 * in 100-nanosecond ticks, a plain number that sorts in the same order as the date.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskNewsItem : IHasPrimaryKey<string>
    {
        public KioskNewsItem(string domainId, string kioskId, KioskNewsType type, string comment = null)
        {
            DomainId = domainId;
            KioskId = kioskId;
            Type = type;
            CreateDate = DateTime.UtcNow;
            Timestamp = CreateDate.Ticks;
            Comment = comment;
        }

        /// <summary>
        /// Not set by the constructor.
        /// </summary>
        public string Id { get; init; }
        public string DomainId { get; init; }
        public string KioskId { get; init; }
        public KioskNewsType Type { get; init; }
        public DateTime CreateDate { get; init; }
        public long Timestamp { get; init; }
        
        public string Comment { get; init; }
    }

    public interface IKioskNewsItemsRepository : IExtendedRepository<KioskNewsItem>
    {
    }

    public class KioskNewsItemsRepository : ExtendedRepository<KioskNewsItem>, IKioskNewsItemsRepository
    {
        public KioskNewsItemsRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }
}

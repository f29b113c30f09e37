/*
 * Defines a kiosk group and its repository types. A group nests under another by holding the
 * parent's GroupKey. Create generates a new GroupKey with IdGenerator and leaves Id unset for the
 * ObjectId generator in the group map. A null parent makes a top-level group, and Position is
 * stored as given.
 */
using Backyard.Data;
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskGroup : IHasPrimaryKey<string>
    {
        public string Id { get; set; }

        public string DomainId { get; set; }
        public string GroupKey { get; set; }

        public string Title { get; set; }

        public string ParentKey { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// Returns the GroupKey, so string formatting and logs show the key rather than the title.
        /// </summary>
        public override string ToString()
        {
            return GroupKey;
        }
        public static KioskGroup Create(string domainId, string title, KioskGroup parent, int position) => new()
        {
            DomainId = domainId,
            GroupKey = IdGenerator.Generate(32),
            Title = title,
            ParentKey = parent?.GroupKey,
            Position = position
        };
    }

    public class KioskGroupRepository : ExtendedRepository<KioskGroup>, IKioskGroupRepository
    {
        public KioskGroupRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<MongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }

    public interface IKioskGroupRepository : IExtendedRepository<KioskGroup>
    {
    }
}

/*
 * Exposes User storage through IUsersRepository. Its only code passes the client factory and core
 * Mongo context configuration to the CoreExtendedRepository base.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.Users.Data
{
    internal class UsersRepository : CoreExtendedRepository<User>, IUsersRepository
    {
        public UsersRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
            : base(clientFactory, configuration)
        {
        }
    }
}

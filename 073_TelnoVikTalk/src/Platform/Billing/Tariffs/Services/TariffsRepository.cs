/*
 * Mongo repository for tariffs on the core extended repository; GetAllTariffsAsync uses an empty
 * filter to load every stored tariff into a list, with no date or validity check.
 */
using Backyard.Data.MongoDb;
using Backyard.Data.MongoDb.Configuration;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Services;

internal class TariffsRepository(IMongoClientFactory clientFactory, IMongoDbContextConfiguration<CoreMongoContext> configuration)
    : CoreExtendedRepository<Tariff>(clientFactory, configuration), ITariffsRepository
{
    public async Task<List<Tariff>> GetAllTariffsAsync()
    {
        var filter = Builders<Tariff>.Filter.Empty;
        var list = await (await Entities.FindAsync(filter)).ToListAsync();
        return list;
    }
}

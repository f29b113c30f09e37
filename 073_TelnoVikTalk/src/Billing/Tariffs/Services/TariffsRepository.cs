/*
 * Reads tariffs from the MongoDB collection exposed by the base repository's Entities.
 * GetAllTariffsAsync uses an empty filter, so it returns every stored document, including
 * future-dated ones.
 */
using Backyard.Data.MongoDb;

using MongoDB.Driver;

using TelnoVik.Talk.Billing.Tariffs.Domain;
using TelnoVik.Talk.MongoDb.Extensions;

namespace TelnoVik.Talk.Billing.Tariffs.Services;

internal class TariffsRepository : MongoRepository<Tariff, CoreMongoContext>, ITariffsRepository
{
    public TariffsRepository(CoreMongoContext db)
        : base(db)
    {
    }

    public async Task<List<Tariff>> GetAllTariffsAsync()
    {
        var filter = Builders<Tariff>.Filter.Empty;
        return await (await Entities.FindAsync(filter)).ToListAsync();
    }
}

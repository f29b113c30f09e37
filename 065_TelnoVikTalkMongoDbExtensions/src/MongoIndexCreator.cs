using Backyard.Data.MongoDb;

using Microsoft.Extensions.Hosting;

using MongoDB.Driver;

namespace TelnoVik.Talk.MongoDb.Extensions;

/// <summary>
/// Creates one index of the entity's collection when the host starts, before its services write; an index that
/// stands already is left as it is.
/// </summary>
internal class MongoIndexCreator<TEntity> : IHostedService
{
    public MongoIndexCreator(MongoContext context, CreateIndexModel<TEntity> index)
    {
        _context = context;
        _index = index;
    }

    public Task StartAsync(CancellationToken cancellationToken)
        => _context.GetCollection<TEntity>().Indexes.CreateOneAsync(_index, cancellationToken: cancellationToken);

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;

    private readonly MongoContext _context;
    private readonly CreateIndexModel<TEntity> _index;
}

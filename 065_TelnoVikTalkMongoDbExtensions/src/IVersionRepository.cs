/*
 * Repository contract for versioned entities with string keys, adding attempt-style update and
 * removal operations that report an outcome instead of returning nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Backyard.Data;

namespace TelnoVik.Talk.MongoDb.Extensions;

public interface IVersionRepository<TEntity> : IExtendedRepository<TEntity>
    where TEntity : class, IHasVersion<string>
{
    Task<bool> TryUpdate(TEntity entity, CancellationToken cancellationToken = default);
    Task<ICollection<TEntity>> TryBulkUpdate(ICollection<TEntity> entities, CancellationToken cancellationToken = default);
    /// <summary>
    /// Removal takes a whole collection but reports a single bool for the batch.
    /// </summary>
    Task<bool> TryRemove(ICollection<TEntity> entities, CancellationToken cancellationToken = default);
}

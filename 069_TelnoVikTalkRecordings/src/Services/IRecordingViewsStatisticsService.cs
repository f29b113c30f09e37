/*
 * Declares view tracking for recordings: one call records a single view by an actor or an
 * anonymous id, and another fetches statistics for many keys in one domain as a dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Services;

public interface IRecordingViewsStatisticsService
{
    /// <summary>
    /// Both actor and fullAnonymousId are nullable in the signature, and the token defaults to
    /// none.
    /// </summary>
    Task IncrementAsync(string domainId, string recordingKey, Actor? actor, string? fullAnonymousId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Запросить статистику просмотров по ключам записей из указанного домена.
    /// </summary>
    Task<IReadOnlyDictionary<string, RecordingViewsStatistics>> GetByKeysAsync(string domainId, IReadOnlyCollection<string> recordingKeys, CancellationToken cancellationToken = default);
}

/*
 * Resource service that fetches resources by key within a domain. It can also page through only
 * those a user may access.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Talk.Common.Pagination;
using TelnoVik.Talk.Common.Pagination.HashEvaluator;

namespace TelnoVik.Talk.Resources.Services;

public interface IResourceService : IResourceServiceBase
{
    /// <summary>
    /// Returns at most take items. pageTokenString continues from an earlier page, and
    /// hashEvaluator is optional.
    /// </summary>
    Task<ProtectedPage<IResource>> GetAccessibleForUser(
        string domainId,
        IReadOnlyCollection<string> keys,
        string userId,
        int take,
        string? pageTokenString = null,
        IHashEvaluator? hashEvaluator = null);

    Task<IReadOnlyCollection<IResource>> Get(string domainId, IReadOnlyCollection<string> keys);
    /// <summary>
    /// Returns null when the key is not found.
    /// </summary>
    Task<IResource?> Get(string domainId, string key);
}

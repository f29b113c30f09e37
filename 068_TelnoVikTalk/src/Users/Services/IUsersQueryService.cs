/*
 * Contract for read-only user queries: users of a domain with paging, users by id or by a list of
 * ids, and users modified since a date. Every method takes an optional cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    public interface IUsersQueryService
    {
        Task<IEnumerable<User>> GetUsers(string domainId, int? take, int? skip, CancellationToken token = default);
        /// <summary>
        /// This GetModifiedUsers overload can filter by domain and takes an optional take. The
        /// other overload has no domain, requires take and adds skip.
        /// </summary>
        Task<IEnumerable<User>> GetModifiedUsers(string domainId = null, DateTime? modifiedFrom = null, int? take = null, CancellationToken token = default);
        Task<IEnumerable<User>> GetUsers(string[] userIds, CancellationToken token = default);
        Task<User> GetUser(string userId, CancellationToken token = default);
        Task<IEnumerable<User>> GetModifiedUsers(DateTime? modifiedFrom, int take, int? skip, CancellationToken token = default);
    }
}

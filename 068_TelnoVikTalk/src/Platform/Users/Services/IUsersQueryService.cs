/*
 * Declares read-only user lookups: by a search model, by a list of ids, by a single id, and by
 * modification time with optional paging. Every call is asynchronous and takes a cancellation
 * token that defaults to none.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

using Backyard.Data.MongoDb.Filtering.Implementation;
using Backyard.Data.MongoDb.Filtering.Implementation.Core;
using Backyard.Data.MongoDb.Core.Collections;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Models;
using TelnoVik.Talk.Search;

namespace TelnoVik.Talk.Platform.Users.Services
{
    public interface IUsersQueryService
    {
        Task<User[]> GetUsers(SearchUsersModel searchModel, CancellationToken token = default);

        /// <summary>
        /// Every parameter is optional, so a call with no arguments binds to this overload. A
        /// leading string argument also selects it.
        /// </summary>
        Task<User[]> GetModifiedUsers(string domainId = null, DateTime? modifiedFrom = null, int? take = null, int? skip = null, CancellationToken token = default);

        Task<User[]> GetUsers(string[] userIds, CancellationToken token = default);

        Task<User> GetUser(string userId, CancellationToken token = default);
        
        /// <summary>
        /// Here take is required. A call such as GetModifiedUsers(date, 10, null) binds to this
        /// overload, because a DateTime cannot convert to the string first parameter of the other
        /// one.
        /// </summary>
        Task<User[]> GetModifiedUsers(DateTime? modifiedFrom, int take, int? skip, CancellationToken token = default);
    }
}

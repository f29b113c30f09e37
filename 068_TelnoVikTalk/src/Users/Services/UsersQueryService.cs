/*
 * Reads users through the injected repository, whose GetAll returns a query that each method
 * narrows with filters, ordering and paging before ToListAsync loads the results. The repository
 * field set in the constructor is the only state, so calls may come in any order. The two
 * GetModifiedUsers overloads differ: one limits how far back it looks, the other does not but
 * requires a page size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Backyard.Data;
using Backyard.Data.Extensions;

using Microsoft.Extensions.Logging;

using MongoDB.Bson;

using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Users.Data;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.Users.Services
{
    public class UsersQueryService : IUsersQueryService
    {
        public UsersQueryService(IUsersRepository usersRepository)
        {
            this.usersRepository = usersRepository;
        }

        /// <summary>
        /// An empty or null domainId matches every domain, and a null skip or take leaves out that
        /// step.
        /// </summary>
        public async Task<IEnumerable<User>> GetUsers(string domainId, int? take, int? skip, CancellationToken token = default)
        {
            var query = usersRepository.GetAll();
            if (!string.IsNullOrEmpty(domainId))
                query = query.Where(x => x.DomainId == domainId);
            // Sorting by Id before Skip and Take keeps each page's contents the same from call to
            // call.
            query = query.OrderBy(i => i.Id);
            if (skip != null)
                query = query.Skip(skip.Value);
            if (take != null)
                query = query.Take(take.Value);
            var users = await query.ToListAsync(token);
            return users;
        }

        public async Task<User> GetUser(string userId, CancellationToken token = default(CancellationToken))
        {
            ObjectId objectId;
            // Ids that are not valid ObjectIds return null without a query; the parsed value is
            // used only as this check.
            if (!ObjectId.TryParse(userId, out objectId))
                return null;

            var user = await usersRepository.GetAll().FirstOrDefaultAsync(x => x.Id == userId, token);
            return user;
        }

        public async Task<IEnumerable<User>> GetModifiedUsers(string domainId = null, DateTime? modifiedFrom = null, int? take = null, CancellationToken token = default)
        {
            // The lower bound is local midnight one month back: at 10:00 on the 15th, it is
            // midnight on the 15th of the previous month.
            var now = DateTime.Now;
            const int MaxDepthInMonth = 1;
            var minStartDate = now.AddMonths(-MaxDepthInMonth).Date;
            modifiedFrom = modifiedFrom ?? minStartDate;
            // A null modifiedFrom takes that bound, while an earlier one throws
            // BadRequestException logged at Warning level.
            if (modifiedFrom < minStartDate)
                throw new BadRequestException($"Глубина запрашиваемых изменений не должна превышать {minStartDate:s}", LogLevel.Warning, "Глубина запрашиваемых изменений не должна превышать {minStartDate}", $"{minStartDate:s}");

            var query = usersRepository.GetAll();

            if (!string.IsNullOrEmpty(domainId))
                query = query.Where(x => x.DomainId == domainId);

            // Users with no Modified value are left out, and results come oldest change first.
            query = query
                    .Where(i => i.Modified != null && i.Modified >= modifiedFrom)
                    .OrderBy(i => i.Modified);

            if (take != null)
                query = query.Take(take.Value);

            var users = await query.ToListAsync(token);
            return users;
        }

        public async Task<IEnumerable<User>> GetUsers(string[] userIds, CancellationToken token = default)
        {
            var users = await usersRepository.FindAllByIds(userIds).ToListAsync(token);
            return users;
        }

        /// <summary>
        /// With no depth limit, a null modifiedFrom returns users with or without a Modified value.
        /// </summary>
        public async Task<IEnumerable<User>> GetModifiedUsers(DateTime? modifiedFrom, int take, int? skip, CancellationToken token = default)
        {
            var query = usersRepository.GetAll();
            if (modifiedFrom != null)
                query = query.Where(i => i.Modified != null && i.Modified >= modifiedFrom);

            // ThenBy on Id orders users with equal Modified values, so skip-based pages neither
            // overlap nor miss any.
            query = query.OrderBy(i => i.Modified).ThenBy(x => x.Id);

            if (skip != null)
                query = query.Skip(skip.Value);
            query = query.Take(take);

            var users = await query.ToListAsync(token);
            return users;
        }

        private readonly IUsersRepository usersRepository;
    }
}

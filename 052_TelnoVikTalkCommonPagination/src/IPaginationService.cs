/*
 * Declares the pagination service for entities keyed by a string Id. A caller parses a page token
 * string for a chosen member, then fetches a page either directly through GetPage or through a
 * page builder. Pages come back as ProtectedPage, unlike the Page type that the GetPage extension
 * method returns.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Backyard.Data;

using TelnoVik.Talk.Common.Helpers;
using TelnoVik.Talk.Common.Pagination.Extensions;

namespace TelnoVik.Talk.Common.Pagination
{
    public interface IPaginationService<TEntity> where TEntity : IHasPrimaryKey<string>
    {
        PageToken<TMember> CreatePageToken<TMember>(string pageTokenStr, Expression<Func<TEntity, TMember>> memberSelector, bool memberIsUnique = false);
        Task<ProtectedPage<TEntity>> GetPage<TMember>(IQueryable<TEntity> queryable, PageToken<TMember> pageToken, int take, bool ascendingOrder);

        ProtectedPageBuilder<TEntity, TMember> CreatePageBuilder<TMember>(IQueryable<TEntity> queryable,
                                                                          PageToken<TMember> pageToken,
                                                                          int take,
                                                                          bool ascendingOrder = true);
    }
}

/*
 * Contract for paging string-keyed entities: CreatePageToken builds a token from a string and an
 * ordering member, and GetPage applies that token with a page size to a query.
 */
using System.Linq.Expressions;

using Backyard.Data;

namespace TelnoVik.Talk.Common.Pagination;

public interface IPaginationService<TEntity>
    where TEntity : IHasPrimaryKey<string>
{
    PageToken<TMember> CreatePageToken<TMember>(string pageTokenStr, Expression<Func<TEntity, TMember>> memberSelector, bool memberIsUnique);

    Task<ProtectedPage<TEntity>> GetPage<TMember>(IQueryable<TEntity> queryable, PageToken<TMember> pageToken, int take, bool ascendingOrder);
}
